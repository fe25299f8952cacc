// Stand-in for DevComponents.DotNetBar.Controls.DataGridViewLabelXColumn (commercial, not served): a text column.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class DataGridViewLabelXColumn : DataGridViewTextBoxColumn
    {
        public Color SingleLineColor { get; set; }
        public string Text { get; set; }
        public StringAlignment TextLineAlignment { get; set; }
    }
}
