namespace ContactsImport.Model
{
    /// <summary>
    /// The service's answer to one call.
    /// </summary>
    public class ResultObject<T>
    {
        public T Data { get; set; }
    }
}
