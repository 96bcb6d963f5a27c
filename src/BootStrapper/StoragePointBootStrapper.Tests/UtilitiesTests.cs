namespace StoragePointBootStrapper.Tests
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using Xunit;

    /// <summary>
    /// Tests of Utilities, through the registry fallback that a server without the SharePoint assembly takes.
    /// </summary>
    public class UtilitiesTests : IDisposable
    {
        /// <summary>
        /// The key under HKLM that holds one key a SharePoint version.
        /// </summary>
        private const string WebServerExtensions = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions";

        /// <summary>
        /// The version keys that the test made.
        /// </summary>
        private readonly List<string> _madeKeys = new List<string>();

        /// <summary>
        /// Deletes the version keys that the test made.
        /// </summary>
        public void Dispose()
        {
            foreach (string key in this._madeKeys)
            {
                // Passing false lets a key that is already gone, such as one the test deleted or a
                // name recorded twice, pass without an exception.
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        /// <summary>
        /// The installed version is read from the Version value, else from BuildVersion; a key not marked installed counts for none.
        /// </summary>
        [Fact]
        public void GetInstalledSharePointVersionReadsTheRegistryKey()
        {
            // This holds only on a machine where no version key is marked installed.
            Assert.Null(Utilities.GetInstalledSharePointVersion());

            // A Version value alone is not enough; the SharePoint value must mark the key
            // installed.
            this.WriteKey("15.0", "NotInstalled", "15.0.4569.1000", null);
            Assert.Null(Utilities.GetInstalledSharePointVersion());

            this.WriteKey("15.0", "Installed", "15.0.4569.1000", null);
            Assert.Equal(new Version(15, 0, 4569, 1000), Utilities.GetInstalledSharePointVersion());

            // CreateSubKey would reopen the key with its Version value, which is read before
            // BuildVersion, so the key is deleted first.
            Registry.LocalMachine.DeleteSubKeyTree(WebServerExtensions + @"\15.0");
            // The capitals check that the installed mark is matched without regard to case.
            this.WriteKey("15.0", "INSTALLED", null, "15.0.4420.1017");
            Assert.Equal(new Version(15, 0, 4420, 1017), Utilities.GetInstalledSharePointVersion());
        }

        /// <summary>
        /// With two versions installed, the newest one is taken.
        /// </summary>
        [Fact]
        public void GetInstalledSharePointVersionPrefersTheNewest()
        {
            this.WriteKey("15.0", "Installed", "15.0.4569.1000", null);
            // Both keys are marked installed, so only the version number can choose.
            this.WriteKey("16.0", "Installed", "16.0.4327.1000", null);

            Assert.Equal(new Version(16, 0, 4327, 1000), Utilities.GetInstalledSharePointVersion());
        }

        /// <summary>
        /// A known version has its product name, and Unknown none.
        /// </summary>
        [Fact]
        public void GetSharePointVersionTextNamesTheVersion()
        {
            Assert.Equal("SharePoint 2013", Utilities.GetSharePointVersionText(SharepointVersion.Sharepoint2013));
            Assert.Equal("Not Available", Utilities.GetSharePointVersionText(SharepointVersion.Unknown));
        }

        /// <summary>
        /// Writes the values that a SharePoint server keeps under its version key.
        /// </summary>
        /// <param name="hive">The version key, such as 15.0.</param>
        /// <param name="sharePoint">The SharePoint value.</param>
        /// <param name="version">The Version value, or null for none.</param>
        /// <param name="buildVersion">The BuildVersion value, or null for none.</param>
        private void WriteKey(string hive, string sharePoint, string version, string buildVersion)
        {
            string name = WebServerExtensions + @"\" + hive;
            // Recorded before the key is made, so Dispose removes it even if a later write throws.
            this._madeKeys.Add(name);

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(name))
            {
                key.SetValue("SharePoint", sharePoint);

                if (version != null)
                {
                    key.SetValue("Version", version);
                }

                if (buildVersion != null)
                {
                    key.SetValue("BuildVersion", buildVersion);
                }
            }
        }
    }
}
