// Host example standing in for Internet Explorer: a window with the stand-in browser (address
// box, Go, the page's title and text) and the explorer bar on its left, joined as IE's native
// bar stub joins them. Its optional argument is a page to show first.
using System;
using System.Drawing;
using System.Windows.Forms;
using IECollector;
using SHDocVw;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        WebBrowserClass browser = new WebBrowserClass();
        Form window = new Form { Text = "Browser", Size = new Size(1000, 700) };
        TextBox address = new TextBox { Dock = DockStyle.Fill };
        Button go = new Button { Text = "Go", Dock = DockStyle.Right, Width = 60 };
        Label title = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(FontFamily.GenericSansSerif, 11, FontStyle.Bold) };
        TextBox text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        Panel bar = new Panel { Dock = DockStyle.Top, Height = 26 };
        bar.Controls.Add(address);
        bar.Controls.Add(go);
        window.Controls.Add(text);
        window.Controls.Add(title);
        window.Controls.Add(bar);
        window.AcceptButton = go;

        object empty = null;
        go.Click += delegate { browser.Navigate(address.Text, ref empty, ref empty, ref empty, ref empty); };
        browser.DocumentComplete += delegate(object pDisp, ref object URL)
        {
            mshtml.IHTMLDocument2 doc = (mshtml.IHTMLDocument2)browser.Document;
            address.Text = browser.LocationURL;
            title.Text = doc.title;
            text.Text = doc.body.innerText;
            window.Text = browser.LocationName + " - Browser";
        };

        Connect connect = new Connect();
        connect.CreateBarWindow(window.Handle.ToInt32());
        connect.SetWebBrowser(browser);
        int hWnd;
        connect.GetHWND(out hWnd);
        Control area = Control.FromHandle(new IntPtr(hWnd));
        area.Dock = DockStyle.Left;
        area.Width = 300;
        window.Controls.Add(new Splitter { Dock = DockStyle.Left });
        window.Controls.Add(area);
        connect.ShowWindow(true);
        window.FormClosing += delegate { connect.DestroyWindow(); };

        if (args.Length > 0) browser.Navigate(args[0], ref empty, ref empty, ref empty, ref empty);
        Application.Run(window);
    }
}
