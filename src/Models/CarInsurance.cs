using System;

namespace ContactsImport.Models
{
    /// <summary>
    /// One car-insurance policy line, summed per term, insured person and plate.
    /// </summary>
    public class CarInsurance
    {
        public DateTime 保期 { get; set; }
        public int 保費 { get; set; }
        public string 被保人姓名 { get; set; }
        public string 被保人身分證號 { get; set; }
        public string 車牌 { get; set; }
        public string 險種別 { get; set; }
    }
}
