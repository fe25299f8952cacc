using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Logger;
using System.Runtime.CompilerServices;
using PreviewHandlers.Interfaces;

namespace PreviewHandlers.PreviewControls
    {
      /// <summary>
      /// WebBrowser-based preview for HTML files. Any failure is logged, not thrown.
      /// </summary>
      public  class HTMLPreview:WebBrowser,IPreview
        {
            public const string CLASS_NAME = "HtmlPreview";
            public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");

            /// <summary>
            /// Display HTML file during preview
            /// </summary>
            /// <param name="path">File path for HTML file</param>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Preview(string path)
            {
                try
                {
                    //To re-calculate the screen size for HTML content and fit that on WebBrowser(Control) during loading
                    this.Navigated += new WebBrowserNavigatedEventHandler(webBrowser_Navigated);
                    // Script errors in previewed pages are suppressed, so no error dialogs
                    // interrupt the preview.
                    this.ScriptErrorsSuppressed = true;
                    // new Uri needs an absolute path or URI. A relative path throws
                    // UriFormatException, which is logged.
                    this.Url = new Uri(path); //Load specified HTML file
                }
                catch (Exception exp)
                {
                    //Writing the log
                    m_objLogFile.LogError(CLASS_NAME, " Preview", exp);
                }
            }
            /// <summary>
            /// To recalculate the screen size whenever new file get opened or on refresh.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
            {
                try
                {
                    this.Refresh(); //Refreshing the existing display content or HTML file
                    // The handler removes itself after the first navigation, so each Preview call
                    // gets one refresh. Removing it through a new delegate works because delegates
                    // compare by target and method.
                    this.Navigated -= new WebBrowserNavigatedEventHandler(webBrowser_Navigated);
                }
                catch (Exception exp)
                {
                    //Writing the log
                    m_objLogFile.LogError(CLASS_NAME, " webBrowser_Navigated", exp);
                }
            }
            /// <summary>
            /// override AttachmentPreview from PreviewHandlers
            /// </summary>
            /// <param name="Param"></param>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AttachmentPreview(Object Param)
            {
                throw (new NotSupportedException());
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Preview(PreviewParam pParam)
            {
                throw (new NotSupportedException());
            }
        }
    }
