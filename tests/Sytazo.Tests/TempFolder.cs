using System;
using System.IO;

namespace Sytazo.Tests
{
    internal static class TempFolder
    {
        /// <summary>
        /// A new empty folder under the system's temp folder.
        /// </summary>
        public static string New()
        {
            var folder = Path.Combine(Path.GetTempPath(), "sytazo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
