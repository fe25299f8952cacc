// Stand-in for DevComponents.DotNetBar.SuperGrid.Style (commercial, not served): the style members the grid's users set.
using System.Drawing;

namespace DevComponents.DotNetBar.SuperGrid.Style
{
    public enum Alignment { NotSet, MiddleLeft, MiddleCenter, MiddleRight }

    public enum Tbool { NotSet, True, False }

    public class Background
    {
        public Color Color1 { get; set; }
    }

    public class CellVisualStyle
    {
        public Image Image { get; set; }
        public Alignment ImageAlignment { get; set; }
        public Alignment Alignment { get; set; }
        public Background Background { get; set; } = new Background();
    }

    public class VisualStyles
    {
        public CellVisualStyle Default { get; } = new CellVisualStyle();
    }

    public class DefaultVisualStyles
    {
        public VisualStyles FilterColumnHeaderStyles { get; } = new VisualStyles();
    }
}
