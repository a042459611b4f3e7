namespace ContactsImport.cls
{
    /// <summary>
    /// The logged-in member, as the login's user JSON holds it.
    /// </summary>
    public class ImportUserInfo
    {
        public string UserID { get; set; }
        /// <summary>
        /// How many contacts the account holds, as text.
        /// </summary>
        public string ImportCount { get; set; }
    }
}
