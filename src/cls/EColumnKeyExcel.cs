/*
 * Names the combo boxes of the Excel column dialog, and each member's Description is the text of
 * that box's label. FormExcelColumn builds one labelled box per member in declaration order:
 * EColumnKeyExcel first, then the dates, then the descriptions. Reordering members reorders the
 * dialog's rows, and renaming one changes its key in Columns. A member without a Description
 * attribute makes the dialog's constructor throw.
 */
using System.ComponentModel;

namespace ContactsImport.cls
{
    /// <summary>
    /// The names of the Excel column dialog's combo boxes, which are also the keys of the Columns
    /// dictionary that ExportExcel.GetContactList reads. The description is the box's label.
    /// </summary>
    public enum EColumnKeyExcel
    {
        /// <summary>
        /// No box is built for this member: FormExcelColumn skips it, reads the sheet from its own
        /// cbbSheet control and adds that entry to Columns itself.
        /// </summary>
        [Description("工作表")] cbbSheet,
        [Description("身分證號")] cbbEntyID,
        [Description("身分證號2")] cbbEntyID2,
        [Description("姓名")] cbbName,
        [Description("英文名")] cbbEName,
        [Description("暱稱")] cbbNickName,
        [Description("性別")] cbbGender,
        [Description("生日")] cbbBirthday,
        [Description("手機")] cbbCellPhone,
        [Description("手機2")] cbbCellPhone2,
        [Description("郵件")] cbbMail,
        [Description("郵件2")] cbbMail2,
        [Description("認識時間")] cbbUnderTime,
        [Description("認識場合")] cbbUnderPlace,
        [Description("住家電話")] cbbHomePhone,
        [Description("住家傳真")] cbbHomeFax,
        [Description("住家地址")] cbbHomeAddr,
        [Description("公司名稱")] cbbCompanyName,
        [Description("部門")] cbbDepartment,
        [Description("公司職稱")] cbbTitles,
        [Description("公司電話")] cbbCompanyPhone,
        [Description("公司傳真")] cbbCompanyFax,
        [Description("公司地址")] cbbCompanyAddr,
        [Description("網站")] cbbWebSite,
        [Description("群組")] cbbGroup,
        [Description("忠誠度")] cbbloyalty,
        [Description("訂閱")] cbbsubscribe,
        /// <summary>
        /// The only box that also offers OtherAllList as a choice.
        /// </summary>
        [Description("備註")] cbbRemark,
    }

    /// <summary>
    /// The six important-date columns; ExportExcel casts 0..5 to these in order.
    /// </summary>
    public enum EColumn_ImportDate
    {
        [Description("重要日子1")] cbbImportDate1,
        [Description("重要日子2")] cbbImportDate2,
        [Description("重要日子3")] cbbImportDate3,
        [Description("重要日子4")] cbbImportDate4,
        [Description("重要日子5")] cbbImportDate5,
        [Description("重要日子6")] cbbImportDate6,
    }

    /// <summary>
    /// The six description boxes, which follow the six date boxes in the dialog.
    /// </summary>
    public enum EColumn_ImportDesc
    {
        [Description("重要日子說明1")] cbbImportDesc1,
        [Description("重要日子說明2")] cbbImportDesc2,
        [Description("重要日子說明3")] cbbImportDesc3,
        [Description("重要日子說明4")] cbbImportDesc4,
        [Description("重要日子說明5")] cbbImportDesc5,
        [Description("重要日子說明6")] cbbImportDesc6,
    }
}
