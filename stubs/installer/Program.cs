// Stand-in for installer.exe, the StoragePoint product's own installer, which can't be had.
// The bootstrapper's Install StoragePoint button starts it from the working folder; it only says that it was started.
namespace StoragePointInstaller
{
    using System;

    /// <summary>
    /// The installer stand-in.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Prints that the stand-in was started, and in which folder.
        /// </summary>
        /// <returns>Always 0.</returns>
        public static int Main()
        {
            Console.WriteLine("StoragePoint installer stand-in started in {0}", Environment.CurrentDirectory);
            return 0;
        }
    }
}
