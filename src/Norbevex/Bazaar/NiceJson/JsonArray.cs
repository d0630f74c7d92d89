/*
 * An ordered list of JSON nodes, filled through Add and read by index, that writes itself out as
 * comma-separated JSON text.
 */
using System.Collections.Generic;
using System.Text;

namespace Norbevex.Bazaar.NiceJson
{
	public class JsonArray : JsonNode {

		private List<JsonNode> m_list = new List<JsonNode>();

		public int Count
		{
			get {
				return m_list.Count;
			}
		}

		public JsonNode this[int index] {
			get {
				return m_list [index];
			}
		}

		public void Add (JsonNode value)
		{
			m_list.Add (value);
		}

		public override string ToJsonString() {
			StringBuilder builder = new StringBuilder ();
			builder.Append ('[');
			for (int i = 0; i < m_list.Count; i++) {
				if (i > 0) {
					builder.Append (',');
				}
				// A null element stands for a JSON null, as the parser stores one, and is written
				// as null.
				builder.Append (m_list [i] != null ? m_list [i].ToJsonString () : STRING_LITERAL_NULL);
			}
			builder.Append (']');
			return builder.ToString ();
		}
	}
}
