/*
 * Hosts an embedded EO.WebBrowser view that shows dashboard pages and passes page events on to the
 * host application. The constructor reads the server address, port and UI language from the plugin
 * host's services and builds the designer controls. The browser itself is created later, in the
 * Load handler, which is why the public page methods do nothing while webView is null. The Load
 * handler gives the view its own engine, registers eight JavaScript extension functions and
 * injects a script whose listener object calls them, so every call reaches OnReportingCallback.
 * Loading changes update the cursors and raise OnLoadingEvents, non-200 responses are shown as an
 * inline HTML error page, and Dispose stops the engine.
 */
using Jalvirio.Fdm.Common.BpiDashboardAccessService;
using Jalvirio.Fdm.Common.Resources.Reporting;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using EH.Fdm.Common.Branding.Properties;
using EO.WebBrowser;
using EO.WebBrowser.WinForm;
using EO.WebEngine;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Web;
using System.Windows.Forms;

namespace Jalvirio.Fdm.Plugin.Reporting
{
    public partial class ReportingWindow : UserControl, IClosingWindow
    {
        /// <summary>
        /// Name of the global JavaScript variable the init script creates; the other constants are
        /// registered as extension functions and are also written into that script, so each name
        /// must match in both places.
        /// </summary>
        public const string JsCallbackListener = "defaultDashboardListener";
        public const string JsDashboardChangeAbortedFunction = "jsFdmDashboardChangeAborted";
        public const string JsDashboardChangedFunction = "jsFdmDashboardChanged";
        public const string JsDashboardDeleteAbortedFunction = "jsFdmDashboardDeleteAborted";
        public const string JsDashboardDeletedFunction = "jsFdmDashboardDeleted";
        public const string JsDashboardCreateAbortedFunction = "jsFdmDashboardCreateAborted";
        public const string JsDashboardCreatedFunction = "jsFdmDashboardCreated";
        public const string JsProjectChangedFunction = "jsFdmProjectChanged";
        public const string JsProjectChangeAbortedFunction = "jsFdmProjectChangeAborted";

        /// <summary>
        /// Raised once for each call the page makes to any of the registered extension functions,
        /// carrying the function name and its arguments.
        /// </summary>
        public event EventHandler<ReportingCallbackEventArgs> OnReportingCallback;
        /// <summary>
        /// Raised with true when the view starts loading and with false when it stops.
        /// </summary>
        public event EventHandler<ReportingLoadingEventArgs> OnLoadingEvents;

        private Jalvirio.Fdm.Common.SharedUserInterfaces.DockingWindow host;
        private EO.WebBrowser.WinForm.WebControl webControl;
        WebView webView;
        
        private EO.WebEngine.BrowserOptions webOptions;

        /// <summary>
        /// Throws ArgumentNullException when the host or its Services is null. The license is added
        /// before InitializeComponent and before any browser object is created in the Load handler.
        /// </summary>
        public ReportingWindow(IPluginHost pluginHost, string uuid)
        {
            if ((pluginHost == null) || (pluginHost.Services == null))
            {
                throw new ArgumentNullException("pluginHost");
            }

            InitializeLicense();
            ServerAddress = pluginHost.Services.DashboardService.ServerAddress;
            ServerPort = pluginHost.Services.DashboardService.ServerPort;
            // A two-letter code such as "de" for a German culture; it is used later as both the
            // browser UI language and the AcceptLanguage header.
            Language = pluginHost.Services.OptionService.Culture.TwoLetterISOLanguageName;
            UUID = uuid;

            InitializeComponent();
            Initialize();
        }

        public Jalvirio.Fdm.Common.SharedUserInterfaces.DockingWindow Host
        {
            get { return host; }
            set { host = value; }
        }

        public void ReloadPage()
        {
            if (webView == null)
            {
                return;
            }

            webView.Reload(true);
        }

        public bool IsErrorPage()
        {
            return ((webView == null) || (string.IsNullOrEmpty(webView.Url) || webView.Url.StartsWith("about:blank")));
        }

        /// <summary>
        /// When an exception is passed, the url is ignored and the exception's error page is
        /// rendered instead.
        /// </summary>
        public void LoadPage(string url, BpiDashboardAccessException ex = null)
        {
            if (webView == null)
            {
                return;
            }
            if (ex == null)
            {
                webView.LoadUrl(url);
            }
            else
            {
                ShowError(ex);
            }
        }

