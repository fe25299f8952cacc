// STAND-IN for the Windows Media Player ActiveX wrapper (AxWMPLib), which cannot run outside Windows.
// A plain Control (not AxHost, whose handle creation fails here): it keeps the URL it is given and plays nothing.
namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : System.Windows.Forms.Control
    {
        public string URL { get; set; }
    }
}
