using System;
using Aspose.Html;

namespace Dorvevex.ContentParsing.Documents
{
    internal static partial class MHTML
    {
        /// <summary>
        /// Each table directly in the body is one item table; its sections are handed on in
        /// document order.
        /// </summary>
        private static void ParseNorlaNiaDoc(HTMLElement body, Action<string, string> handleLangs, Action<HTMLElement, HTMLElement> handleSection)
        {
            for (var element = body.FirstElementChild; element != null; element = element.NextElementSibling)
            {
                if (element is HTMLTableElement itemTable)
                    ParseItemTable(itemTable, handleLangs, handleSection);
            }
        }
    }
}
