/*
 * Exercises the TerminologyAPI client and the web-server client class against a server object
 * built per test from command-line style options and disposed at the end of its using block. Each
 * record test lists modules and takes the Terminology module that the default options provide. It
 * then creates, reads, searches, updates, deletes or empties records, identifying each by the
 * HashCode id that the create call returns. Other tests cover login, selection lists, the BT
 * language list and how error replies become exceptions.
 */
using System.Linq;
using Dorvevex.Integration;
using Dorvevex.Net;
using Xunit;

namespace Dorvevex.Tests.Integration
{
    public class LogiTermWebServerTests
    {
        /// <summary>
        /// Builds a record with one English and one French field, keyed by upper-case codes; the
        /// tests read them back with lower-case keys.
        /// </summary>
        private static TerminologyRecord Record(string eng, string fra)
        {
            var record = new TerminologyRecord();
            record.TerminologyFields.Add("ENG", new TerminologyField("ENG", eng));
            record.TerminologyFields.Add("FRA", new TerminologyField("FRA", fra));
            return record;
        }

        [Fact]
        public void ListsModules()
        {
            // --Modules sets the module list, and the keys are expected back in the given order.
            using (var server = new LogiTermStandIn("--Modules=Glossary;Legal"))
            {
                var modules = new TerminologyAPI(server.BaseUrl).GetModuleList();

                Assert.Equal(new[] { "Glossary", "Legal" }, modules.Keys);
                // Each module id is expected to be 32 lower-case hex digits.
                Assert.All(modules.Values, m => Assert.Matches("^[0-9a-f]{32}$", m.HashCode));
            }
        }

        [Fact]
        public void CreatesAndGetsRecord()
        {
            using (var server = new LogiTermStandIn())
            {
                var api = new TerminologyAPI(server.BaseUrl);
                // With no options the server offers a module named Terminology.
                var module = api.GetModuleList()["Terminology"];

                string id = api.CreateTerminologyRecord(module, Record("heat pump", "thermopompe"));
                var record = api.GetTerminologyRecord(module, id);

                // The create call's return value is the new record's HashCode.
                Assert.Equal(id, record.HashCode);
                Assert.Equal("heat pump", record.TerminologyFields["eng"].Content);
                Assert.Equal("thermopompe", record.TerminologyFields["fra"].Content);
            }
        }

        [Fact]
        public void SearchesRecords()
        {
            using (var server = new LogiTermStandIn())
            {
                var api = new TerminologyAPI(server.BaseUrl);
                var module = api.GetModuleList()["Terminology"];
                api.CreateTerminologyRecord(module, Record("heat pump", "thermopompe"));
                // The second record's English text holds an ampersand and angle brackets, which
                // the second search below must match as plain characters.
                string id = api.CreateTerminologyRecord(module, Record("water heater & <tank>", "chauffe-eau"));

                // Only the second record matches: heater occurs in its English field and eau in
                // chauffe-eau, while the first record contains neither.
                var found = api.SearchTerminologyRecords(module, new[] { new SearchParameter("ENG", "heater"), new SearchParameter("FRA", "eau") });

                Assert.Equal(id, Assert.Single(found).HashCode);
                // The query's markup characters are text.
                Assert.Equal(id, Assert.Single(api.SearchTerminologyRecords(module, new[] { new SearchParameter("ENG", "& <tank>") })).HashCode);
            }
        }

        [Fact]
        public void UpdatesRecord()
        {
            using (var server = new LogiTermStandIn())
            {
                var api = new TerminologyAPI(server.BaseUrl);
                var module = api.GetModuleList()["Terminology"];
                string id = api.CreateTerminologyRecord(module, Record("heat pump", "pompe"));

                // Update returns the id of the record it changed, the same id the create call
                // gave.
                Assert.Equal(id, api.UpdateTerminologyRecord(module, id, Record("heat pump", "thermopompe")));
                Assert.Equal("thermopompe", api.GetTerminologyRecord(module, id).TerminologyFields["fra"].Content);
            }
        }

        [Fact]
        public void DeletesRecord()
        {
            using (var server = new LogiTermStandIn())
            {
                var api = new TerminologyAPI(server.BaseUrl);
                var module = api.GetModuleList()["Terminology"];
                string id = api.CreateTerminologyRecord(module, Record("heat pump", "thermopompe"));

                // After a delete that returns true, reading the same id throws
                // TerminologyApiException.
                Assert.True(api.DeleteTerminologyRecord(module, id));
                Assert.Throws<TerminologyApiException>(() => api.GetTerminologyRecord(module, id));
            }
        }

        [Fact]
        public void EmptiesModule()
        {
            using (var server = new LogiTermStandIn())
            {
                var api = new TerminologyAPI(server.BaseUrl);
                var module = api.GetModuleList()["Terminology"];
                api.CreateTerminologyRecord(module, Record("heat pump", "thermopompe"));
                api.CreateTerminologyRecord(module, Record("water heater", "chauffe-eau"));

                // Emptying returns true and leaves no records to list.
                Assert.True(api.EmptyTerminologyModule(module));
                Assert.Empty(api.GetTerminologyRecords(module));
            }
        }

        [Fact]
        public void LogsUserIn()
        {
            using (var server = new LogiTermStandIn())
            {
                Assert.True(new LogiTermWebServer(server.BaseUrl).UserLogin("ana", "secret"));
            }
        }

        [Fact]
        public void LogsUserInWithAnAmpersandInThePassword()
        {
            using (var server = new LogiTermStandIn())
            {
                // An ampersand in the password has to survive the request encoding for the login
                // to succeed.
                Assert.True(new LogiTermWebServer(server.BaseUrl).UserLogin("ana", "salt&pepper"));
            }
        }

        [Fact]
        public void KeepsSelectionListAndBtLanguages()
        {
            using (var server = new LogiTermStandIn())
            {
                var client = new LogiTermWebServer(server.BaseUrl);
                // The list value separates its items with CRLF; reading it back gives one item per
                // line.
                client.SetSelectionList("L1", "Colours", "red\r\ngreen");
                // Languages go in as one semicolon-separated string of upper-case codes and come
                // back as lower-case LangCode values.
                client.SetLanguesBT("ENG;FRA");

                Assert.Equal(new[] { "red", "green" }, client.GetSelectionList("L1"));
                Assert.Equal(new[] { "eng", "fra" }, client.GetLanguesBT().Select(l => l.LangCode));
            }
        }

        [Fact]
        public void ServerErrorReplyThrows()
        {
            using (var server = new LogiTermStandIn())
            {
                // An unknown module makes the server reply with an error, raised as
                // LogiTermServerException carrying the reply text.
                var ex = Assert.Throws<LogiTermServerException>(() => new TerminologyAPI(server.BaseUrl).GetTerminologyRecords("nosuchmodule"));

                Assert.Equal("LTWHTTP - Error - Unknown terminology module: nosuchmodule", ex.Message);
            }
        }

        [Fact]
        public void WrongChallengeResponseIsRefused()
        {
            // Starting the server with a different ChallengeKey makes it refuse the client's
            // challenge response, so the very first call throws.
            using (var server = new LogiTermStandIn("--ChallengeKey=another key"))
            {
                var ex = Assert.Throws<LogiTermServerException>(() => new TerminologyAPI(server.BaseUrl).GetModuleList());

                Assert.Equal("LTWHTTP - Error - Challenge response refused", ex.Message);
            }
        }
    }
}
