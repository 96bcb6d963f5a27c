namespace StoragePointBootStrapper
{
    /// <summary>
    /// Constants class
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Constant variable<see cref="string"/>Product name error message.
        /// </summary>
        public const string PRODUCT_NAME = "Brabefen StoragePoint";

        /// <summary>
        /// Constant variable<see cref="string"/>Elevated permissions error message.
        /// </summary>
        public const string ELEVATED_PERMISSIONS_NEEDED = "This requires elevated permissions to run.";

        /// <summary>
        /// Constant variable<see cref="string"/>32-bit operating system detected error message.
        /// </summary>
        public const string X86_OPERATING_SYSTEM_PRESENT = "You cannot install Brabefen StoragePoint on 32 bit Operating System.\nPlease, review Minimum Server Software Requirements for StoragePoint and try again.";

        /// <summary>
        /// Constant variable<see cref="string"/>SharePoint not installed error message.
        /// </summary>
        public const string SHAREPOINT_NOT_INSTALLED = "SharePoint is not installed on this server.\nPlease install SharePoint and try again.";

        /// <summary>
        /// Constant variable<see cref="string"/>Incompatible SharePoint version error message.
        /// </summary>
        public const string INCOMPATIBLE_SHAREPOINT_VERSION = "Incompatible SharePoint installed on this computer.\nInstalled SharePoint version is \"{0}\" and expected is \"{1}\".";
    }
}
