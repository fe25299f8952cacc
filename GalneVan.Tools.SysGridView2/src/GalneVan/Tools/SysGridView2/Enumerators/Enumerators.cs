namespace GalneVan.Tools.SysGridView2.Enumerators
{
    /// <summary>
    /// How the grid gets its rows: DATABASE pages them in through the retriever events, IN_MEMORY binds a
    /// table without virtual rows; the other values are the views' names for the virtual in-memory mode
    /// (SetVirtualDataSource).
    /// </summary>
    public enum Mode { DATABASE, IN_MEMORY, Normal, AdvancedThanMilliSec, Fast, QUICKVIEW, Notes, Plain, Calendar, Asynchronous, Synchronous }

    public enum Operator { EQUALTO, NOTEQUALTO, GREATERTHAN, GREATERTHANEQUALTO, LESSTHAN, LESSTHANEQUALTO, LIKE, IN }

    /// <summary>Its name goes into the SQL text between two conditions.</summary>
    public enum Conjunction { AND, OR }

    public enum SortOrder { asc, desc }

    public enum FilterType { NONE, DATETIME, DOUBLE }

    public enum StoreType { SQLITE }
}
