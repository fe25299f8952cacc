/*
 * Hosts a registered shell preview handler, a COM object, inside a WinForms control so that an
 * Office-style document renders in place. Open(string) looks up the handler CLSID for the file's
 * extension in HKEY_CLASSES_ROOT, creates the COM object (or reuses it when the CLSID is
 * unchanged), initializes it from a path, a stream or a shell item, then hands it this control's
 * window handle and client rectangle and calls DoPreview. The handler object, its CLSID and any
 * open stream are kept in fields shared by Open, OnResize, UnloadPreviewHandler and Dispose.
 * UnloadPreviewHandler runs at the start of every Open, so the previous document is always
 * unloaded before the next loads. When no preview is shown, OnPaint draws a status message and the
 * border.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Logger;
using System.Reflection;

namespace PreviewHandlers.PreviewControls
{
    /// <summary>
    /// Represents a control to preview Microsoft Office files
    /// assume same behavior like PowerShell Control
    /// </summary>
    public class OfficeFilesPreviewControl : Control, PreviewHandlers.Interfaces.IPreview
    {
        #region Constant Variables
        /// <summary>
        /// IID passed as riid to SHCreateItemFromParsingName so the call returns an IShellItem for
        /// the parsed path.
        /// </summary>
        internal const string GUID_ISHELLITEM = "43826d1e-e718-42ee-bc55-a1e261c37bfe";
        public new const string CLASS_NAME = "OfficeFilesPreviewControl";        
        #endregion
        #region P-Invoke Declarations
        /// <summary>
        /// PreserveSig = false makes the runtime turn a failing HRESULT into a thrown exception,
        /// which lands in the inner catch of Open.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, PreserveSig = false)] 
        private static extern void SHCreateItemFromParsingName([In][MarshalAs(UnmanagedType.LPWStr)] string pszPath, [In] IntPtr pbc, [In][MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.Interface)] out IShellItem ppv); 
        #endregion
        #region Variables
        /// <summary>
        /// Live COM handler, kept across Open calls and reused when the next file maps to the same
        /// CLSID. It is released with FinalReleaseComObject when replaced or on Dispose.
        /// </summary>
        object mCurrentPreviewHandler;
        /// <summary>
        /// CLSID of mCurrentPreviewHandler; Guid.Empty until the first handler is created, and
        /// compared in both Open overloads to decide reuse.
        /// </summary>
        Guid mCurrentPreviewHandlerGUID;
        /// <summary>
        /// Stream given to a stream-initialized handler. It is closed and cleared in
        /// UnloadPreviewHandler, including a stream passed in by a caller of Open(Stream, Guid).
        /// </summary>
        Stream mCurrentPreviewHandlerStream;
        /// <summary>
        /// Text OnPaint draws centered in the control; an empty string draws nothing.
        /// </summary>
        string mErrorMessage;
        Color mBorderColor;
        BorderStyle mBorderStyle;
        readonly string definition;
        /// <summary>
        /// Static, so every instance of this control logs through the same logger.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("");


        #endregion
        #region Public Properties

        /// <summary>
        /// ErrorMessage string
        /// </summary>
        string ErrorMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mErrorMessage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mErrorMessage = value;
                // Queues a repaint so OnPaint shows the new message right away.
                Invalidate();
            }
        }

        /// <summary>
        /// Gets the prieview handler assigned to this instance.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public Guid CurrentPreviewHandler
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Guid.Empty until Open has created a handler.
                return mCurrentPreviewHandlerGUID;
            }
        }

        /// <summary>
        /// Gets or sets the background color for the control.
        /// This control defaults to white as the background color to improve performance when 
        /// resizing the control.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        public override Color BackColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.BackColor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        [DefaultValue(typeof(Color), "ControlDark")]
        public Color BorderColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mBorderColor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mBorderColor = value;
                // Invalidate here and in BorderStyle makes OnPaint redraw the border with the new
                // setting.
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the border style.
        /// </summary>
        [DefaultValue(BorderStyle.FixedSingle)]
        public BorderStyle BorderStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mBorderStyle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mBorderStyle = value;
                Invalidate();
            }
        }        
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OfficeFilesPreviewControl()
        {
            definition = string.Empty;
            mCurrentPreviewHandlerGUID = Guid.Empty;
            BackColor = Color.White;
            mBorderColor = SystemColors.ControlDark;
            mBorderStyle = BorderStyle.FixedSingle;
            Size = new Size(320, 240);
            // Goes through the property so the empty control shows this placeholder until a file
            // opens.
            ErrorMessage = "No file loaded.";
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // UserPaint makes the control draw itself through OnPaint, where the message and
            // border are drawn.
            SetStyle(ControlStyles.UserPaint, true);
        }
        #endregion

        /// <summary> 
        /// Releases the unmanaged resources used by the control and optionally releases the managed resources. 
        /// </summary> 
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param> 
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(Boolean disposing)
        {
            // Unload runs while the COM object is still referenced, so the handler can release its
            // document and the stream is closed before the object goes.
            UnloadPreviewHandler();
            if (mCurrentPreviewHandler != null)
            {
                // FinalReleaseComObject drops every runtime wrapper reference at once; nulling the
                // field keeps later calls from touching the released object.
                Marshal.FinalReleaseComObject(mCurrentPreviewHandler);
                mCurrentPreviewHandler = null;
                GC.Collect();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the preview handle for file type.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Guid GetPreviewHandlerGUID(string filename)
        {
            try
            {
                // Opens the extension key, e.g. "C:\docs\report.docx" gives HKCR\.docx; null when
                // the extension is not registered, which ends in Guid.Empty.
                RegistryKey _key = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(filename));
                RegistryKey _key2 = null;
                if (_key != null)
                {
                    // Key names are compared case-sensitively, so both spellings are listed. CSV
                    // looks under HKCR\Excel.CSV when that key exists, else under the extension
                    // key itself.
                    if (_key.Name.ToString() == "HKEY_CLASSES_ROOT\\.CSV" || _key.Name.ToString() == "HKEY_CLASSES_ROOT\\.csv")
                    {
                        _key = Registry.ClassesRoot.OpenSubKey("Excel.CSV") ?? _key;
                        _key2 = _key.OpenSubKey("shellex\\{8895b1c6-b41f-4c1c-a562-0d564250836f}");
                    }
                    else if (_key.Name.ToString() == "HKEY_CLASSES_ROOT\\.wma")
                    {
                        // .wma files use a different shellex subkey GUID than every other
                        // extension.
                        _key2 = _key.OpenSubKey("shellex\\{BB2E617C-0920-11D1-9A0B-00C04FC2D6C1}");
                    }
                    else
                    {
                       
                        _key2 = _key.OpenSubKey("shellex\\{8895b1c6-b41f-4c1c-a562-0d564250836f}");
                    }
                    // The subkey's default value is the handler CLSID as text; text that is not a
                    // GUID makes the Guid constructor throw, and that exception goes to the
                    // caller.
                    if (_key2 != null)
                        return new Guid(Convert.ToString(_key2.GetValue(null)));
                    else
                    {
                        // Fallback: the extension key's default value names a class key, and the
                        // same shellex subkey is tried under it, e.g. HKCR\<class>\shellex\{...}.
                        string _class = Convert.ToString(_key.GetValue(null));
                        if (_class != null)
                        {
                            _key2 = Registry.ClassesRoot.OpenSubKey(_class + "\\shellex\\{8895b1c6-b41f-4c1c-a562-0d564250836f}");
                            if (_key2 != null)
                                return new Guid(Convert.ToString(_key2.GetValue(null)));
                        }
                    }
                }
            }
            catch (Exception exc)
            {

                // Registry or parse errors go to Open, which rethrows them to its own caller.
                throw exc;
            }
         
            // Reached when neither lookup finds a subkey; Open then shows "No preview available."
            return Guid.Empty;
        }

        /// <summary>
        /// Raises the Control.Paint event.
        /// </summary>
        /// <param name="e">An PaintEventArgs that contains the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Open sets the message to "" before loading, so a successful preview has no text
            // drawn behind it.
            if (mErrorMessage != string.Empty)
            {
                // EndEllipsis cuts a message too long for the control with "..." instead of
                // wrapping it off-screen.
                TextRenderer.DrawText(e.Graphics, mErrorMessage, Font, ClientRectangle, ForeColor, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            if (mBorderStyle == BorderStyle.Fixed3D)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, mBorderColor, ButtonBorderStyle.Inset);
            }
            else if (mBorderStyle == BorderStyle.FixedSingle)
            {
                using (Pen pen = new Pen(mBorderColor))
                {
                    var rect = ClientRectangle;
                    // DrawRectangle draws the right and bottom edges at x+width and y+height, one
                    // pixel outside the client area; for 320x240 the shrunk rectangle ends at
                    // (319,239), so all four edges show.
                    rect.Width -= 1;
                    rect.Height -= 1;
                    e.Graphics.DrawRectangle(pen, rect);
                }
            }
        }

        /// <summary>
        /// Raises the Control.Resize event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            try
            {
                // Passes the new client rectangle to the handler so its preview window follows the
                // control's size; errors are ignored so a resize never throws.
                if (mCurrentPreviewHandler is IPreviewHandler)
                {
                    Rectangle r = ClientRectangle;
                    ((IPreviewHandler)mCurrentPreviewHandler).SetRect(ref r);
                }
            }
            catch (Exception exc)
            {
            }
        }

        /// <summary>
        /// Opens a file in the default preview handler.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Open(string filename)
        {
            try
            {
                // Unloads the previous document and closes its stream first, even when the new
                // name turns out empty.
                UnloadPreviewHandler();
                if (string.IsNullOrEmpty(filename))
                {
                    ErrorMessage = "No file loaded.";
                    return false;
                }
                Guid _previewGUID = GetPreviewHandlerGUID(filename);
                ErrorMessage = "";
                if (_previewGUID != Guid.Empty)
                {
                    try
                    {
                        // Same CLSID, e.g. two .docx files in a row: the existing COM object is
                        // kept and only re-initialized with the new file.
                        if (_previewGUID != mCurrentPreviewHandlerGUID)
                        {
                            mCurrentPreviewHandlerGUID = _previewGUID;
                            if (mCurrentPreviewHandler != null)
                                Marshal.FinalReleaseComObject(mCurrentPreviewHandler);
                            // Creates the COM object registered under the CLSID; a failure here
                            // goes to the catch below.
                            var t = Type.GetTypeFromCLSID(mCurrentPreviewHandlerGUID);
                            mCurrentPreviewHandler = Activator.CreateInstance(t);
                        }
                        // Init interfaces are tried in order: path, then stream, then shell item,
                        // and only the first one the handler implements is used.
                        if (mCurrentPreviewHandler is IInitializeWithFile)
                        {
                            ((IInitializeWithFile)mCurrentPreviewHandler).Initialize(filename, (uint)AccessModes.Read);

                        }
                        else if (mCurrentPreviewHandler is IInitializeWithStream)
                        {
                            // When the file is missing only the message is set; the
                            // IPreviewHandler block below still runs.
                            if (File.Exists(filename))
                            {
                                // FileShare.ReadWrite lets other programs keep the file open for
                                // writing while it is previewed; the stream stays in the field
                                // until UnloadPreviewHandler closes it.
                                mCurrentPreviewHandlerStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                                var _streamWrapper = new StreamWrapper(mCurrentPreviewHandlerStream);
                                ((IInitializeWithStream)mCurrentPreviewHandler).Initialize(_streamWrapper, (uint)AccessModes.Read);
                            }
                            else
                            {
                                ErrorMessage = "File not found.";
                            }
                        }
                        else if (mCurrentPreviewHandler is IInitializeWithItem)
                        {
                            IShellItem _shellItem;

                            // Builds a shell item for the path; because of PreserveSig = false a
                            // bad path throws here.
                            SHCreateItemFromParsingName(filename, IntPtr.Zero, new Guid(GUID_ISHELLITEM), out _shellItem);
                            ((IInitializeWithItem)mCurrentPreviewHandler).Initialize(_shellItem, (uint)AccessModes.Read);
                        }
                        if (mCurrentPreviewHandler is IPreviewHandler)
                        {
                            // SetWindow places the handler's output on this control's Handle
                            // within the client rectangle; DoPreview then renders the file.
                            var r = ClientRectangle;
                            ((IPreviewHandler)mCurrentPreviewHandler).SetWindow(Handle, ref r);
                            ((IPreviewHandler)mCurrentPreviewHandler).DoPreview();
                            // True only when the handler implements IPreviewHandler and both calls
                            // finish without throwing.
                            return true;
                        }
                    }
                    catch (Exception exc)
                    {
                        // The message is set before rethrowing, so the control shows it even
                        // though Preview(string) only logs the exception.
                        ErrorMessage = "Preview could not be generated due to corrupt file";
                        throw exc;
                    }
                }
                else
                    ErrorMessage = "No preview available.";
            }
            catch (Exception exc)
            {
                throw exc;
            }
            // False when no CLSID was found or the handler does not implement IPreviewHandler.
            return false;
        }

        /// <summary>
        /// Opens a stream in the default preview handler.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="previewHandler"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Open(Stream stream, Guid previewHandler)
        {
            try
            {
                // The caller supplies both the stream and the CLSID, so no registry lookup
                // happens.
                UnloadPreviewHandler();
                if (stream == null)
                {
                    ErrorMessage = "No file loaded.";
                    return false;
                }
                ErrorMessage = "";
                if (previewHandler != Guid.Empty)
                {
                    try
                    {
                        if (previewHandler != mCurrentPreviewHandlerGUID)
                        {
                            mCurrentPreviewHandlerGUID = previewHandler;
                            if (mCurrentPreviewHandler != null)
                                Marshal.FinalReleaseComObject(mCurrentPreviewHandler);
                            var t = Type.GetTypeFromCLSID(mCurrentPreviewHandlerGUID);
                            mCurrentPreviewHandler = Activator.CreateInstance(t);
                        }
                        // Only stream initialization is tried here; a handler without
                        // IInitializeWithStream reaches DoPreview uninitialized.
                        if (mCurrentPreviewHandler is IInitializeWithStream)
                        {
                            // The caller's stream is stored, so the next UnloadPreviewHandler,
                            // Open or Dispose closes it.
                            mCurrentPreviewHandlerStream = stream;
                            var _streamWrapper = new StreamWrapper(mCurrentPreviewHandlerStream);
                            ((IInitializeWithStream)mCurrentPreviewHandler).Initialize(_streamWrapper, (uint)AccessModes.Read);
                        }
                        if (mCurrentPreviewHandler is IPreviewHandler)
                        {
                            var r = ClientRectangle;

                            ((IPreviewHandler)mCurrentPreviewHandler).SetWindow(Handle, ref r);
                            ((IPreviewHandler)mCurrentPreviewHandler).DoPreview();
                            return true;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Unlike the file overload, a failure here is logged and not rethrown: the
                        // message shows the exception text and the method returns false.
                        ErrorMessage = "Preview could not be generated.\n" + exc.Message;
                        m_objLogFile.LogError(CLASS_NAME, MethodInfo.GetCurrentMethod().Name, exc);
                    }
                }
                else
                    ErrorMessage = "No preview available.";
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return false;
        }

        /// <summary>
        /// Unloads a preview handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnloadPreviewHandler()
        {
            try
            {
                // The handler object itself stays alive after Unload so Open can reuse it for the
                // same CLSID.
                if (mCurrentPreviewHandler is IPreviewHandler)
                {
                    ((IPreviewHandler)mCurrentPreviewHandler).Unload();
                }
                if (mCurrentPreviewHandlerStream != null)
                {
                    mCurrentPreviewHandlerStream.Close();
                    // Cleared so a later unload or Dispose does not close the same stream again.
                    mCurrentPreviewHandlerStream = null;
                }
            }
            catch (Exception exp)
            {
                // Errors are logged, not thrown, so Open and Dispose carry on after a failed
                // unload.
                m_objLogFile.LogError(CLASS_NAME, MethodInfo.GetCurrentMethod().Name, exp);
            }
        }

        /// <summary>
        /// IPreview entry point: clears the control's Text, ignores Open's result and logs whatever
        /// Open throws, so callers never see an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preview(string path)
        {
            try
            {
                ResetText();
                Open(path);
            }
            catch (Exception exp)
            {
                m_objLogFile.LogError(CLASS_NAME, "Open", exp);
            }
        }

        /// <summary>
        /// This and the PreviewParam overload throw NotSupportedException; only the path-based
        /// Preview does work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AttachmentPreview(Object Param)
        {
            throw (new NotSupportedException());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preview(PreviewHandlers.Interfaces.PreviewParam pParam)
        {
            throw (new NotSupportedException());
        }
    }
}
