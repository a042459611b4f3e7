/*
 * Holds a member's ID, encryption flag and contact count; SetContactCount parses text and stores 0
 * when parsing fails.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows.Forms;

namespace ContactsImport.cls
{
    public class MgrMember
    {
        public string UserID { get; set; }

        public int ContactCount { get; set; }
        public void SetContactCount(string strValue)
        {
            int iTemp = 0;
            int.TryParse(strValue, out iTemp);
            ContactCount = iTemp;
        }

        public bool Encrypt { get; set; }
    }
}
