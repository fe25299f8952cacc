using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysLabel
{
    /// <summary>
    /// The program's label: when Movable, dragging it moves the form it sits on, like its title panel.
    /// </summary>
    public class SysLabel : Label
    {
        private Point m_DragStart;

        public bool Movable { get; set; }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            m_DragStart = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Movable)
                SysPanel.SysPanel.DragForm(this, e, m_DragStart);
        }
    }
}
