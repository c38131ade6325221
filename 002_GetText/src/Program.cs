/*
 * Extracts text from one input file and writes each piece as a line to a file or the console. Main
 * reads the /in= and /out= switches into locals that its local functions share, then sends .pdf
 * files to Pdf.ParseText and all other files to Parser.ParseText.
 */
using System;
using System.IO;
using System.Text;
using Dorvevex.ContentParsing;
using Dorvevex.ContentParsing.Documents;

namespace GetText
{
    class Program
    {
        static void Main(string[] args)
        {
            string inPath = null;
            string outPath = null;

            bool HandleArgs()
            {
                foreach (var arg in args)
                {
                    // A length over 4 makes indexes 1 to 4 safe for the checks below, so a bare
                    // "/in=" with no path is skipped. A repeated switch overwrites the earlier
                    // value.
                    if (arg.Length <= 4)
                        continue;

                    if (arg[0] == '/' || arg[0] == '-')
                    {
                        switch (arg[1])
                        {
                            case 'i':
                                if (arg[2] == 'n' && arg[3] == '=')
                                    inPath = arg.Substring(4);
                                break;

                            case 'o':
                                if (arg[2] == 'u' && arg[3] == 't' && arg[4] == '=')
                                    outPath = arg.Substring(5);
                                break;
                        }
                    }
                }

                // Only the input path is required; without /out= the text goes to the console.
                if (inPath == null)
                {
                    return false;
                }

                return true;
            }

            TextWriter GetOutputWriter()
            {
                if (outPath != null)
                    return new StreamWriter(outPath);

                Console.OutputEncoding = Encoding.UTF8;
                Console.Write(""); // Dummy command to fix encoding
                return Console.Out;
            }

            if (HandleArgs())
            {
                try
                {
                    using (TextWriter output = GetOutputWriter())
                    {
                        // ToUpper makes the extension match case-insensitive, so "a.Pdf" also
                        // takes the PDF path.
                        if (Path.GetExtension(inPath).ToUpper() == ".PDF")
                        {
                            Pdf.ParseText(inPath, t => output.WriteLine(t));
                        }
                        else
                        {
                            Parser.ParseText(inPath, false, (XmlRuleSet)null, t => output.WriteLine(t));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);

                    // Removes the output file so a failed run leaves no partial result behind.
                    if (outPath != null)
                        File.Delete(outPath);

                    Environment.Exit(-1);
                }
            }
            else
            {
                Console.Error.WriteLine("usage: GetText /in=[path] /out=[path]");
                Environment.Exit(-1);
            }
        }
    }
}
