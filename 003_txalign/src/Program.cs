/*
 * Parses an optional three-letter output type and two language=path pairs from the command line,
 * runs a single alignment job on a worker task and reports the result. Arguments are read in order
 * through one index, so giving the type shifts both pairs one place right. The bitext goes in the
 * source file's directory under a name the engine builds. Any result other than "OK" is printed
 * and the process exits with code -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Dorvevex.Alignment;
using Dorvevex.Globalization;
using Dorvevex.IO.Bitext;


namespace txalign
{
	class Program
	{
        static void Main(string[] args)
        {
            // A first argument of exactly three characters counts as the type, so three arguments
            // are needed; otherwise two. For example, "tmx en=a.txt" fails here.
            if (args.Length == 0 || (args[0].Length != 3 && args.Length < 2)
                || args[0].Length == 3 && args.Length < 3)
            
            {
                Console.WriteLine("Usage: txalign [Type] [SrcLang]=[SrcPath] [TgtLang]=[TgtPath]");
                return;
            }

            int i = 0;
            // Lf is kept when the three-letter type is neither HTM nor TMX (case-insensitive), but
            // that argument is still consumed.
            OutputFormat output = OutputFormat.Lf;
            if (args[i].Length == 3){
                switch (args[i].ToUpperInvariant())
                {
                    case "HTM": output = OutputFormat.Single; break;
                    case "TMX": output = OutputFormat.Tmx14; break;
                }

                i++;
            }

            if (args[i].IndexOf('=') == -1)
            {
                Console.WriteLine("Usage: txalign [Type] [SrcLang]=[SrcPath] [TgtLang]=[TgtPath]");
                return;
            }
            // The text before the first '=' is the language key; the text after it is the file
            // path.
            String[] srcArg = args[i].Split('=');
            Language slang;
            try
            {
                // An unknown key throws LanguageKeyNotFoundException; its message is printed and
                // Main returns.
                slang = Languages.Ref[srcArg[0]];
            }
            catch (Dorvevex.Globalization.LanguageKeyNotFoundException ex)
            {
                Console.WriteLine(ex.Message);
                return;
            }
            String sfile = srcArg[1];

            i++;
            if (args[i].IndexOf('=') == -1)
            {
                Console.WriteLine("Usage: txalign [Type] [SrcLang]=[SrcPath] [TgtLang]=[TgtPath]");
                return;
            }
            String[] tgtArg = args[i].Split('=');
            Language tlang;
            try
            {
                tlang = Languages.Ref[tgtArg[0]];
            }
            catch (Dorvevex.Globalization.LanguageKeyNotFoundException ex)
            {
                Console.WriteLine(ex.Message);
                return;
            }
            String tfile = tgtArg[1];
            string bitext = AlignmentEngine.GetBitextName(Path.GetFileName(sfile), slang, tlang, output);
            String bitextPath = Path.Combine(Path.GetDirectoryName(sfile), bitext);
            var filePairs = new List<AlignmentTask>
            {
                new AlignmentTask(slang, sfile, tlang, tfile, bitextPath)
            };
            
            Options opt = new Options(output, Dorvevex.Text.Segmentation.BreakOptions.P);
            var task = Task.Run(() =>
            {
                AlignmentEngine alignEngine = new AlignmentEngine();
                return alignEngine.Align(filePairs, opt);
            }
            );
            // Main blocks here until Align finishes.
            String result = task.Result;
            if (result == "OK")
            {
                Console.WriteLine("Alignment successful. " + filePairs[0].Bitext);
            }
            else
            {
                Console.WriteLine("Alignment failed.");
                Console.WriteLine(result);
                Environment.Exit(-1);
            }
        }
    }
}
