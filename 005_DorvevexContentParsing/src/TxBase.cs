using System;
using System.Diagnostics;

namespace Dorvevex.ContentParsing
{
    internal static class TxBase
    {
        /// <summary>
        /// The name under which Aspose looks up the licence file.
        /// </summary>
        private const string AsposeLicenseName = "Aspose.Total.lic";

        /// <summary>
        /// Hands the licence name to one Aspose product. A refused licence is only traced: the
        /// product then runs unlicensed, as Aspose does without a licence.
        /// </summary>
        internal static void GrantAsposeLicense(Action<string> setLicense)
        {
            try
            {
                setLicense(AsposeLicenseName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Aspose licence not granted: " + ex.Message);
            }
        }
    }
}
