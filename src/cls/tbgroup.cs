namespace ContactsImport.cls
{
    /// <summary>
    /// One group of the member's account, as the login's group JSON lists it; the top group's
    /// UpperID is "root".
    /// </summary>
    public class tbgroup
    {
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        public string UpperID { get; set; }
    }
}
