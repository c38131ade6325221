// Stand-in for Aspose.Html (a paid library that is not served), written from the project's calls, on AngleSharp.
// MHTML.cs imports Aspose.Html.Dom.Events and HtmlDocWorker.cs imports Aspose.Html.Saving, and neither
// uses a type from them: these markers only make the two namespaces exist.
namespace Aspose.Html.Dom.Events
{
    internal static class NamespaceMarker { }
}

namespace Aspose.Html.Saving
{
    internal static class NamespaceMarker { }
}
