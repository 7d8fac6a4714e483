/*
 * Extends the WinForms WebBrowser so the host can handle pages that open new windows or close
 * themselves. When the control creates its event sink, a private COM object is connected to the IE
 * control's DWebBrowserEvents2 connection point. Its NewWindow3 and WindowClosing callbacks are
 * raised as StartNewWindow and Quit. A StartNewWindow handler may place a browser's Application
 * object in AutomationObject, which goes back to IE as the new window, and may set Cancel. The two
 * interfaces at the end declare only the dispatch members these callbacks and the Application
 * getter use.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FalseToothWebBrowser
{
    /// <summary>
    /// 扩展的浏览器控件：页面打开新窗口时触发 StartNewWindow，页面调用 window.close() 时触发 Quit
    /// </summary>
    public class ExtendedWebBrowser : WebBrowser
    {
        /// <summary>
        /// Set only between CreateSink and DetachSink; holds the connection that lets IE call the
        /// events object.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        private WebBrowserExtendedEvents events;

        public event EventHandler<BrowserExtendedNavigatingEventArgs> StartNewWindow;
        public event EventHandler Quit;

        //浏览器的 Application 对象，交给打开新窗口的页面作为新窗口
        public object Application
        {
            // ActiveXInstance is the IE control's COM object; the cast queries it for IWebBrowser2
            // and reads the member with dispatch ID 200.
            get { return ((IWebBrowser2)ActiveXInstance).Application; }
        }

        //连接 IE 控件的 DWebBrowserEvents2 事件
        protected override void CreateSink()
        {
            base.CreateSink();
            events = new WebBrowserExtendedEvents(this);
            // events is kept in a field so the sink object stays referenced for as long as it is
            // connected.
            cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, events, typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (cookie != null)
            {
                // Nulling the cookie after disconnecting makes a second DetachSink call skip this
                // step.
                cookie.Disconnect();
                cookie = null;
            }
            base.DetachSink();
        }

        /// <summary>
        /// Handlers run synchronously inside the COM callback, so whatever AutomationObject or
        /// Cancel they set is read right after this returns.
        /// </summary>
        protected void OnStartNewWindow(BrowserExtendedNavigatingEventArgs e)
        {
            if (StartNewWindow != null)
            {
                StartNewWindow(this, e);
            }
        }

        protected void OnQuit()
        {
            if (Quit != null)
            {
                Quit(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// With no class interface, COM reaches this object only through the dispatch IDs of
        /// DWebBrowserEvents2.
        /// </summary>
        [ComVisible(true)]
        [ClassInterface(ClassInterfaceType.None)]
        private class WebBrowserExtendedEvents : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private ExtendedWebBrowser browser;

            public WebBrowserExtendedEvents(ExtendedWebBrowser browser)
            {
                this.browser = browser;
            }

            //页面关闭窗口：由窗体自己关闭，取消控件本身的关闭
            public void WindowClosing(bool isChildWindow, ref bool cancel)
            {
                browser.OnQuit();
                // Set after OnQuit whatever the handler did, so the control never closes itself.
                cancel = true;
            }

            //页面打开新窗口：新窗口的浏览器对象由事件处理方法交回
            public void NewWindow3(ref object ppDisp, ref bool cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
            {
                // new Uri throws on a relative or malformed string. With no handler attached,
                // AutomationObject stays null and Cancel false, and both go back to IE unchanged.
                BrowserExtendedNavigatingEventArgs args = new BrowserExtendedNavigatingEventArgs(new Uri(bstrUrl));
                browser.OnStartNewWindow(args);
                ppDisp = args.AutomationObject;
                cancel = args.Cancel;
            }
        }
    }

    /// <summary>
    /// 新窗口事件参数
    /// </summary>
    public class BrowserExtendedNavigatingEventArgs : CancelEventArgs
    {
        public Uri Url { get; private set; }
        public object AutomationObject { get; set; }

        public BrowserExtendedNavigatingEventArgs(Uri url)
        {
            Url = url;
        }
    }

    /// <summary>
    /// IE calls the sink by dispatch ID, so the DispId values, not the method names, decide which
    /// member runs.
    /// </summary>
    [ComImport]
    [Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        [DispId(263)]
        void WindowClosing([In] bool isChildWindow, [In, Out] ref bool cancel);

        [DispId(273)]
        void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool cancel,
            [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
    }

    [ComImport]
    [Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowser2
    {
        [DispId(200)]
        object Application { [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    }
}
