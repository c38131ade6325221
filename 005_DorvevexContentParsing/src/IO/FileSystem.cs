namespace Dorvevex.IO
{
    // Inside namespace Dorvevex.IO these classes hide System.IO's, so they also hand on the
    // System.IO members that code in that namespace calls.

    public static class Path
    {
        public static string GetTempPath() => System.IO.Path.GetTempPath();
        public static string Combine(params string[] paths) => System.IO.Path.Combine(paths);
        public static string GetRandomFileName() => System.IO.Path.GetRandomFileName();
        public static string GetExtension(string path) => System.IO.Path.GetExtension(path);
        public static string GetFileName(string path) => System.IO.Path.GetFileName(path);
    }

    public static class File
    {
        /// <summary>
        /// Appends the bytes of sourcePath to destinationPath, which is created if missing.
        /// </summary>
        public static void AppendFile(string destinationPath, string sourcePath)
        {
            using (var destination = new System.IO.FileStream(destinationPath, System.IO.FileMode.Append))
            using (var source = System.IO.File.OpenRead(sourcePath))
                source.CopyTo(destination);
        }

        public static void WriteAllText(string path, string contents) => System.IO.File.WriteAllText(path, contents);
    }

    public static class Directory
    {
        /// <summary>
        /// Creates a new, empty folder of its own under the temp folder and returns its path.
        /// </summary>
        public static string CreateWorkingFolder()
        {
            return System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        public static bool Exists(string path) => System.IO.Directory.Exists(path);
    }
}
