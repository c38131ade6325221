// Stands in for the LogiTerm web server, which is not available. Written from the client's calls
// (001_Dorvevex/src/Net/ServerApiRequestManager.cs): opens the encrypted req= envelope, checks the
// challenge response, runs the request and wraps the answer as the client reads it. Selection lists
// and the BT languages are kept in memory here, terminology in TerminologyStore.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace LogiTermServer
{
    internal class ApiHandler
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;
        private readonly string _challengeKey;
        private readonly TerminologyStore _store;
        // Selection lists by identifier: name and content.
        private readonly Dictionary<string, KeyValuePair<string, string>> _selectionLists = new Dictionary<string, KeyValuePair<string, string>>();
        private string _languesBT = "";

        public ApiHandler(IConfiguration config)
        {
            _key = Convert.FromBase64String(Setting(config, "LOGITERM_AES_KEY"));
            _iv = Convert.FromBase64String(Setting(config, "LOGITERM_AES_IV"));
            _challengeKey = config["ChallengeKey"] ?? "CHALLENGE_KEY_PLACEHOLDER";
            _store = new TerminologyStore((config["Modules"] ?? "Terminology").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        }

        private static string Setting(IConfiguration config, string name)
        {
            return config[name] ?? throw new InvalidOperationException("Set " + name + " (Base64), the same as the client's.");
        }

        public async Task HandleAsync(HttpContext context)
        {
            var form = await context.Request.ReadFormAsync();
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.WriteAsync(Answer(form["req"].ToString()));
        }

        private string Answer(string req)
        {
            XmlElement root;
            try
            {
                root = Open(req);
            }
            catch (Exception ex)
            {
                return Error("Unable to read the request: " + ex.Message);
            }

            string challenge = root["Auth"]?["Chal"]?.InnerText ?? "";
            if (challenge.Length == 0 || root["Auth"]["Resp"]?.InnerText != ChallengeResponse(challenge))
                return Error("Challenge response refused");

            XmlElement request = root["Request"];
            string type = request?.GetAttribute("type") ?? "";
            try
            {
                switch (type)
                {
                    // Raw calls: the client reads or saves the body as it is.
                    case "GetLogiTransMatches":
                        return "";
                    case "GetDictionnary":
                        return request["Src"] == null ? _store.Terms(Child(request, "Module"), Child(request, "Fields"))
                                                      : _store.Pairs(Child(request, "Module"), Child(request, "Src"), Child(request, "Tgt"));
                    case "GetDictionnaryTerms":
                        return _store.Terms(Child(request, "Module"), Child(request, "Lang"));
                    case "GetModuleList":
                    case "GetModuleAndComponentsList":
                        return Wrap(_store.ModuleList());
                    case "GetTotalWords":
                        return Wrap(_store.TotalWords().ToString());
                    case "GetTerminologyRecords":
                        return Wrap(_store.Records(Child(request, "Module"), null));
                    case "SearchTerminologyRecords":
                        return Wrap(_store.Records(Child(request, "Module"), Child(request, "Query")));
                    case "GetTerminologyRecord":
                        return Wrap(_store.Get(Child(request, "Module"), Child(request, "Hash")));
                    case "CreateTerminologyRecord":
                        return Wrap(_store.Create(Child(request, "Module"), request["RecordXML"]?["record"]));
                    case "UpdateTerminologyRecord":
                        return Wrap(_store.Update(Child(request, "Module"), Child(request, "Hash"), request["RecordXML"]?["record"]));
                    case "DeleteTerminologyRecord":
                        return Wrap(_store.Delete(Child(request, "Module"), Child(request, "Hash")));
                    case "EmptyTerminologyModule":
                        return Wrap(_store.Empty(Child(request, "Module")));
                    case "UserLogin":
                        // Any non-empty user name and password gives OK, because this stub checks
                        // no account, whereas a real server's login checks the user's credentials.
                        return Wrap(Child(request, "Username").Length > 0 && Child(request, "Password").Length > 0 ? "OK" : "ERR");
                    case "SetSelectionList":
                        lock (_selectionLists)
                            _selectionLists[Child(request, "ListIdentifier")] = new KeyValuePair<string, string>(
                                Child(request, "ListName"), Encoding.UTF8.GetString(Convert.FromBase64String(Child(request, "ListContent"))));
                        return Wrap("OK");
                    case "GetSelectionList":
                        return Wrap(TerminologyStore.Escape(SelectionList(Child(request, "ListIdentifier")).Value));
                    case "GetAllSelectionLists":
                        return Wrap(AllSelectionLists());
                    case "SetLanguesBT":
                        _languesBT = string.Join(";", Child(request, "Langues").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
                        return Wrap("OK");
                    case "GetLanguesBT":
                        return Wrap(TerminologyStore.Escape(_languesBT));
                    // The stand-in keeps no data for these: a query gets an empty answer, an action OK.
                    case "GetServerMetadata":
                    case "GetLatestClientVersion":
                    case "GetUserInfo":
                    case "GetUserInfoSAML":
                    case "GetTerminologyTemplate":
                    case "GetInclusionExclusionRules":
                    case "GetBitextRecord":
                    case "GetTableContent":
                        return Wrap("");
                    case "UpdateTransMem":
                    case "ImportConfiguration":
                    case "CreateProDB":
                    case "UpdateProDb":
                    case "FlushAllIndexes":
                    case "AddTerminologyField":
                    case "ClearTable":
                    case "IsAnybodyHome":
                        return Wrap("OK");
                    default:
                        return Error("Unknown request: " + type);
                }
            }
            catch (KeyNotFoundException ex)
            {
                return Error(ex.Message);
            }
        }

        /// <summary>
        /// Undoes the client's envelope: '_' and '-' back to '+' and '=', Base64, AES-CBC.
        /// </summary>
        private XmlElement Open(string req)
        {
            byte[] data = Convert.FromBase64String(req.Replace("_", "+").Replace("-", "="));
            using (var aes = Aes.Create())
            {
                aes.Key = _key;
                var doc = new XmlDocument();
                doc.LoadXml(Encoding.UTF8.GetString(aes.DecryptCbc(data, _iv, PaddingMode.PKCS7)));
                return doc.DocumentElement;
            }
        }

        private string ChallengeResponse(string challenge)
        {
            return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(challenge + _challengeKey)));
        }

        private KeyValuePair<string, string> SelectionList(string identifier)
        {
            lock (_selectionLists)
            {
                if (_selectionLists.TryGetValue(identifier, out var list))
                    return list;
            }
            throw new KeyNotFoundException("Unknown selection list: " + identifier);
        }

        private string AllSelectionLists()
        {
            var sb = new StringBuilder("<SelectionLists>");
            lock (_selectionLists)
            {
                foreach (var list in _selectionLists)
                    sb.Append("<SelectionList><ListIdentifier>" + TerminologyStore.Text(list.Key) + "</ListIdentifier><ListName>" + TerminologyStore.Text(list.Value.Key) + "</ListName></SelectionList>");
            }
            return sb.Append("</SelectionLists>").ToString();
        }

        private static string Child(XmlElement request, string name)
        {
            return request[name]?.InnerText ?? "";
        }

        private static string Wrap(string inner)
        {
            return "<LogiTermXMLResponse><Response>" + inner + "</Response></LogiTermXMLResponse>";
        }

        private static string Error(string message)
        {
            return "<LogiTermXMLError><Message>" + TerminologyStore.Escape(message) + "</Message></LogiTermXMLError>";
        }
    }
}
