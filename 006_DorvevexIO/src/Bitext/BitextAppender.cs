/*
 * Collects segments into an existing bitext document and saves the whole document on Close, either
 * after its current segments or, with prepend, before them. Nothing reaches disk until Close,
 * because WriteSegment only adds to the loaded document in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dorvevex.Globalization;

namespace Dorvevex.IO.Bitext {
    class BitextAppender: BitextWriter {
        BitextDoc _doc;
        bool _prepend;
        int _count;
        List<Segment> _segmentsToAppend;

        /// <summary>
        /// The base writer gets an in-memory StringWriter and empty properties, because output goes
        /// through the loaded document's Save instead. Without prepend, new IDs continue from the
        /// current count, so a document holding 3 segments gives new IDs 3, 4, and so on.
        /// </summary>
        public BitextAppender(string path, Language srcLang, Language tgtLang, bool prepend=false)
                             : base(new StringWriter(), "", srcLang, tgtLang, new Dictionary<string, string>()) {
            LoadDoc(path);
            _prepend = prepend;

            if(_prepend) {
                _segmentsToAppend = new List<Segment>(_doc.Segments);
                _doc.Segments.Clear();
                _count=0;
            } else {
                _segmentsToAppend = new List<Segment>();
                _count = _doc.Segments.Count;
            }
        }

        public override void WriteSegment(SegmentBase seg) {
            _doc.Segments.Add(new Segment(_count++, seg.Score, seg.SrcText, seg.TgtText, null, null,
                                           seg.SrcSpans, seg.TgtSpans));
        }

        /// <summary>
        /// With prepend, the set-aside segments are renumbered after the new ones. For example, 3
        /// old segments and 2 written ones give new IDs 0 and 1 and old IDs 2, 3 and 4.
        /// </summary>
        public override void Close() {
            base.Close();
            if(_prepend) {
                foreach(var seg in _segmentsToAppend) {
                    seg.ID = _count++;
                    _doc.Segments.Add(seg);
                }
            }
		    _doc.Save();
        }

        protected override void WriteHeader() { }

        protected override void WriteFooter() { }

        /// <summary>
        /// Uses the same extension mapping as BitextDocLoader.LoadNew. Any other extension throws
        /// before anything is loaded.
        /// </summary>
        void LoadDoc(string path) {
			string extension = System.IO.Path.GetExtension(path).ToLower();

			if (extension == ".xml")
			{
				_doc = new XmlBitextDoc();
			}
			else if (extension == ".tmx")
			{
				_doc = new TmxBitextDoc();
			}
			else if (extension.StartsWith(".htm"))
			{
				_doc = new LegacyBitextDoc();
			}
			else
			{
				throw new Exception("The filename '" + path + "' does not have a valid bitext file extension.");
			}
			_doc.Load(path);
        }
    }
}
