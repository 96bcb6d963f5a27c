namespace StoragePointBootStrapper
{
    /// <summary>
    /// SharePoint versions known to the bootstrapper.
    /// </summary>
    public enum SharepointVersion
    {
        /// <summary>
        /// SharePoint is not installed or its version is not known.
        /// </summary>
        Unknown,

        /// <summary>
        /// SharePoint 2007 (12.0).
        /// </summary>
        Sharepoint2007,

        /// <summary>
        /// SharePoint 2010 (14.0).
        /// </summary>
        Sharepoint2010,

        /// <summary>
        /// SharePoint 2013 (15.0).
        /// </summary>
        Sharepoint2013,

        /// <summary>
        /// SharePoint 2016 (16.0).
        /// </summary>
        Sharepoint2016
    }
}
