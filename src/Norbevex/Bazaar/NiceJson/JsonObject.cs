/*
 * Stores a JSON object as a string-keyed map of child nodes and writes it out as JSON text, asking
 * each non-null child for its own text. Most members pass straight through to the dictionary.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Collections;

namespace Norbevex.Bazaar.NiceJson
{
	[Serializable]
	public class JsonObject : JsonNode, IEnumerable {

		private Dictionary<string, JsonNode> m_dictionary = new Dictionary<string, JsonNode>();

		public Dictionary<string, JsonNode>.KeyCollection Keys
		{
			get
			{
				return m_dictionary.Keys;
			}
		}

		public Dictionary<string, JsonNode>.ValueCollection Values
		{
			get
			{
				return m_dictionary.Values;
			}
		}

		public JsonNode this[string key] {
			get {
				return m_dictionary [key];
			}
			set {
				m_dictionary [key] = value;
			}
		}

		/// <summary>
		/// Unlike the indexer setter, which overwrites an existing entry, Dictionary.Add throws
		/// ArgumentException when the key is already present.
		/// </summary>
		public void Add (string key, JsonNode value)
		{
			m_dictionary.Add (key, value);
		}

		public bool Remove (string key)
		{
			return m_dictionary.Remove (key);
		}

		public bool ContainsKey(string key)
		{
			return m_dictionary.ContainsKey (key);
		}

		public bool ContainsValue(JsonNode value)
		{
			return m_dictionary.ContainsValue (value);
		}

		public void Clear() {
			m_dictionary.Clear ();
		}

		public int Count
		{
			get { 
				return m_dictionary.Count;
			}
		}

		/// <summary>
		/// Yields boxed KeyValuePair&lt;string, JsonNode&gt; entries; implementing IEnumerable
		/// alongside Add is what allows a JsonObject to be filled with collection-initializer
		/// syntax.
		/// </summary>
		public IEnumerator GetEnumerator() {
			foreach (var item in m_dictionary) {
				yield return item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator ();
		}

		public override string ToJsonString() {
			if (m_dictionary == null) {
				return STRING_LITERAL_NULL;
			}

			StringBuilder builder = new StringBuilder ();
			builder.Append ('{');
			foreach (string key in m_dictionary.Keys) {
				builder.Append ('\"');
				builder.Append (EscapeString (key));
				builder.Append ('\"');
				builder.Append (':');
				if (m_dictionary [key] != null) {
                    builder.Append (m_dictionary [key].ToJsonString());
				} else {
					builder.Append (STRING_LITERAL_NULL);
				}
				builder.Append (',');
			}

			// Every entry ends in a comma, so the last one is removed; an empty map leaves only
			// '{' here and the result is '{}'.
			if (builder [builder.Length - 1] == ',') {
				builder.Remove (builder.Length - 1, 1);
			}
			builder.Append ('}');

			return builder.ToString ();
		}
	}
}
