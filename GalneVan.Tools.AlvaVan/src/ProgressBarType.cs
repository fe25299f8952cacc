namespace GalneVan.Tools.AlvaVan
{
    // Shows what kind of progress bar will be displayed.
    public enum ProgressBarType
    {
        /// <summary>
        /// With no explicit values, SINGLE_FILE is zero, the default for an unset field.
        /// </summary>
        PROGRESS_BAR_SINGLE_FILE,
        PROGRESS_BAR_MULTIPLE_FILE
    }
}
