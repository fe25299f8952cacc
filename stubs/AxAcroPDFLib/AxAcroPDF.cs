// STAND-IN for the Acrobat Reader ActiveX wrapper (AxAcroPDFLib), which cannot run outside Windows.
// A plain Control (not AxHost, whose handle creation fails here): it keeps the document path and renders nothing.
namespace AxAcroPDFLib
{
    public class AxAcroPDF : System.Windows.Forms.Control
    {
        public string src { get; set; }
    }
}