        public Jalvirio.Fdm.Common.SharedUserInterfaces.Help.OnlineHelpKey HelpKey
        {
            get;
            set;
        }

        public string UUID
        {
            get;
            set;
        }

        private void InitializeLicense()
        {
            EO.WebBrowser.Runtime.AddLicense("YOUR-EO-WEBBROWSER-LICENSE-KEY");
        }

        /// <summary>
        /// Sets the tooltips from the reporting resource strings, then wires HelpRequested so that
        /// F1 inside this control opens online help.
        /// </summary>
        private void Initialize()
        {
            this.toolStripPrintButton.ToolTipText = Jalvirio.Fdm.Common.Resources.Reporting.Resources.Str_PrintTaskPaneItemTooltip;
            this.toolStripHelpButton.ToolTipText = Jalvirio.Fdm.Common.Resources.Reporting.Resources.Str_HelpTaskPaneItemTooltip;

            // Add a help key to this control as well, cause 'OnlineHelp.GetHelpKey' will look for it
            // here in case the current Form/Control doesn't provide one
            HelpRequested += new HelpEventHandler(OnHelpRequested);           
        }

        /// <summary>
        /// ServerAddress and ServerPort are only used to build the "address:port" text on the HTTP
        /// status error page.
        /// </summary>
        private string ServerAddress
        {
            get;
            set;
        }

        private int ServerPort
        {
            get;
            set;
        }

        private string Language
        {
            get;
            set;
        }

