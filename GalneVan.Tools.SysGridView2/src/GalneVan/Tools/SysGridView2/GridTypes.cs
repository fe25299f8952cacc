namespace GalneVan.Tools.SysGridView2
{
    /// <summary>The kinds of grid column addColumnsToGridView makes.</summary>
    public enum ColumnType { String, CheckBox, DateTime, Image, Double, Int }

    /// <summary>The options of the column header's right-click menu.</summary>
    public enum enum_contextmenuOption { columnVisibility }

    /// <summary>What the column header's right-click offers when the columns are customized.</summary>
    public enum customizedMode { None, ColumnVisibility }

    /// <summary>One column of the column-visibility list: its grid name, the name shown, and whether it shows.</summary>
    public class columndetails
    {
        public string _string_columnName;
        public string _string_coulmnDisplayName;
        public bool _bool_visible;

        public columndetails(string pString_columnName, string pString_displayName, bool pBool_visible)
        {
            _string_columnName = pString_columnName;
            _string_coulmnDisplayName = pString_displayName;
            _bool_visible = pBool_visible;
        }
    }
}
