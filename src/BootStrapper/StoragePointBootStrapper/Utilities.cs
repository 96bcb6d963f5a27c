/*
 * Reports the process's pointer size, detects the installed SharePoint version and turns version
 * enum values into display text. Detection first tries to load Microsoft.SharePoint for major
 * versions 16, 15, 14 and 12 in turn, then reads SPFarm.Local.BuildVersion by reflection. If any
 * of those steps throws or yields null, it falls back to the registry. The registry path probes
 * the Web Server Extensions keys in the same newest-first order. It accepts a key only when its
 * "SharePoint" value is "installed", then parses its Version or BuildVersion value. Failures are
 * written to Trace and end in a null result instead of an exception.
 */
namespace StoragePointBootStrapper
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Diagnostics;
    using Microsoft.Win32;

    /// <summary>
    /// Utilities class.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Gets a value indicating whether gets a boolean value if the OS system is 32bit or 64bit.
        /// </summary>
        public static bool Is64BitVersion
        {
            // This measures the running process, not the machine: a 32-bit process reports false
            // even on a 64-bit operating system.
            get
            {
                // IntPtr is 8 bytes in a 64-bit process and 4 bytes in a 32-bit one.
                if (Marshal.SizeOf(typeof(IntPtr)) == 8)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets installed SharePoint version.
        /// </summary>
        /// <returns>Returns installed SharePoint version.</returns>
        public static Version GetInstalledSharePointVersion()
        {
            // This stays null unless the reflection chain below completes; a null here is what
            // triggers the registry fallback.
            Version installedSharePointVersion = null;

            // try to get SharePoint version using Microsoft.SharePoint.dll assembly
            string sharePoint16AssemblySigned = @"Microsoft.SharePoint, Version=16.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c";
            // The four names differ only in version, and Assembly.Load binds the exact version
            // named.
            string sharePoint15AssemblySigned = @"Microsoft.SharePoint, Version=15.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c";
            string sharePoint14AssemblySigned = @"Microsoft.SharePoint, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c";
            string sharePoint12AssemblySigned = @"Microsoft.SharePoint, Version=12.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c";
            Type spFarmType = null;

            // Every failure inside this block, including the two exceptions thrown below, is
            // routed to the registry fallback in the catch.
            try
            {
                // The newest version is tried first, so when several versions can be loaded the
                // highest one wins.
                Assembly assembly = TryLoadAssembly(sharePoint16AssemblySigned);
                if (assembly == null)
                {
                    assembly = TryLoadAssembly(sharePoint15AssemblySigned);
                    if (assembly == null)
                    {
                        assembly = TryLoadAssembly(sharePoint14AssemblySigned);
                        if (assembly == null)
                        {
                            assembly = TryLoadAssembly(sharePoint12AssemblySigned);
                            if (assembly == null)
                            {
                                // This is reached only when none of the four versions load; the
                                // catch below turns it into the registry fallback.
                                throw new Exception("Unable to get Microsoft.SharePoint.dll assembly.");
                            }
                        }
                    }
                }

                Trace.WriteLine("Assemby \"" + assembly.ToString() + "\" has been loaded successfully");

                // GetType with only a name returns null for a missing type instead of throwing,
                // hence the explicit check.
                spFarmType = assembly.GetType("Microsoft.SharePoint.Administration.SPFarm");
                if (spFarmType == null)
                {
                    throw new Exception("Unable to get Microsoft.SharePoint.Administration.SPFarm type.");
                }

                // Local is looked up as a public static property, so its value is read below with
                // a null target.
                PropertyInfo prop = spFarmType.GetProperty("Local", BindingFlags.Static | BindingFlags.Public);

                if (prop != null)
                {
                    // A null farm object leaves the version null, which leads to the registry
                    // fallback below.
                    var spFarm = prop.GetValue(null, null);
                    if (spFarm != null)
                    {
                        var spFarmObjType = spFarm.GetType();
                        // BuildVersion is looked up on the farm object's runtime type and read as
                        // a Version.
                        prop = spFarmObjType.GetProperty("BuildVersion");
                        if (prop != null)
                        {
                            // set in case all steps are successful
                            installedSharePointVersion = (Version)prop.GetValue(spFarm, null);
                        }
                    }
                }

                // This point is also reached with a null version when the Local property, the farm
                // object or the BuildVersion property was missing. That case gets the same
                // fallback as an exception.
                if (installedSharePointVersion != null)
                {
                    Trace.WriteLine("StoragePoint version has been detected sucessfully (assembly loading approach) - " + installedSharePointVersion.ToString());
                }
                else
                {
                    // This is the same fallback that the catch uses after an exception.
                    installedSharePointVersion = GetInstalledSharePointVersionRegistryApproach();

                    if (installedSharePointVersion == null)
                    {
                        Trace.WriteLine("StoragePoint --> Unable to get StoragePoint version number");
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the registry lookup then decides the
                // result.
                Trace.WriteLine(string.Format("StoragePoint --> {0}, continue with registry fallback solution...", ex.Message));

                installedSharePointVersion = GetInstalledSharePointVersionRegistryApproach();

                if (installedSharePointVersion == null)
                {
                    Trace.WriteLine("StoragePoint --> Unable to get StoragePoint version number");
                    return null;
                }
            }

            // The version comes from either the assembly approach or the registry approach,
            // whichever succeeded first.
            return installedSharePointVersion;
        }

        /// <summary>
        /// Gets installed SharePoint version the registry approach.
        /// </summary>
        /// <returns>Returns installed SharePoint version.</returns>
        private static Version GetInstalledSharePointVersionRegistryApproach()
        {
            // This message is logged on every call, including when the assembly loaded but the
            // farm query gave no version.
            Trace.WriteLine("StoragePoint --> Unable to get SharePoint assembly, using fallback solution...");

            // try to get SharePoint version from registry
            Version installedSharePointVersion = null;

            // The keys are probed newest first, matching the assembly probe order.
            string sharePoint16 = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\16.0"; // SharePoint 2016
            string sharePoint15 = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\15.0"; // SharePoint 2013
            string sharePoint14 = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\14.0"; // SharePoint 2010
            string sharePoint12 = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\12.0"; // SharePoint 2007

            try
            {
                // Each probe returns null unless the key exists and is marked installed, so the
                // chain below falls through to the next older version.
                RegistryKey hive = GetInstalledSharePointHiveRegistryKey(sharePoint16);

                if (hive == null)
                {
                    hive = GetInstalledSharePointHiveRegistryKey(sharePoint15);
                }

                if (hive == null)
                {
                    hive = GetInstalledSharePointHiveRegistryKey(sharePoint14);
                }

                if (hive == null)
                {
                    hive = GetInstalledSharePointHiveRegistryKey(sharePoint12);
                }

                if (hive == null)
                {
                    Trace.WriteLine("StoragePoint --> Unable to get SharePoint version number (missing registry key)");
                    return null;
                }

                // The value must be a string to match. A Version string needs two to four numeric
                // parts, for example "15.0.4420.1017" gives Major 15. A malformed string throws,
                // which the catch turns into null.
                if (hive.GetValue("Version") is string sharePointVersion)
                {
                    // SharePoint version detected in this case
                    installedSharePointVersion = new Version(sharePointVersion);
                }
                else if (hive.GetValue("BuildVersion") is string sharePointBuildVersion)
                {
                    // SharePoint version detected in this case
                    installedSharePointVersion = new Version(sharePointBuildVersion);
                }
                else
                {
                    // The key is marked installed but holds neither usable value, so no version
                    // can be reported.
                    Trace.WriteLine("StoragePoint --> Unable to get SharePoint version number (missing Version or BuildVersion registry value)");
                    return null;
                }

                if (installedSharePointVersion != null)
                {
                    Trace.WriteLine("StoragePoint version has been detected sucessfully (registry approach) - " + installedSharePointVersion.ToString());
                }

                return installedSharePointVersion;
            }
            catch (Exception ex)
            {
                // Exceptions from opening the keys or parsing the version end here as a null
                // result.
                Trace.WriteLine(string.Format("StoragePoint --> Exception occurred when getting SharePoint version number (registry approach). Detail: Error={0}", ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Gets installed SharePoint hive registry key.
        /// </summary>
        /// <param name="sharePointHiveKey">SharePoint hive key.</param>
        /// <returns>Returns installed SharePoint hive registry key.</returns>
        private static RegistryKey GetInstalledSharePointHiveRegistryKey(string sharePointHiveKey)
        {
            RegistryKey hiveKey = null;
            string spDetected = null;

            try
            {
                // OpenSubKey opens the key read-only under HKEY_LOCAL_MACHINE and returns null
                // when the key does not exist.
                hiveKey = Registry.LocalMachine.OpenSubKey(sharePointHiveKey);

                if (hiveKey != null)
                {
                    // A missing value, or a value that is not a string, gives null and leads to
                    // the null result below.
                    spDetected = hiveKey.GetValue("SharePoint") as string;

                    if (spDetected != null)
                    {
                        // The comparison is case-insensitive, so "Installed" and "INSTALLED" both
                        // match, and any other text is rejected.
                        if (spDetected.ToLowerInvariant() == "installed")
                        {
                            return hiveKey;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Null is also returned when opening the key throws, for example when access is
            // denied, because the catch above is empty.
            return null;
        }

        /// <summary>
        /// Tries to load assembly.
        /// </summary>
        /// <param name="assemblyName">SharePoint assembly name.</param>
        /// <returns>Returns assembly.</returns>
        public static Assembly TryLoadAssembly(string assemblyName)
        {
            try
            {
                // Assembly.Load throws when the named assembly cannot be found or loaded; the
                // catch turns that into null so callers can try the next version.
                return Assembly.Load(assemblyName);
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Gets SharePoint version text.
        /// </summary>
        /// <param name="sharePointVersion">The SharePoint version param.</param>
        /// <returns>The enum value of SharePoint version.</returns>
        public static string GetSharePointVersionText(SharepointVersion sharePointVersion)
        {
            // Unknown and any value outside the listed members both map to "Not Available".
            switch (sharePointVersion)
            {
                case SharepointVersion.Unknown:
                    return "Not Available";
                case SharepointVersion.Sharepoint2007:
                    return "SharePoint 2007";
                case SharepointVersion.Sharepoint2010:
                    return "SharePoint 2010";
                case SharepointVersion.Sharepoint2013:
                    return "SharePoint 2013";
                case SharepointVersion.Sharepoint2016:
                    return "SharePoint 2016";
                default:
                    return "Not Available";
            }
        }
    }
}
