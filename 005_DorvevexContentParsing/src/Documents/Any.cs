/*
 * Turns any file into a user document by way of plain text. The caller's extractTextMethod writes
 * the file's text to a temporary .txt named after the source file. Text.CreateUserDoc builds the
 * document from that text, and the temporary file is deleted before the document is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Words;
using Aspose.Words.Lists;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing.Documents
{
    static class Any
    {
        public static Document CreateUserDoc(string srcFilePath, Language lang, Func<string, Language, string[]> segmentMethod, IList<Sentence> sentences, IList<Block> blocks, Action<string, string> extractTextMethod)
        {
            string txtSrcPath = Path.Combine(IO.Path.GetTempPath(), Path.GetFileNameWithoutExtension(srcFilePath) + ".txt");
            extractTextMethod(srcFilePath, txtSrcPath);
            var userDoc = Text.CreateUserDoc(txtSrcPath, lang, segmentMethod, sentences, blocks);
            File.Delete(txtSrcPath);
            return userDoc;
        }
    }
}