        /// <summary>
        /// Builds up to three styled divs, and each one is left out when its field is empty: the
        /// red description, the black exception detail and the black server line. The font is only
        /// a source for the family name and size, so the CSS becomes
        /// font-family:Arial;font-size:12px. If all three fields are empty, the body is empty.
        /// </summary>
        private void ShowError(Jalvirio.Fdm.Common.BpiDashboardAccessService.BpiDashboardAccessException ex)
        {
            Font fdmFont = new Font("Arial", 12);

            string info = string.Empty;

            if (!string.IsNullOrEmpty(ex.Text))
            {
                info = string.Format("<div style='text-align:left;font-family:{1};font-size:{2}px;color:red;padding-bottom:5px;padding-left:20px;padding-top:20px;'>{0}</div>", string.Format(Jalvirio.Fdm.Common.Resources.Reporting.Resources.Str_ErrorDescription, ex.Text), fdmFont.Name, fdmFont.Size);
            }

            if (!string.IsNullOrEmpty(ex.ExceptionText))
            {
                info += string.Format("<div style='text-align:left;font-family:{1};font-size:{2}px;color:black;padding-bottom:20px;padding-left:20px;padding-top:5px;'>{0}</div>", string.Format(Jalvirio.Fdm.Common.Resources.Reporting.Resources.Str_ErrorInfo, ex.ExceptionText), fdmFont.Name, fdmFont.Size);
            }

            if (!string.IsNullOrEmpty(ex.Server))
            {
                info += string.Format("<div style='text-align:left;font-family:{1};font-size:{2}px;color:black;padding-bottom:20px;padding-left:20px;padding-top:5px;'>{0}</div>", string.Format(Jalvirio.Fdm.Common.Resources.Reporting.Resources.Str_ServerDomain, ex.Server), fdmFont.Name, fdmFont.Size);
            }

            // Wraps the fragments in a small document; LoadHtml then replaces whatever the view
            // was showing.
            info = string.Format(@"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">
                                    <html>
                                    <body"">
                                    {0}
                                    </body>
                                    </html>
                                    ", info);

            webView.LoadHtml(info);
        }

        private void OpenHelpDialog()
        {
            Jalvirio.Fdm.Common.SharedUserInterfaces.Help.OnlineHelp.OpenHelp(this, this.HelpKey);
        }

        /// <summary>
        /// The lock keeps concurrent dispose calls in order, and clearing WebEngine makes a second
        /// call do nothing. Exceptions from Stop are caught so that disposal still goes on.
        /// </summary>
        private void StopWebViewEngine()
        {
            lock (this)
            {
                if (WebEngine != null)
                {
                    try
                    {
                        WebEngine.Stop(true);
                    }
                    catch (Exception)
                    {
                    }
                    WebEngine = null;
                }
            }
        }

        /// <summary>
        /// The engine is stopped whatever the value of disposing, so it is also stopped on the
        /// finalizer path; designer components are released only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            StopWebViewEngine();
            if (disposing && (components != null))
            {
                this.components.Dispose();
                
            }
            base.Dispose(disposing);
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OpenHelpDialog();
            // Marking the event handled keeps the help request from bubbling up to parent
            // controls.
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Calls Print with false and null printer and page settings, leaving the printer choices
        /// to the browser's own print path.
        /// </summary>
        private void OnToolStripPrintButtonClicked(object sender, EventArgs e)
        {
            webView.Print(false, (PrinterSettings)null, (PageSettings)null);
        }

        private void OnToolStripHelpButtonClicked(object sender, EventArgs e)
        {
            OpenHelpDialog();
        }

        /// <summary>
        /// Print requests made by page script are cancelled, so printing starts only from the
        /// toolbar button.
        /// </summary>
        private void OnBeforePrintButtonPressed(object sender, BeforePrintEventArgs e)
        {
            if (e.IsFromScript)
            {
                e.Cancel();
            }
        }

        /// <summary>
        /// With every item removed, a right-click in the page shows no menu.
        /// </summary>
        private void OnBeforeContextMenu(object sender, BeforeContextMenuEventArgs e)
        {
            //This will clear the default context menu. 
            e.Menu.Items.Clear();
        }

        /// <summary>
        /// Created for each view in the Load handler and cleared by StopWebViewEngine; the lock
        /// there guards access to it.
        /// </summary>
        EO.WebEngine.Engine WebEngine
        {
            get;
            set;
        }

        /// <summary>
        /// The steps run in this order: browser options become runtime defaults, the WebControl is
        /// created, then the WebView gets its engine, extension functions, init script and event
        /// handlers, and it is attached to the WebControl last. If a step throws, the handler
        /// returns without rethrowing and keeps whatever was set up so far.
        /// </summary>
        private void OnReportingWindowLoad(object sender, EventArgs e)
        {
              try
              {
                webOptions = new EO.WebEngine.BrowserOptions
                {
                    AllowJavaScript = true,
                    AllowJava = true,
                    AllowPlugins = true,
                    AllowJavaScriptOpenWindow = true,
                    AllowZooming = true,
                    AllowJavaScriptCloseWindow = true,
                    AllowJavaScriptAccessClipboard = true,
                    LoadImages = true,
                };

                EO.WebBrowser.Runtime.SetDefaultBrowserOptions(webOptions);

                EO.WebBrowser.Runtime.UILanguage = Language;

                //Setup the WebControl. 
                webControl = new EO.WebBrowser.WinForm.WebControl()
                {
                    Parent = webPanel,
                    BackColor = Color.White,
                    Dock = DockStyle.Fill
                };
                webControl.CursorChanged += OnCursorChanged;

                //Obtain a WebView object. 
                webView = new EO.WebBrowser.WebView()
                {
                    AcceptLanguage = Language,
                    AllowDropLoad = false,
                };

                //Each web view gets its own engine, identified by a unique session id.

                var engineSessionId = System.Guid.NewGuid().ToString();
                // A new GUID is used as the session id on each load, so no two ReportingWindow
                // instances share an engine.
                WebEngine = EO.WebEngine.Engine.Create(engineSessionId);
                
                webView.Engine = WebEngine;

                 // All eight functions go to the same handler; the callback's FunctionName tells
                 // subscribers which one the page called.
                 webView.RegisterJSExtensionFunction(JsDashboardCreateAbortedFunction, new EO.WebBrowser.JSExtInvokeHandler(WebViewCallbackListener));
                 webView.RegisterJSExtensionFunction(JsDashboardCreatedFunction, new EO.WebBrowser.JSExtInvokeHandler(WebViewCallbackListener));
                 webView.RegisterJSExtensionFunction(JsDashboardDeletedFunction, new EO.WebBrowser.JSExtInvokeHandler(WebViewCallbackListener));
                 webView.RegisterJSExtensionFunction(JsDashboardDeleteAbortedFunction, new EO.WebBrowser.JSExtInvokeHandler(WebViewCallbackListener));
                 webView.RegisterJSExtensionFunction(JsDashboardChangedFunction, new EO.WebBrowser.JSExtInvokeHandler(WebViewCallbackListener));
                 webView.RegisterJSExtensionFunction(JsDashboardChangeAbortedFunction, new EO.WebBrowser.JSExtInvokeHandler(WebViewCallbackListener));
                 webView.RegisterJSExtensionFunction(JsProjectChangedFunction, new EO.WebBrowser.JSExtInvokeHandler(WebViewCallbackListener));
                 webView.RegisterJSExtensionFunction(JsProjectChangeAbortedFunction, new EO.WebBrowser.JSExtInvokeHandler(WebViewCallbackListener));


                // The listener script is set as init code, so page script can call
                // defaultDashboardListener methods that forward to the extension functions
                // registered above.
                webView.JSInitCode = GetJavaScriptCallbackListener();
                webView.BeforeContextMenu += OnBeforeContextMenu;

                webView.BeforePrint += OnBeforePrintButtonPressed;
                webView.NewWindow += OnWebViewNewWindow;
                webView.LoadFailed += OnWebViewLoadFailed;
                webView.LoadCompleted += OnWebViewLoadCompleted;
                webView.IsLoadingChanged += IsLoadingChanged;
                // The view is attached only after all its handlers are wired, so no events are
                // missed.
                webControl.WebView =  webView;
            }
              catch (Exception)
              {                  
              }
        }
        /// <summary>
        /// Each time the cursor changes, the control's cursor is set again from the loading state,
        /// which keeps the wait cursor while a load is running.
        /// </summary>
        private void OnCursorChanged(object sender, EventArgs e)
        {
            if(webView.IsLoading)
                webControl.Cursor = Cursors.WaitCursor;
            else
                webControl.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Switches both the engine's default cursor and the WinForms cursor between wait and
        /// arrow, then raises OnLoadingEvents with the new state.
        /// </summary>
        private void IsLoadingChanged(object sender, EventArgs e)
        {
            if(webView.IsLoading)
            {
                webOptions.Cursor = new EO.WebEngine.Cursor(EO.WebEngine.CursorType.Wait);
                webView.Engine.Options.SetDefaultBrowserOptions(webOptions);
                webControl.Cursor = Cursors.WaitCursor;
                FireOnReportingLoading(true);
            }
            else
            {
                webOptions.Cursor = new EO.WebEngine.Cursor(EO.WebEngine.CursorType.Arrow);
                webView.Engine.Options.SetDefaultBrowserOptions(webOptions);
                webControl.Cursor = Cursors.Default;
                FireOnReportingLoading(false);
            }
        }

        /// <summary>
        /// Doubled braces escape the JavaScript braces from string.Format, and placeholders 0 to 8
        /// map to the constants in argument order. For example, page code calling
        /// defaultDashboardListener.dashboardDeleted("Sales", 7) invokes
        /// jsFdmDashboardDeleted("Sales", 7), which reaches WebViewCallbackListener with
        /// FunctionName jsFdmDashboardDeleted and Arguments ["Sales", 7]. dashboardCreateAborted,
        /// projectChanged and projectChangeAborted pass no arguments, and dashboardChangeAborted
        /// passes only the name.
        /// </summary>
        private string GetJavaScriptCallbackListener()
        {
			string jsListener =
                string.Format(@"function DefaultDashboardListener() {{
	                        this.dashboardCreated = function (name, id) {{	
                                {0}(name, id);	                        
	                        }}
	
	                        this.dashboardDeleted = function (name, id) {{
                                {1}(name, id);		                        
	                        }}
	
	                        this.dashboardDeleteAborted = function (name, id) {{
                                {2}(name, id);	                        
	                        }}
	
	                        this.dashboardChanged = function (name, id) {{
                                {3}(name, id);		                        
	                        }}
	
	                        this.dashboardCreateAborted = function () {{
                                {4}();
	                        }}
	
	                        this.dashboardChangeAborted = function (name, id) {{	
                                {5}(name);	
	                        }}
	
	                        this.projectChanged = function () {{
                                {6}();		                        
	                        }}
	
	                        this.projectChangeAborted = function () {{	
                                {7}();	                        
	                        }}
                    }}
                    var {8} = new DefaultDashboardListener();",
                    JsDashboardCreatedFunction,
                    JsDashboardDeletedFunction,
                    JsDashboardDeleteAbortedFunction,
                    JsDashboardChangedFunction,
                    JsDashboardCreateAbortedFunction,
                    JsDashboardChangeAbortedFunction,
                    JsProjectChangedFunction,
                    JsProjectChangeAbortedFunction,
                    JsCallbackListener);
            return jsListener;
        }

