/*
 * Declares PassThruMode, an enum with two named values, Extract and Insert, numbered from 1. A
 * zero or default PassThruMode value therefore matches neither name.
 */
using System.Dynamic;

using Dorvevex.ContentParsing.Documents;
using Dorvevex.ContentParsing.Reinsertion;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;

using Aspose.Cells;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Notes;
using Aspose.Words.Tables;

using DocX = Aspose.Words.Document;
using Field = Aspose.Words.Fields.Field;
using HtmlLoadOptions = Aspose.Words.Loading.HtmlLoadOptions;
using LoadOptions = Aspose.Words.Loading.LoadOptions;
using OfflineResourceLoadingArgs = Aspose.Words.Loading.OfflineResourceLoadingArgs;
using ResourceLoadingAction = Aspose.Words.Loading.ResourceLoadingAction;
using ResourceLoadingArgs = Aspose.Words.Loading.ResourceLoadingArgs;
using ResourceType = Aspose.Words.Loading.ResourceType;
using SaveFormat = Aspose.Words.SaveFormat;

namespace Dorvevex.ContentParsing.Documents
{
    /// <summary>
    /// Values start at 1, so an uninitialised field of this type equals neither Extract nor Insert.
    /// </summary>
    enum PassThruMode { Extract = 1, Insert = 2 }
}
