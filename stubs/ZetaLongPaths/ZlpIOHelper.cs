// Stand-in for the ZetaLongPaths library (Dorvevex.IO.ZetaLongPaths), a Windows-only long-path
// file API that is not served. Only the members the bitext writers call, on System.IO, which
// handles long paths itself.
using Microsoft.Win32.SafeHandles;

namespace Dorvevex.IO.ZetaLongPaths.Native
{
	public enum CreationDisposition { CreateAlways = 2 }

	public enum FileAccess : uint { GenericWrite = 0x40000000 }

	public enum FileShare : uint { Read = 1 }
}

namespace Dorvevex.IO.ZetaLongPaths
{
	using Native;

	public static class ZlpIOHelper
	{
		/// <summary>
		/// Creates or truncates the file and opens it for writing, shared for reading.
		/// </summary>
		public static SafeFileHandle CreateFileHandle(string filePath, CreationDisposition creationDisposition, FileAccess fileAccess, FileShare fileShare)
		{
			return System.IO.File.OpenHandle(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read);
		}
	}
}
