/*
 * Turns a flat list of groups, each linked to its parent by UpperID matching the parent's GroupID,
 * into a WinForms tree under the group whose UpperID is root, and reads the checked groups back
 * out. Each node shows the group name and carries the group ID in ToolTipText, which
 * GetSelectTreeNodeTip later collects.
 */
using System.Linq;
using System.Collections.Generic;

using System.Windows.Forms;

namespace ContactsImport.cls
{
    public class MgrGroup
    {
        List<tbgroup> m_group = new List<tbgroup>();

        /// <summary>
        /// Keeps the list for GetChildGroup. With no root group it returns an empty node, and only
        /// the first root found is used.
        /// </summary>
        public TreeNode GetTreeNode(List<tbgroup> _grouplist)
        {
            m_group = _grouplist;

            TreeNode tnParent = new TreeNode();
            tbgroup tgRoot = m_group.Where(x => x.UpperID == "root").FirstOrDefault();
            if (tgRoot != null)
            {
                tnParent = GetTN(tgRoot);

                List<tbgroup> childLS = GetChildGroup(tgRoot.GroupID);
                tnParent = GetChildTN(tnParent, childLS);
            }
            return tnParent;
        }

        /// <summary>
        /// Walks the descendants depth-first, leaving out tn itself, and returns the IDs of checked
        /// nodes.
        /// </summary>
        public List<string> GetSelectTreeNodeTip(TreeNode tn)
        {
            List<string> ls = new List<string>();

            ls = GetChildTNValue(tn, ls);

            return ls;
        }

        TreeNode GetTN(tbgroup tg) 
        {
            TreeNode tn = new TreeNode() {
                Text = tg.GroupName,
                ToolTipText = tg.GroupID
            };
            return tn;
        }
        List<string> GetChildTNValue(TreeNode parentTN, List<string> ls)
        {
            foreach (TreeNode tn in parentTN.Nodes)
            {
                if (tn.Checked) ls.Add(tn.ToolTipText);
                GetChildTNValue(tn, ls);
            }
            return ls;
        }

        TreeNode GetChildTN(TreeNode parentTN, List<tbgroup> childLs)
        {
            foreach (tbgroup tg in childLs)
            {
                TreeNode tnChild = GetTN(tg);
                List<tbgroup> subLS = GetChildGroup(tg.GroupID);
                tnChild = GetChildTN(tnChild,subLS);
                parentTN.Nodes.Add(tnChild);
            }
            return parentTN;
        }

        List<tbgroup> GetChildGroup(string _GID)
        {
            return m_group.Where(x => x.UpperID == _GID).ToList();
        }
    }
}
