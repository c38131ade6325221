/*
 * Defines the exceptions raised by an alignment job and a holder for the source and target
 * segmentation rules. Job-level failures keep the IAlignmentData they concern, and
 * AlignmentInputException merges separate source and target input errors into one message and one
 * AggregateException. Per-file input problems derive from InputFileException and keep the
 * IFileResource involved. AlignmentException subclasses report results of the whole alignment,
 * such as an empty or unreliable one. SegmentationRules loads rule lists for both languages,
 * either from the built-in SRX rules or from a rules directory, and can add user abbreviations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Dorvevex.Alignment
{
    public class AlignmentJobException : Exception
    {
        public IAlignmentData Alignment { get; private set; }

        /// <summary>
        /// The inner exception's Message becomes this exception's message, so innerEx must not be
        /// null here.
        /// </summary>
        public AlignmentJobException(IAlignmentData files, Exception innerEx)
            : this(files, innerEx.Message, innerEx)
        {
        }

        /// <summary>
        /// Protected so that subclasses can pass their own composed message instead of the inner
        /// one.
        /// </summary>
        protected AlignmentJobException(IAlignmentData files, string message, Exception innerEx)
            : base(message, innerEx)
        {
            Alignment = files;
        }
    }

    public abstract class AlignmentException : Exception
    {
        protected AlignmentException(string msg)
            : base(msg)
        {
        }
    }

    public abstract class InputFileException : AlignmentException
    {
        public IFileResource File { get; }

        protected InputFileException(IFileResource file, string msg) : base(msg)
        {
            File = file;
        }
    }

    public class FileResourceException : InputFileException
    {
        /// <summary>
        /// The message reads file.Name, so a null file fails here.
        /// </summary>
        internal FileResourceException(IFileResource file) : base(file, $"Invalid file resource: {file.Name}")
        {
        }
    }

    public class NoContentException : InputFileException
    {
        public NoContentException(IFileResource file) : base(file, string.Format(Properties.Resources.NoText, file.Name))
        {
        }
    }

    public class UnsupportedFileFormatException : InputFileException
    {
        public UnsupportedFileFormatException(IFileResource file) : base(file, string.Format(Properties.Resources.UnsupportedFormat, file.Name))
        {
        }
    }

    public class AlignmentInputException : AlignmentJobException
    {
        public Exception SrcError { get; }
        public Exception TgtError { get; }

        /// <summary>
        /// The AggregateException holds only the non-null errors, so if both are null it holds none
        /// and the message is just the InputError resource.
        /// </summary>
        public AlignmentInputException(Exception srcErr, Exception tgtErr, IAlignmentData alignment)
            : base(alignment, GetMessage(srcErr, tgtErr), new AggregateException(new[] { srcErr, tgtErr }.Where(e => e != null)))
        {
            SrcError = srcErr;
            TgtError = tgtErr;
        }

        private static string GetMessage(Exception srcErr, Exception tgtErr)
        {
            // Each present error adds its message in parentheses. For example, a source message
            // "A" with no target error gives InputError followed by " (A)".
            var msg = new StringBuilder(Properties.Resources.InputError);

            if (srcErr != null)
            {
                msg.Append(" (" + srcErr.Message + ")");
            }
            if (tgtErr != null)
            {
                msg.Append(" (" + tgtErr.Message + ")");
            }

            return msg.ToString();
        }

        public override string ToString()
        {
            // A null SrcError or TgtError adds an empty string, but both newlines are still
            // appended.
            return base.ToString() + Environment.NewLine + SrcError?.ToString() + Environment.NewLine + TgtError?.ToString();
        }
    }

    internal class SfialException : Exception
    {
        /// <summary>
        /// Puts the inner message in parentheses after a fixed text, so inner must not be null.
        /// </summary>
        internal SfialException(Exception inner) : base($"Alignement core process failed. ({inner.Message})", inner)
        {
        }
    }

    public class BadAlignmentException : AlignmentException
    {
        internal BadAlignmentException() : base(Properties.Resources.UnreliableAlignment)
        {
        }
    }

    public class EmptyAlignmentException : AlignmentException
    {
        internal EmptyAlignmentException() : base(Properties.Resources.EmptyAlignment)
        {
        }
    }

    internal class ExitCodeException : Exception
    {
        /// <summary>
        /// Keeps the raw exit code so callers can check it without parsing the message.
        /// </summary>
        public int Code { get; }

        public ExitCodeException(int exitCode) : base($"robsfial.exe returned exit code {exitCode}")
        {
            Code = exitCode;
        }
    }

    internal class SegmentationRules
    {
        public IReadOnlyList<Text.Segmentation.Rule> Src { get; private set; }
        public IReadOnlyList<Text.Segmentation.Rule> Tgt { get; private set; }

        /// <summary>
        /// Leaves Src and Tgt null.
        /// </summary>
        public SegmentationRules()
        {
        }

        /// <summary>
        /// Without rulesDir the built-in SRX rules are used. With rulesDir the rules come from the
        /// file, looked up by the key built from the language and break options.
        /// </summary>
        public SegmentationRules(Globalization.Language sourceLang, Globalization.Language targetLang, Text.Segmentation.BreakOptions breakOptions, string rulesDir, Text.Segmentation.AbbreviationProvider userABBR)
        {
            if (rulesDir == null)
            {
                // userABBR?[lang] passes null when no abbreviation provider is given, so no user
                // abbreviations are added.
                Src = Text.Segmentation.Srx.GetRules(sourceLang, breakOptions, userABBR?[sourceLang]);
                Tgt = Text.Segmentation.Srx.GetRules(targetLang, breakOptions, userABBR?[targetLang]);
                return;
            }

            // Srx as OLE file
            if (userABBR == null)
            {
                // no custom Abbreviations
                Src = Text.Segmentation.Srx.GetRulesFromFile(rulesDir, Text.Segmentation.Srx.GetTxLangKey(sourceLang, breakOptions));
                Tgt = Text.Segmentation.Srx.GetRulesFromFile(rulesDir, Text.Segmentation.Srx.GetTxLangKey(targetLang, breakOptions));
            }
            else
            {
                // apply custom Abbreviations
                // we apply fromExistingTable = false, so user cannot apply custom ABBR updates to same language as the build srx table if any exists in srx.
                // this limitation is to avoid/handle multiples updates and priority issues if they both work with same rule and conflicts between each
                Src = Text.Segmentation.Srx.GetRulesFromFile(rulesDir, Text.Segmentation.Srx.GetTxLangKey(sourceLang, breakOptions), userABBR[sourceLang], false);
                Tgt = Text.Segmentation.Srx.GetRulesFromFile(rulesDir, Text.Segmentation.Srx.GetTxLangKey(targetLang, breakOptions), userABBR[targetLang], false);
            }
        }
    }
}