        /// <summary>
        /// Accepts the page's new-window request and shows it in an owned Form. The new WebControl
        /// must be bound to e.WebView, otherwise the window would show no content. The form is 100
        /// pixels smaller in each dimension than this control, so an 800x600 control gives a
        /// 700x500 window, and its title is the print-preview resource formatted with this
        /// control's Text.
        /// </summary>
        private void OnWebViewNewWindow(object sender, EO.WebBrowser.NewWindowEventArgs e)
        {
            e.Accepted = true;
            //Create a Form object.
            var frm = new Form()
            {
                Text = String.Format(Jalvirio.Fdm.Common.Resources.Reporting.Resources.Str_PrintPreviewDialog, this.Text),
                ShowIcon = true,
                StartPosition = FormStartPosition.Manual,
                Size = new System.Drawing.Size(this.Size.Width - 100, this.Size.Height - 100),
                Icon = EH.Fdm.Common.Branding.Properties.Resources.ApplicationIcon,
                Width = this.Width  -100,
                Height = this.Height -100
            };
            // StartPosition is Manual, so this Load handler places the window at screen position
            // 100,100.
            frm.Load += new EventHandler(OnPrintPreviewLoad);

            var ctl = new EO.WebBrowser.WinForm.WebControl()
            {
                WebView = e.WebView, //This is VERY IMPORTANT. 
                Dock = DockStyle.Fill
            };
            frm.Controls.Add(ctl);

            frm.Show(this);
        }

