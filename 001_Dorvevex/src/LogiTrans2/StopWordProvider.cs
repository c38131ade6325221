/*
 * Supplies stop words per language code, read either from a stopwords.txt file beside the entry
 * assembly or from a built-in string in the same line format. The static constructor picks the
 * shared Default instance once. Set replaces that instance with one loaded from another path, and
 * instances already handed out keep their old data. Each instance parses its text through
 * LoadStopWords into two views: the word array per language and a dictionary of words keyed by
 * hash code. Lookups for an unknown code return a new empty collection instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Dorvevex.Diagnostics;

namespace Dorvevex.LogiTrans2
{
    internal class StopWordProvider
    {
        static StopWordProvider()
        {
            // Falls back to the executing assembly when GetEntryAssembly returns null.
            string assemblyDir = Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
            string devStopWordFile = Path.Combine(assemblyDir, "stopwords.txt");

            if (File.Exists(devStopWordFile))
            {
                _default = new StopWordProvider(devStopWordFile);
            }
            else
            {
                _default = new StopWordProvider();
            }
        }

        public static StopWordProvider Default => _default;
        /// <summary>
        /// A file that cannot be read still yields a usable provider, because the constructor falls
        /// back to the built-in list.
        /// </summary>
        public static void Set(string path)
        {
            _default = new StopWordProvider(path);
        }

        private StopWordProvider()
        {
            LoadStopWords(_defaultStopWords);
        }

        /// <summary>
        /// Any read failure, such as a missing file or denied access, is traced and replaced by the
        /// built-in data; a file that reads but holds a malformed line still throws from
        /// LoadStopWords.
        /// </summary>
        private StopWordProvider(string stopWordFilePath)
        {
            string data;
            try
            {
                data = File.ReadAllText(stopWordFilePath);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine($"WARNING: An error occured while trying to load the stopword file ({e.Message}). System default stopwords were loaded instead.", Dorvevex.Diagnostics.TraceLevel.Error);
                data = _defaultStopWords;
            }
            LoadStopWords(data);
        }

        /// <summary>
        /// Returns the provider's own dictionary, so changes made by the caller affect later
        /// lookups; an unknown code gets a new empty dictionary on every call.
        /// </summary>
        public Dictionary<int, string> this[string langCode]
        {
            get
            {
                if (_stopWordHashDics.ContainsKey(langCode))
                {
                    return _stopWordHashDics[langCode];
                }
                else
                {
                    return new Dictionary<int, string>();
                }
            }
        }

        /// <summary>
        /// This is a live view of the loaded codes, not a copy.
        /// </summary>
        public Dictionary<string, string[]>.KeyCollection Langs => _stopWordLists.Keys;

        /// <summary>
        /// Hands out the stored array itself, or a new empty array for an unknown code.
        /// </summary>
        public string[] GetStopWords(string langCode)
        {
            if (_stopWordLists.ContainsKey(langCode))
            {
                return _stopWordLists[langCode];
            }
            else
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Format is one language per line (CRLF or LF), "code:word;word;...". Blanks around a word
        /// are dropped.
        /// </summary>
        private void LoadStopWords(string data)
        {
            // Both dictionaries are rebuilt from scratch, so no data from an earlier load remains.
            _stopWordHashDics = new Dictionary<string, Dictionary<int, string>>();
            _stopWordLists = new Dictionary<string, string[]>();

            // CRLF is listed before LF so a Windows line break is taken as one separator and
            // leaves no carriage return at the end of a line.
            foreach (string line in data.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                // Skips empty lines, such as the one that a trailing line break leaves at the end.
                if (line.Length > 0)
                {
                    // Only the first two parts are used: a line without ':' throws
                    // IndexOutOfRangeException, and any text after a second ':' is dropped.
                    string[] parts = line.Split(':');
                    string lang = parts[0];
                    // TrimEntries strips the blanks around each word but keeps empty entries, so
                    // "a;;b" yields an empty word between a and b.
                    string[] stopwords = parts[1].Split(';', StringSplitOptions.TrimEntries);

                    // A language code that appears on two lines throws ArgumentException.
                    _stopWordLists.Add(lang, stopwords);

                    _stopWordHashDics.Add(lang, new Dictionary<int, string>());
                    foreach (string word in stopwords)
                    {
                        // Throws ArgumentException if a word repeats within a language or two
                        // words share a hash code; string hash codes on .NET Core vary between
                        // process runs, so these keys hold only within the running process.
                        _stopWordHashDics[lang].Add(word.GetHashCode(), word);
                    }
                }
            }
        }

        static private StopWordProvider _default;
        /// <summary>
        /// The Arabic line separates words with " ; "; the blanks are dropped on loading.
        /// </summary>
        private const string _defaultStopWords =
            "eng:a;an;and;as;at;by;for;from;in;is;it;of;or;on;than;that;the;then;to;so;vs;which;not;with;this;are;all;will;have;its;they;our;was;would;i;am;his\r\n" +
            "fra:à;au;aux;auquel;auquelle;ça;ce;ces;cet;cette;ci;de;des;du;en;et;où;ma;me;ne;par;l;le;la;les;là;qu;que;se;un;une;pour;est;sur;qui;dans\r\n" +
            "esp:a;ah;aquel;aquella;aquellas;aquello;aqquelos;aquél;aquélla;aquéllas;aquéllos;así;ce;como;con;cual;de;del;e;el;en;hacia;la;las;lo;los;ni;o;pora;que;se;sea;si;tanta;tantas;tanto;tantos;u;un;una;uno;y;ésta;éstas;éste;éstos\r\n" +
            "ita:a;ad;agli;ai;al;alla;alle;allo;che;chi;ciò;così;da;dai;dal;dall;dalla;dalle;dallo;dei;del;dell;della;delle;dello;di;e;ed;entro;essa;esso;gli;i;il;l;la;le;né;negli;nei;nel;nell;nella;nelle;nello;o;per;possa;quanto;quel;quell;quella;quelle;quelli;quello;questa;queste;questi;questo;quindi;se;tal;tale;un;una;verso\r\n" +
            "por:a;algum;ao;com;como;de;dela;dele;depois;do;dum;duma;e;essa;esse;esta;este;há;haja;hajam;houve;houvesse;isso;isto;num;numa;o;ou;para;por;possam;qual;que;tão;um;uma\r\n" +
            "deu:über;ab;als;auch;auf;aus;bei;bis;bzw;da;daß;dadurch;dafür;dahin;damit;danach;dann;daran;daraufhin;daraus;das;dass;davon;dazu;dem;der;deren;des;dessen;die;dies;diese;diesem;diesen;dieser;dieses;durch;ebenso;ein;eine;einem;einen;einer;eines;es;für;fürs;gegen;gemäß;hinein;ihm;ihn;im;in;jene;jenem;jenen;jener;jenes;manch;manche;manchem;manchen;mancher;manches;nach;ob;oder;per;sie;sollen;sowie;um;und;vom;von;welche;welchen;welcher;welches;wem;wen;wie;womit;zu;zum;zur\r\n" +
            "rus:оно;его;него;ему;нему;ним;нем;она;ее;нее;ей;ней;собой;их;им;ими;что;чем;какой;какое;какого;какому;каким;каком;какая;какую;какие;каких;какими;такой;такое;такого;такому;таком;такая;такую;таких;который;которого;которая;которую;которой;которые;которых;которыми;этот;этого;этому;этим;эта;эту;этой;эти;этих;этими;то;тот;того;тому;тем;та;той;те;тех;теми;как;тогда;столько;благодаря;в;внутри;во;для;до;за;из;к;ко;мимо;о;от;под;при;ради;с;среди;у;через;а;и;или;чтобы;ибо;хотя;причем;бы;был;была;свой;своего;так;же;ли\r\n" +
            "ara: أنت ; هيهات ; التي ; أنا ; أين ; لما ; لي ; إذما ; فيم ; كلما ; هاته ; هذين ; أنى ; كي ; هؤلاء ; بين ; كأي ; على ; اللتان ; لعل ; نحن ; عل ; إليكن ; أولئك ; ذات ; ولكن ; بس ; منذ ; بمن ; لهن ; فمن ; نحو ; فيه ; ذو ; عدا ; ممن ; هلا ; كأن ; ليست ; ته ; أم ; ليسوا ; هم ; بها ; لكي ; حيثما ; ثمة ; كيف ; ذلك ; عن ; بلى ; ذا ; تلكم ; حاشا ; لكن ; إليكم ; لستم ; إنا ; هاتي ; تلكما ; تلك ; بهما ; لولا ; ذي ; أوه ; سوى ; هذا ; بعد ; بنا ; أقل ; منه ; حتى ; بعض ; بك ; يا ; وما ; ثم ; إنما ; تينك ; به ; هن ; مما ; لئن ; اللائي ; كيت ; اللاتي ; كأين ; والذي ; كأنما ; ريث ; قد ; كل ; كلا ; هاك ; ليسا ; إذ ; إليكما ; أي ; بماذا ; لن ; مه ; فإن ; لكم ; إيه ; كلاهما ; فلا ; في ; هما ; حبذا ; لسن ; هذي ; والذين ; إنه ; إلى ; حيث ; فيما ; عند ; وإن ; أولاء ; أنتما ; آه ; مع ; عليه ; هذان ; هي ; بكم ; لك ; ما ; عسى ; لدى ; وهو ; ذانك ; منها ; كم ; وإذا ; لستما ; مذ ; وإذ ; عما ; بهم ; خلا ; لسنا ; ها ; الذين ; أو ; بي ; فإذا ; كذا ; ألا ; ذلكن ; غير ; بخ ; له ; اللواتي ; لكما ; ذلكما ; أنتم ; ذه ; لاسيما ; مهما ; ذلكم ; ماذا ; كلتا ; كليهما ; الذي ; إذن ; آها ; اللتيا ; هل ; أيها ; ذواتي ; اللتين ; لهما ; إي ; لها ; إلا ; اللذين ; ذوا ; كما ; لهم ; ولا ; أينما ; لست ; ومن ; إليك ; إما ; ليت ; بل ; لنا ; أف ; آي ; إذا ; اللذان ; تي ; تين ; حين ; ذينك ; هكذا ; بكن ; هناك ; بكما ; هنا ; هنالك ; ذاك ; كذلك ; لا ; لستن ; نعم ; ولو ; لوما ; دون ; بما ; أنتن ; شتان ; ذين ; إن ; هيا ; كيفما ; عليك ; أن ; لم ; أكثر ; ذان ; لو ; هاتان ; متى ; هاتين ; بهن ; هيت ; بيد ; لكنما ; ليستا ; هاهنا ; فيها ; من ; لكيلا ; كليكما ; هذه ; هو ; سوف ; أما ; ليس ; ذواتا ";

        /// <summary>
        /// Maps each language code to a dictionary from each word's hash code to the word.
        /// </summary>
        private Dictionary<string, Dictionary<int, string>> _stopWordHashDics;
        /// <summary>
        /// Maps each language code to its stop words in the order given in the data.
        /// </summary>
        private Dictionary<string, string[]> _stopWordLists;
    }
}
