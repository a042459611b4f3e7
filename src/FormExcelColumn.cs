using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ContactsImport.cls;

namespace ContactsImport
{
    /// <summary>
    /// Maps the sheet's columns onto the contact's fields: one combo box per EColumnKeyExcel,
    /// EColumn_ImportDate and EColumn_ImportDesc name, named after it.
    /// </summary>
    public partial class FormExcelColumn : Form
    {
        readonly ExportExcel m_Excel;
        readonly List<ComboBox> m_Boxes = new List<ComboBox>();

        public FormExcelColumn(ExportExcel excel)
        {
            InitializeComponent();
            m_Excel = excel;

            var names = Enum.GetValues(typeof(EColumnKeyExcel)).Cast<Enum>().Where(x => !EColumnKeyExcel.cbbSheet.Equals(x))
                .Concat(Enum.GetValues(typeof(EColumn_ImportDate)).Cast<Enum>())
                .Concat(Enum.GetValues(typeof(EColumn_ImportDesc)).Cast<Enum>());
            foreach (Enum name in names)
            {
                var description = (DescriptionAttribute)name.GetType().GetField(name.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false)[0];
                var box = new ComboBox { Name = name.ToString(), DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
                tlpColumns.Controls.Add(new Label { Text = description.Description, AutoSize = true, Anchor = AnchorStyles.Left });
                tlpColumns.Controls.Add(box);
                m_Boxes.Add(box);
            }
            cbbSheet.Items.AddRange(m_Excel.GetSheets.ToArray());
            cbbSheet.SelectedIndex = 0;
        }

        /// <summary>
        /// The name of every box with the column it maps ("" for none), as GetContactList reads them.
        /// </summary>
        public Dictionary<string, string> Columns
        {
            get
            {
                var columns = m_Boxes.ToDictionary(x => x.Name, x => x.Text);
                columns[cbbSheet.Name] = cbbSheet.Text;
                return columns;
            }
        }

        private void cbbSheet_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> columns = m_Excel.GetColumn(cbbSheet.Text);
            foreach (ComboBox box in m_Boxes)
            {
                box.Items.Clear();
                box.Items.AddRange(columns.ToArray());
                // The remark can also gather every column that no other box maps.
                if (box.Name == EColumnKeyExcel.cbbRemark.ToString())
                    box.Items.Add("OtherAllList");
                box.SelectedIndex = 0;
            }
        }
    }
}
