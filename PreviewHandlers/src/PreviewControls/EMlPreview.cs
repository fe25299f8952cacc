/*
 * Adds two private string fields to the partial preview control, holding one file extension in
 * lower and upper case.
 */
using AxAcroPDFLib;
using AxWMPLib;
using SelriVel.UI.MailPreview;
using PreviewHandlers.Interfaces;
using System.Windows.Forms;

namespace PreviewHandlers.PreviewControls
{
    public partial class EMlPreview
    {
        #region FIELDS
        private string str1 = ".msg";
        private string str2 = ".MSG";
        #endregion //FIELDS
    }
}
