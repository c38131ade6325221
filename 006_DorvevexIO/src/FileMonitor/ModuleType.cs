namespace Dorvevex.Integration {
    /// <summary>
    /// The kind of LogiTerm module a watched folder feeds.
    /// </summary>
    public enum ModuleType {
        Terminology,
        Bitext,
        FullText
    }
}
