using System;

namespace Dorvevex.Alignment
{
    /// <summary>
    /// One input document of an alignment, found by path or given as bytes (Url is not supported).
    /// </summary>
    public interface IFileResource
    {
        string Name { get; }
        string Path { get; }
        string Url { get; }
        byte[] Data { get; }
        DateTime LastWriteTime { get; }
    }
}
