using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysPanel
{
    /// <summary>
    /// The program's panel: an optional border colour, double buffering, and, when Movable, dragging it moves
    /// the form it sits on (the title panels of the borderless dialogs).
    /// </summary>
    public class SysPanel : Panel
    {
        public enum BorderColors { Default, None, Tyrion }

        private BorderColors m_BorderColor = BorderColors.Default;
        private Point m_DragStart;

        public bool IsCurledEdge { get; set; }
        public bool Movable { get; set; }

        public bool DoubleBuffer
        {
            get { return DoubleBuffered; }
            set { DoubleBuffered = value; }
        }

        public BorderColors PanelBorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_BorderColor == BorderColors.None)
                return;
            Color l_Color = m_BorderColor == BorderColors.Tyrion ? Color.FromArgb(101, 147, 207) : Color.FromArgb(190, 218, 255);
            using (Pen l_Pen = new Pen(l_Color))
                e.Graphics.DrawRectangle(l_Pen, 0, 0, Width - 1, Height - 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            m_DragStart = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (Movable)
                DragForm(this, e, m_DragStart);
        }

        /// <summary>Moves the form of a control that a left-button drag started at p_DragStart moves.</summary>
        internal static void DragForm(Control p_Control, MouseEventArgs e, Point p_DragStart)
        {
            Form l_Form = p_Control.FindForm();
            if (e.Button == MouseButtons.Left && l_Form != null)
                l_Form.Location = new Point(l_Form.Left + e.X - p_DragStart.X, l_Form.Top + e.Y - p_DragStart.Y);
        }
    }
}
