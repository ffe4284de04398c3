using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using IECollector;
using SHDocVw;

/// <summary>
/// The bar joined to a stand-in browser in a shown window, as the host example joins them, with
/// HOME (archives and settings) in a folder of the test run's own.
/// </summary>
class Bar : IDisposable
{
    public static readonly string Home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
    public WebBrowserClass Browser = new WebBrowserClass();
    public Connect Connect = new Connect();
    public Form Window = new Form();
    public IECollectorArea Area;
    public ManagedTreeView Tree;

    static Bar()
    {
        if (!Home.Contains("iecollector-tests")) throw new InvalidOperationException("run with test.runsettings");
        if (Directory.Exists(Home)) Directory.Delete(Home, true);
        Directory.CreateDirectory(Home);
    }

    public Bar()
    {
        Connect.CreateBarWindow(Window.Handle.ToInt32());
        Connect.SetWebBrowser(Browser);
        int hWnd;
        Connect.GetHWND(out hWnd);
        Area = (IECollectorArea)Control.FromHandle(new IntPtr(hWnd));
        Area.Dock = DockStyle.Fill;
        Window.Controls.Add(Area);
        Connect.ShowWindow(true);
        Window.Show();
        Tree = Area.m_Tree;
    }

    public void Dispose()
    {
        Connect.DestroyWindow();
        Window.Dispose();
    }

    /// <summary>A new archive made through New Archive, named in its dialog.</summary>
    public TreeNode NewArchive(string name)
    {
        using (new Dialogs(f => Dialogs.Type(f, name)))
        {
            Tree.NewArchive();
        }
        return Tree.Nodes[Tree.Nodes.Count - 1];
    }

    /// <summary>Shows a page in the browser: a file written into a folder of its own.</summary>
    public string Show(string title, string body)
    {
        string dir = TestPaths.NewTempDir();
        File.WriteAllText(Path.Combine(dir, "pic.gif"), "GIF89a");
        string path = Path.Combine(dir, "index.html");
        File.WriteAllText(path, "<html><head><title>" + title + "</title></head><body>" + body + "<img src=\"pic.gif\"></body></html>");
        Area.NavigateToLocalPath(path);
        return path;
    }

    /// <summary>What Save Current Page does once its trial check has passed.</summary>
    public TreeNode SavePage(TreeNode ptn)
    {
        if (!MyHandleClass.CheckLimPage(ptn)) return null;
        string folder = XmlHelperClass.GetAbsoluteNodeFilePath(ptn.Tag) + Path.DirectorySeparatorChar;
        string file_name, page_title;
        new WebPageDownloaderClass().LoadAndSavePage(Area.GetWebBrowser(), folder, out file_name, out page_title);
        string location = ((mshtml.IHTMLLocation)Area.MainHTMLDocHandler2().location).href;
        TreeNode node = ptn.Nodes.Add(page_title);
        node.Tag = XmlHelperClass.CreateChildPageNode(ptn.Tag, file_name, page_title, location);
        return node;
    }

    /// <summary>A label edit as a user types it: the edit box filled, then the edit ended.</summary>
    public void Rename(TreeNode node, string text)
    {
        Tree.LabelEdit = true;
        node.BeginEdit();
        Dialogs.All<TextBox>(Tree)[0].Text = text;
        node.EndEdit(false);
        Application.DoEvents();
    }

    /// <summary>What New Folder does once its trial check has passed, then the folder named.</summary>
    public TreeNode NewFolder(TreeNode ptn, string name)
    {
        TreeNode node = XmlHelperClass.CreateChildFolderNode(ptn, StrConst.new_folder(), null);
        Rename(node, name);
        return node;
    }

    /// <summary>A click on a node's plus or minus box: clicks leftwards from its label until it toggles.</summary>
    public void ClickPlusMinus(TreeNode node)
    {
        bool expanded = node.IsExpanded;
        System.Drawing.Rectangle r = node.Bounds;
        for (int x = r.Left - 1; x >= 0 && node.IsExpanded == expanded; x--)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, r.Top + r.Height / 2, 0);
            Call(Tree, "OnMouseDown", e);
            Call(Tree, "OnMouseUp", e);
        }
    }

    /// <summary>A drag of one node onto another, with Ctrl held for a copy.</summary>
    public void Drop(TreeNode dragged, TreeNode target, bool ctrl)
    {
        target.EnsureVisible();
        System.Drawing.Rectangle r = target.Bounds;
        System.Drawing.Point p = Tree.PointToScreen(new System.Drawing.Point(r.X + r.Width / 2, r.Y + r.Height / 2));
        DragEventArgs e = new DragEventArgs(new DataObject(dragged), ctrl ? 9 : 1, p.X, p.Y,
            DragDropEffects.Copy | DragDropEffects.Move, DragDropEffects.Move);
        Call(Tree, "treeView_DragOver", Tree, e);
        Call(Tree, "treeView_DragDrop", Tree, e);
    }

    public static string PathOf(TreeNode node)
    {
        return XmlHelperClass.GetAbsoluteNodeFilePath(node.Tag);
    }

    public static object Call(object target, string name, params object[] args)
    {
        try
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }
}

/// <summary>
/// Answers the modal dialogs that open while it lives, in order, one step each.
/// </summary>
class Dialogs : IDisposable
{
    private Queue<Action<Form>> m_Steps;
    private HashSet<Form> m_Seen = new HashSet<Form>();
    public List<string> Titles = new List<string>();

    public Dialogs(params Action<Form>[] steps)
    {
        m_Steps = new Queue<Action<Form>>(steps);
        Application.Idle += OnIdle;
    }

    private void OnIdle(object sender, EventArgs e)
    {
        Form[] forms = new Form[Application.OpenForms.Count];
        ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
        foreach (Form f in forms)
        {
            if (f.Modal && f.Visible && m_Seen.Add(f))
            {
                Titles.Add(f.Text);
                if (m_Steps.Count > 0) m_Steps.Dequeue()(f);
                else f.Close();
            }
        }
    }

    public void Dispose()
    {
        Application.Idle -= OnIdle;
    }

    public static void Click(Form f, string text)
    {
        foreach (Button b in All<Button>(f))
        {
            if (b.Text == text) { b.PerformClick(); return; }
        }
        throw new InvalidOperationException("no button " + text + " in " + f.Text);
    }

    public static void Ok(Form f) { Click(f, "OK"); }

    public static void Type(Form f, string text)
    {
        All<TextBox>(f)[0].Text = text;
        Ok(f);
    }

    public static List<T> All<T>(Control c) where T : Control
    {
        List<T> found = new List<T>();
        foreach (Control child in c.Controls)
        {
            if (child is T) found.Add((T)child);
            found.AddRange(All<T>(child));
        }
        return found;
    }
}
