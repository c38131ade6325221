using System;
using System.Collections.Generic;

namespace Dorvevex.IO.Terminology {
	/// <summary>
	/// One record of a classic terminology file: field code to value. Codes ignore case, and
	/// Fields lists them in the order they were first set.
	/// </summary>
	public class ClassicTerminologyRecord {
		private readonly List<string> _fields = new List<string>();
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// A field the record lacks reads as the empty string.
		/// </summary>
		public string this[string field] {
			get { return _values.TryGetValue(field, out var value) ? value : string.Empty; }
			set {
				if(!_values.ContainsKey(field)) {
					_fields.Add(field);
				}
				_values[field] = value;
			}
		}

		public bool ContainsField(string field) {
			return _values.ContainsKey(field);
		}

		public IEnumerable<string> Fields {
			get { return _fields; }
		}
	}
}
