// Stand-in for EO.WebBrowser and EO.WebEngine (the EO.Total Chromium browser control), used by 040's ReportingWindow.
// There is no browser engine here: a WebView keeps what it was given to load (a URL or HTML) and its WebControl
// shows that address as text. No page is fetched, no script runs, and a licence key given to Runtime.AddLicense
// is only kept: it unlocks nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace EO.WebEngine
{
    public enum CursorType { Arrow, Wait }

    public class Cursor
    {
        public Cursor(CursorType type) { Type = type; }

        public CursorType Type { get; }
    }

    public class BrowserOptions
    {
        public bool AllowJavaScript { get; set; }
        public bool AllowJava { get; set; }
        public bool AllowPlugins { get; set; }
        public bool AllowJavaScriptOpenWindow { get; set; }
        public bool AllowJavaScriptCloseWindow { get; set; }
        public bool AllowJavaScriptAccessClipboard { get; set; }
        public bool AllowZooming { get; set; }
        public bool LoadImages { get; set; }
        public Cursor Cursor { get; set; }
    }

    public class EngineOptions
    {
        public BrowserOptions DefaultBrowserOptions { get; private set; }

        public void SetDefaultBrowserOptions(BrowserOptions options) { DefaultBrowserOptions = options; }
    }

    /// <summary>A browser engine session, identified by its id.</summary>
    public class Engine
    {
        private Engine(string id) { Id = id; }

        public string Id { get; }
        public EngineOptions Options { get; } = new EngineOptions();
        public bool IsRunning { get; private set; } = true;

        public static Engine Create(string id) { return new Engine(id); }

        /// <summary>
        /// Stop only marks the engine as not running. There is no engine process here to shut down,
        /// and the force argument is ignored.
        /// </summary>
        public void Stop(bool force) { IsRunning = false; }
    }
}

namespace EO.WebBrowser
{
    public static class Runtime
    {
        private static readonly List<string> licenseKeys = new List<string>();

        public static string UILanguage { get; set; }
        public static EO.WebEngine.BrowserOptions DefaultBrowserOptions { get; private set; }

        /// <summary>Keeps the key; the stand-in has nothing that a key would unlock.</summary>
        public static void AddLicense(string key) { licenseKeys.Add(key); }

        public static void SetDefaultBrowserOptions(EO.WebEngine.BrowserOptions options) { DefaultBrowserOptions = options; }
    }

    public class JSExtInvokeArgs : EventArgs
    {
        public JSExtInvokeArgs(string functionName, object[] arguments) { FunctionName = functionName; Arguments = arguments; }

        public string FunctionName { get; }
        public object[] Arguments { get; }
        public object ReturnValue { get; set; }
    }

    public delegate void JSExtInvokeHandler(object sender, JSExtInvokeArgs e);

    /// <summary>A context menu: the texts of its items.</summary>
    public class Menu
    {
        public List<string> Items { get; } = new List<string>();
    }

    public class BeforeContextMenuEventArgs : EventArgs
    {
        public Menu Menu { get; } = new Menu();
    }

    public class BeforePrintEventArgs : EventArgs
    {
        public BeforePrintEventArgs(bool isFromScript) { IsFromScript = isFromScript; }

        public bool IsFromScript { get; }
        public bool Canceled { get; private set; }

        public void Cancel() { Canceled = true; }
    }

    public class NewWindowEventArgs : EventArgs
    {
        public NewWindowEventArgs(WebView webView) { WebView = webView; }

        public WebView WebView { get; }
        public bool Accepted { get; set; }
    }

    public class LoadFailedEventArgs : EventArgs
    {
        public LoadFailedEventArgs(string url, string errorMessage) { Url = url; ErrorMessage = errorMessage; }

        public string Url { get; }
        public string ErrorMessage { get; }
    }

    public class LoadCompletedEventArgs : EventArgs
    {
        public LoadCompletedEventArgs(string url, int httpStatusCode) { Url = url; HttpStatusCode = httpStatusCode; }

        public string Url { get; }
        public int HttpStatusCode { get; }
    }

    /// <summary>A browser view: keeps the URL or HTML it was given to load.</summary>
    public class WebView
    {
        private readonly Dictionary<string, JSExtInvokeHandler> jsFunctions = new Dictionary<string, JSExtInvokeHandler>();

        /// <summary>
        /// Of these events, only BeforePrint is ever raised here, by Print. Nothing ever loads, so
        /// IsLoading stays false and LoadCompleted, LoadFailed and IsLoadingChanged never fire,
        /// unlike a real WebView.
        /// </summary>
        public event EventHandler<BeforeContextMenuEventArgs> BeforeContextMenu;
        public event EventHandler<BeforePrintEventArgs> BeforePrint;
        public event EventHandler<NewWindowEventArgs> NewWindow;
        public event EventHandler<LoadFailedEventArgs> LoadFailed;
        public event EventHandler<LoadCompletedEventArgs> LoadCompleted;
        public event EventHandler IsLoadingChanged;
        internal event EventHandler ContentChanged;

        public string Url { get; private set; } = string.Empty;
        public string Html { get; private set; }
        public bool IsLoading { get; private set; }
        public string AcceptLanguage { get; set; }
        public bool AllowDropLoad { get; set; }
        public string JSInitCode { get; set; }
        public EO.WebEngine.Engine Engine { get; set; }

        public void LoadUrl(string url)
        {
            Url = url ?? string.Empty;
            Html = null;
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        public void LoadHtml(string html)
        {
            Url = "about:blank";
            Html = html;
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Nothing is fetched and ignoreCache is ignored; the only effect is that the hosting
        /// WebControl repaints.
        /// </summary>
        public void Reload(bool ignoreCache)
        {
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The handler is only stored. No script runs in this stub, so it is never invoked.
        /// </summary>
        public void RegisterJSExtensionFunction(string name, JSExtInvokeHandler handler)
        {
            jsFunctions[name] = handler;
        }

        /// <summary>Prints the shown address with the given (or default) printer settings.</summary>
        public void Print(bool showDialog, PrinterSettings printerSettings, PageSettings pageSettings)
        {
            var before = new BeforePrintEventArgs(false);
            BeforePrint?.Invoke(this, before);
            if (before.Canceled) return;
            // showDialog is ignored and no print dialog appears. The printed page holds only the
            // Url as text, not the rendered page.
            using (var document = new PrintDocument())
            {
                if (printerSettings != null) document.PrinterSettings = printerSettings;
                if (pageSettings != null) document.DefaultPageSettings = pageSettings;
                document.PrintPage += (sender, e) =>
                {
                    using (var font = new Font(FontFamily.GenericSansSerif, 10))
                        e.Graphics.DrawString(Url, font, Brushes.Black, e.MarginBounds);
                };
                document.Print();
            }
        }
    }
}

namespace EO.WebBrowser.WinForm
{
    /// <summary>The WinForms host of a WebView: shows the address its WebView was given.</summary>
    public class WebControl : Control
    {
        private EO.WebBrowser.WebView webView;

        public EO.WebBrowser.WebView WebView
        {
            get { return webView; }
            set
            {
                if (webView != null) webView.ContentChanged -= OnContentChanged;
                webView = value;
                if (webView != null) webView.ContentChanged += OnContentChanged;
                Invalidate();
            }
        }

        private void OnContentChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Only the Url is drawn, so content given to LoadHtml shows as about:blank rather than
            // as the HTML.
            var text = webView == null ? string.Empty : webView.Url;
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
        }
    }
}
