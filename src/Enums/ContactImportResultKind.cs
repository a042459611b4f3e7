/*
 * Lists the outcomes a contact's import can have: failure, creation or update.
 */
namespace ContactsImport.Enums
{
    public enum ContactImportResultKind { Failure, Create, Update }
}
