namespace GalneVan.Tools.AlvaVan
{
    public enum FileIteration
    {
        UI,Reader
    }

    public enum ControlToLoadInOutlookComponent
    {
        OutlookUI,FolderExplorer
    }

    public enum ExportItemCondition
    {
        EXP_PER_FILE, EXP_PER_FOLDER
    }

    public enum SelectedPanelForTreeView
    {
        /// <summary>
        /// Values follow declaration order, so inserting a member renumbers every member after it.
        /// </summary>
        FolderList, Mail, Calander, Contact, Task, Note, Journal, Search
    }

    public enum SeachOptions
    {
        /// <summary>
        /// None comes first, so an unassigned SeachOptions field means no search.
        /// </summary>
        None, FastSearch, AdvanceSearch
    }

    // To know the reader type
    public enum ReaderType
    {
        /// <summary>
        /// Others is zero, the default for an unset ReaderType.
        /// </summary>
        Others,
        WindowsLiveMail,
        FileSystem
    }

    // To know how the help is going to be displayed on the Help menu
    public enum HelpType
    {
        HELP_WITH_CHM,
        HELP_WITH_LINK,
    }

    // To follow if the license is new or old
    public enum LicType
    {
        OLD,
        NEW
    }

    /// <summary>
    /// To tell if the ad should be loaded all throughout the application running, or just once when the 
    /// application starts.
    /// </summary>
    public enum AdType
    {
        Once,
        Always
    }
}
