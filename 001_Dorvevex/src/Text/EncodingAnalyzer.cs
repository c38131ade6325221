using System.IO;
using System.Text;

namespace Dorvevex.Text
{
	/// <summary>
	/// Opens a text file in whatever encoding it was written: the byte order mark decides, else
	/// UTF-8 when the bytes are valid UTF-8, else Windows-1252 (ANSI).
	/// </summary>
	public static class EncodingAnalyzer
	{
		static EncodingAnalyzer()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		public static StreamReader OpenTextFile(string path)
		{
			var data = File.ReadAllBytes(path);
			// With a BOM the reader takes the BOM's encoding over the one given here.
			return new StreamReader(new MemoryStream(data), GetEncoding(data), true);
		}

		public static string ReadTextFile(string path)
		{
			using (var reader = OpenTextFile(path))
				return reader.ReadToEnd();
		}

		private static Encoding GetEncoding(byte[] data)
		{
			try
			{
				new UTF8Encoding(false, true).GetCharCount(data);
				return new UTF8Encoding(false);
			}
			catch (DecoderFallbackException)
			{
				return Encoding.GetEncoding(1252);
			}
		}
	}
}
