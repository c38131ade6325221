/*
 * Exercises the classic terminology text format end to end, where each field is a tagged line such
 * as "[ENG] heat pump" and a "[~]" line closes a record. Files are written to a fresh temporary
 * directory, parsed with a field list and a domain filter, and the surviving records are exported
 * to tab, XML and HTML files whose contents are checked. A second test checks that a field code
 * starting with "@" still yields a loadable XML element. A third converts a tab-delimited file
 * into the classic format through a column spec and parses the result back.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Dorvevex.IO.Terminology;
using Xunit;

namespace Dorvevex.Tests.Core
{
    public class TerminologyTests
    {
        [Fact]
        public void ParsesFiltersAndExportsClassicTerminology()
        {
            // Each test works in its own new temporary directory, so files from different runs
            // never collide.
            var dir = Directory.CreateTempSubdirectory().FullName;
            var path = Path.Combine(dir, "t.txt");
            // The first record's domain is "energy (tech)" and the second's is "law"; the second
            // record also writes its English code as "[eng]", which must still be found under
            // "ENG".
            File.WriteAllText(path, "[ENG] heat pump\n[FRA] thermopompe\n[DOM] energy (tech)\n[~]\n[eng] court\n[FRA] tribunal\n[DOM] law\n[~]\n");

            // The filter looks at the field without its qualifier, so "tech" finds nothing.
            var records = ClassicTerminologyParser.GetFliteredRecordsFromTextFile(path, new[] { "FRA", "ENG", "NOTE" }, "DOM", new[] { "tech", "law" }).ToList();
            // Only the court record survives the filter; NOTE was requested but never written, and
            // it reads as an empty string rather than failing.
            Assert.Equal(("tribunal", "court", ""), (records.Single()["FRA"], records.Single()["ENG"], records.Single()["NOTE"]));

            var tab = Path.Combine(dir, "t.tab");
            // The pipe-separated field list sets both the header row and the column order, and the
            // empty NOTE still leaves a trailing tab.
            ClassicTerminologyParser.OutputAsTab(records, tab, "FRA|ENG|NOTE");
            Assert.Equal(new[] { "FRA\tENG\tNOTE", "tribunal\tcourt\t" }, File.ReadAllLines(tab));
            var xml = Path.Combine(dir, "t.xml");
            ClassicTerminologyParser.OutputAsXml(records, xml);
            // Line endings are normalised so the indented layout compares the same on any
            // platform; non-empty values are wrapped in CDATA, while an empty field becomes a
            // self-closing element.
            Assert.Contains("<record>\n    <FRA><![CDATA[tribunal]]></FRA>\n    <ENG><![CDATA[court]]></ENG>\n    <NOTE />\n  </record>", File.ReadAllText(xml).Replace("\r\n", "\n"));
            var htm = Path.Combine(dir, "t.htm");
            ClassicTerminologyParser.OutputAsHtml(records, htm, "FRA|ENG|NOTE");
            var html = File.ReadAllText(htm);
            Assert.Contains("<strong>NOTE</strong>", html);
            Assert.Contains("<td style=\"padding: 5px;\">tribunal</td>", html);

            // Text that has a field but no closing "[~]" line is rejected with a parsing exception
            // instead of yielding a partial record.
            Assert.Throws<TerminologyParsingException>(() => ClassicTerminologyParser.GetRecords("[ENG] heat pump", new[] { "ENG" }));
        }

        [Fact]
        public void XmlExportOfAnAtSignFieldCodeIsWellFormed()
        {
            var xml = Path.Combine(Directory.CreateTempSubdirectory().FullName, "t.xml");
            // Here the field list is a regular expression rather than literal codes, which lets a
            // code containing "@" through.
            ClassicTerminologyParser.OutputAsXml(ClassicTerminologyParser.GetRecords("[ENG] court\n[@DOM] law\n[~]\n", new[] { "[A-Za-z_@]{1,30}" }), xml);

            var field = XDocument.Load(xml).Root.Element("record").Elements().Last();
            // XmlConvert.DecodeName reverses the escaping of characters that an XML name cannot
            // hold, so the element decodes back to the lowercased code "@dom" with its value
            // intact.
            Assert.Equal(("@dom", "law"), (XmlConvert.DecodeName(field.Name.LocalName), field.Value));
        }

        [Fact]
        public void ConvertsTabFileToClassicTerminology()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var tab = Path.Combine(dir, "in.tab");
            // The blank line between rows and the second row's missing third column are the edge
            // cases checked below.
            File.WriteAllText(tab, "heat pump\tthermopompe\tCA\n\ncourt\ttribunal\n");
            var output = Path.Combine(dir, "out.txt");

            // For each output field, the spec gives a code, a column marker and a template in
            // which "+" stands for the cell value, so "from +" with the cell "CA" gives "from CA";
            // the call reports success as "OK".
            Assert.Equal("OK", ClassicTerminologyParser.Logi513_TabToTermino(tab, output, "ENG`b`+^FRA`a`+^NOTE`c`from +^"));

            // The fields follow the order of the keys, not of the columns.
            var records = ClassicTerminologyParser.GetRecords(File.ReadAllText(output), new[] { "ENG", "FRA", "NOTE" });
            // Field codes come back lowercased.
            Assert.Equal(new[] { "fra", "eng", "note" }, records[0].Fields);
            Assert.Equal(("heat pump", "thermopompe", "from CA"), (records[0]["ENG"], records[0]["FRA"], records[0]["NOTE"]));
            // The second row has no third cell, so its NOTE is the template alone, and the space
            // before "+" does not survive.
            Assert.Equal(("court", "from"), (records[1]["ENG"], records[1]["NOTE"]));
        }
    }
}
