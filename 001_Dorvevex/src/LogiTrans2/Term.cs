/*
 * A source term with a set of target strings and a growing list of PIds. Static helpers convert
 * between a joined target string and separate targets. GetTargets and PIds hand out fresh arrays
 * each call.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Dorvevex.LogiTrans2
{
    internal class Term
    {
        public string SourceText { get; private set; }
        /// <summary>
        /// A set, so adding a target already present has no effect.
        /// </summary>
        private HashSet<string> _tgtTrms;
        /// <summary>
        /// Unlike targets, PIds accumulate as given, duplicates included.
        /// </summary>
        private List<int> _pIds;
        public string[] GetTargets() => _tgtTrms.ToArray();
        public int TargetCount => _tgtTrms.Count;
        public int[] PIds => _pIds.ToArray();

        /// <summary>
        /// Both "//" and ";" separate targets and empty parts are dropped, e.g. "a//b;;c" gives
        /// ["a", "b", "c"].
        /// </summary>
        public static string[] SplitOldSchoolEntry(string tgtTermEntry) =>
            tgtTermEntry.Replace("//", ";").Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        /// <summary>
        /// Always joins with "//", never ";".
        /// </summary>
        public static string JoinOldSchoolEntry(IEnumerable<string> tgts) =>
            string.Join("//", new List<string>(tgts).ToArray());

        public Term(string src)
        {
            SourceText = src;
            _tgtTrms = new HashSet<string>();
            _pIds = new List<int>();
        }
        public void AddTargets(IEnumerable<string> tgts)
        {
            foreach (var target in tgts)
                _tgtTrms.Add(target);
        }
        /// <summary>
        /// Returns the same array that was passed in, after appending its ids.
        /// </summary>
        public int[] AddPIds(int[] pIds)
        {
            _pIds.AddRange(pIds);
            return pIds;
        }
    }
}
