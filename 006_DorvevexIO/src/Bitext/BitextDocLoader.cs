/*
 * Creates a bitext document whose type follows the lower-cased file extension: .xml, .tmx, or
 * anything starting with .htm (so .html too). It loads the document from the path and returns it;
 * any other extension throws.
 */
using System;
using System.IO;

namespace Dorvevex.IO.Bitext {
    public static class BitextDocLoader {
        public static BitextDoc LoadNew(string filePath) {
            BitextDoc doc;

			string extension = System.IO.Path.GetExtension(filePath).ToLower();

			if (extension == ".xml")
			{
				doc = new XmlBitextDoc();
			}
			else if (extension == ".tmx")
			{
				doc = new TmxBitextDoc();
			}
			else if (extension.StartsWith(".htm"))
			{
				doc = new LegacyBitextDoc();
			}
			else
			{
				throw new Exception("The filename '" + filePath + "' does not have a valid bitext file extension.");
			}
			doc.Load(filePath);           
			
            return doc;
        }
    }
}
