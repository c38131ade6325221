/*
 * Immutable value holding one numbered section of tagged text: its position, a key, the tagged
 * form and a working form, all fixed when it is constructed.
 */
using System;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using Dorvevex.Globalization;
using Dorvevex.IO;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;
using Dorvevex.Text;
using Dorvevex.Text.Segmentation;

namespace Dorvevex.ContentParsing.Documents
{
    public struct TaggedTextDocSection
    {
        #region Field Defs
        public readonly int Index;
        public readonly string Key;
        public readonly string TaggedText;
        public readonly string WorkingText;
        #endregion
        #region Ctors
        public TaggedTextDocSection(int index, string key, string taggedText, string workingText)
        {
            Index = index;
            Key = key;
            TaggedText = taggedText;
            WorkingText = workingText;
        }
        #endregion

        /// <summary>
        /// Index is zero-padded to at least five digits: 42 gives "00042", 123456 keeps all six
        /// digits, and -7 gives "-00007".
        /// </summary>
        public string DisplayIndex
        {
            get
            {
                return string.Format("{0:00000}", Index);
            }
        }
    }
}
