/*
 * Keeps name/value properties in the order they were added, and allows the same name more than
 * once. A side index maps each name to the list positions of its properties, so lookups by name
 * avoid a scan while enumeration still yields every property in insertion order.
 */
using System.Collections.Generic;

namespace Dorvevex.IO.Bitext {
	internal class DocumentProperty {
		public string Name { get; private set; }
		public string Value { get; private set; }
		
		public DocumentProperty(string name, string value) {
			Name = name;
			Value = value;
		}
	}
	
	internal class DocumentPropertyCollection : IEnumerable<DocumentProperty> {
		private List<DocumentProperty> _docProps;
		/// <summary>
		/// Each list holds indexes into _docProps in ascending order.
		/// </summary>
		private Dictionary<string, List<int>> _ndx;
		
		public DocumentPropertyCollection() {
			_docProps = new List<DocumentProperty>();
			_ndx = new Dictionary<string, List<int>>();
		}
		
		public void AddProperty(string name, string value) {
			int ndx = _docProps.Count;
			_docProps.Add(new DocumentProperty(name, value));
			if(_ndx.ContainsKey(name)) {
				_ndx[name].Add(ndx);
			} else {
				_ndx.Add(name, new List<int>(new int[]{ndx}));
			}
		}
		
		internal string GetValue(string name) {
			// A missing name gives an empty string. With duplicates the earliest value wins:
			// adding "a"="1" then "a"="2" returns "1".
			if(_ndx.ContainsKey(name)) {
				return _docProps[_ndx[name][0]].Value;
			}
			return string.Empty;
		}
		
		internal bool Contains(string name) {
			return _ndx.ContainsKey(name);
		}
		
		public IEnumerator<DocumentProperty> GetEnumerator() {
			return _docProps.GetEnumerator();
		}
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
	}
}
