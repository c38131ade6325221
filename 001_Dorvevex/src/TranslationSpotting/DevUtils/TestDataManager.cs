using System;
using System.IO;

namespace Dorvevex.TranslationSpotting.DevUtils
{
    /// <summary>
    /// Class used to for managing the files of TestData.
    /// </summary>
    public class TestDataManager
    {
        /// <summary>
        /// Gets the full path of a file of the TestData directory.
        /// </summary>
        public static string GetDataFilePath(string pathRelativeToTestDataDirectory)
        {
            // Resolves two directories above the base directory; GetFullPath collapses the "..".
            // So TestData must sit two levels above the build output.
            return Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../TestData/"
                + pathRelativeToTestDataDirectory);
        }
    }
}