        private void OnPrintPreviewLoad(object sender, System.EventArgs e)
        {
            ((Form)sender).Location = new System.Drawing.Point(100, 100);
        }

        private void OnWebViewLoadFailed(object sender, EO.WebBrowser.LoadFailedEventArgs e)
        {
        }

        /// <summary>
        /// ReturnValue becomes null when it is not a string, and Arguments is cast directly to
        /// object[].
        /// </summary>
        private void WebViewCallbackListener(object sender, EO.WebBrowser.JSExtInvokeArgs e)
        {
            FireOnReportingServerCallback(e.ReturnValue as string, (object[]) e.Arguments, e.FunctionName);
        }

        /// <summary>
        /// Raises the event only when someone has subscribed.
        /// </summary>
        private void FireOnReportingServerCallback(string value, object[] args, string functionName)
        {
            if (OnReportingCallback != null)
            {
                OnReportingCallback(this, new ReportingCallbackEventArgs(value, args, functionName));
            }
        }

        private void FireOnReportingLoading(bool isLoading)
        {
            if (OnLoadingEvents != null)
            {
                OnLoadingEvents(this, new ReportingLoadingEventArgs(isLoading));
            }
        }
        /// <summary>
        /// A status code of 0 leads to no action. Any other code apart from 200 is turned into an
        /// error page; for example, 404 gives the description "Not Found" from
        /// HttpWorkerRequest.GetStatusDescription and the server text "address:port" built from the
        /// stored settings.
        /// </summary>
        private void OnWebViewLoadCompleted(object sender, EO.WebBrowser.LoadCompletedEventArgs e)
        {
            if (e.HttpStatusCode == 0)
            {
                return;
            }

            if (e.HttpStatusCode != 200)
            {
                string description = HttpWorkerRequest.GetStatusDescription(e.HttpStatusCode);
                string servername = string.Format("{0}:{1}", ServerAddress, ServerPort);
                ShowError(new Jalvirio.Fdm.Common.BpiDashboardAccessService.BpiDashboardAccessException(Jalvirio.Fdm.Common.BpiDashboardAccessService.BpiDashboardInfoKeys.InvalidHttpStatusCode, servername, description));
            }
        }
    }
}
