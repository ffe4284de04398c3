/*
 * Gates program use on values that the native DifHelp writes into its ref argument. Sir_Germ is
 * true when that value is 1. CheckLimTime passes when Sir_Germ is true, and otherwise fails with a
 * message when the "DenLai" call yields 1. CheckLimPage counts pages over the whole tree only when
 * Sir_Germ is false.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IECollector
{

    class MyHandleClass
    {
        /// <summary>
        /// The int return value is ignored by every caller; only the ref argument is read.
        /// </summary>
        [DllImport("IECollectorStub.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int DifHelp(string test, ref int ret);

        public static bool Sir_Germ()
        {
            bool registered = false;
            // Starts at 0, so if the native call leaves it unchanged the result is false.
            int nresult = 0;
            DifHelp("Sir_Germ", ref nresult);
            if (nresult == 1)
            {
                registered = true;
            }
            return registered;
        }
        public static void Gertie()
        {
            int nresult = 0;
            // Both results of this call are discarded.
            DifHelp("Gertie", ref nresult);
        }

        public static bool CheckLimTime()
        {
            // registered
            if (Sir_Germ() == true) return true;
            // unregistered
            int ret = 0;
            DifHelp("DenLai", ref ret);
            if (ret == 1)
            {
                string errMsg = "Trial period of using Web Page Archiver has expired." + 
					"\r\nTo continue using it, you should register the program and enter registration key.";
                string errTitle = "Web Page Archiver - Unregistered Version";
                MessageBox.Show(errMsg, errTitle);
                return false;
            }
            return true;
        }

        public static bool CheckLimPage(TreeNode treeNode)
        {
            TreeNode root;
            for (root = treeNode; root.Parent != null; root = root.Parent);
            // registered
            if (Sir_Germ() == false)
            {
                // unregistered
                int count = 0;
                CountPages(root.Nodes, ref count);
                // Nine existing pages pass; ten or more are refused.
                if (count > 9)
                {
                    string errTitle = "Web Page Archiver - Unregistered Version";
                    string errMsg = "The number of pages cannot exceed 10.";
                    MessageBox.Show(errMsg, errTitle);
                    return false;
                }
            }
            return true;
        }

        static void CountPages(TreeNodeCollection nodes, ref int counter)
        {
            // These early returns only shorten the walk. The caller just tests whether the count
            // exceeds 9, so an exact total is not needed.
            if (counter > 10) return;
            foreach (TreeNode cldNode in nodes)
            {
                string nodeType = XmlHelperClass.GetTypeNode(cldNode.Tag);
                if (StrConst.page() == nodeType)
                {
                    counter += 1;
                    if (counter > 10) return;
                }
                // Pages are counted but not descended; root and folder nodes are searched
                // recursively.
                if (StrConst.root() == nodeType || StrConst.folder() == nodeType)
                {
                    CountPages(cldNode.Nodes, ref counter);
                }
            }
        }
    }
}
