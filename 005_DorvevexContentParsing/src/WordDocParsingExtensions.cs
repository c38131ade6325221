/*
 * Prepares a Word document, then parses it into sentences through WordDocParser.LoadUserDoc.
 */
using Aspose.Words;
using System;
using System.Collections.Generic;
using Dorvevex.Globalization;
using Dorvevex.LogiTrans2.Sentences;

namespace Dorvevex.ContentParsing
{
    public static class WordDocParsingExtensions
    {
        public static void ConvertToUserDoc(this Document doc, Language lang, Func<string, Language, string[]> segmentMethod
            , IList<Sentence> sentences, bool doComments = false, bool doFieldData = false, bool keepDocProtection = false)
        {
            // Protection is kept only for form-fields-only documents when the caller asks for it.
            // Every other document is unprotected and is parsed as not a form.
            bool isProtectedForm = doc.ProtectionType == ProtectionType.AllowOnlyFormFields && keepDocProtection;

            if (!isProtectedForm) doc.Unprotect();
            doc.Simplify(!doComments);//for comments need to deal with moving comments here and there
            WordDocParser.LoadUserDoc(doc, lang, segmentMethod, sentences, doComments, doFieldData, isProtectedForm);
        }
    }
}
