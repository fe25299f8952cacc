// STAND-IN for the DSOFramer ActiveX document host (AxDSOFramer, with its DSOFramer enum), which cannot run
// outside Windows. A plain Control (not AxHost, whose handle creation fails here): it keeps its settings and
// opens no document.
using System.ComponentModel;
using System.Windows.Forms;

namespace DSOFramer
{
    public enum dsoActivationPolicy
    {
        dsoDefaultBehavior = 0,
        dsoKeepUIActiveOnAppDeactive = 1
    }
}

namespace AxDSOFramer
{
    public class AxFramerControl : Control, ISupportInitialize
    {
        public bool Menubar { get; set; }
        public bool MenuAccelerators { get; set; }
        public bool Toolbars { get; set; }
        public bool Titlebar { get; set; }
        public DSOFramer.dsoActivationPolicy ActivationPolicy { get; set; }
        public AxHost.State OcxState { get; set; }

        public void Open(object document)
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
