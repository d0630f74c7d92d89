/*
 * Turns JSON text into a tree of nodes, and turns nodes back into JSON text, strings or numbers.
 * ParseJsonString starts ParseValue at index 0. Every Parse helper reads from that shared ref
 * index and leaves it just past what it consumed, so objects and arrays call ParseValue again for
 * each member. Malformed input throws inside the helpers and comes out as a null result.
 */
using System;
using System.Globalization;
using System.Text;

namespace Norbevex.Bazaar.NiceJson
{
	/// <summary>
	/// Base of the JSON nodes: JsonObject, JsonArray and JsonBasic for strings, numbers and
	/// booleans. A JSON null is held as a null reference. Only an object has keys: reading a key of
	/// another node throws, and ContainsKey is false for it.
	/// </summary>
	public abstract class JsonNode {
		protected const string STRING_LITERAL_NULL = "null";

		public abstract string ToJsonString();

		public JsonNode this[string key] {
			get {
				return ((JsonObject)this)[key];
			}
		}

		public bool ContainsKey(string key)
		{
			JsonObject jsonObject = this as JsonObject;
			return jsonObject != null && jsonObject.ContainsKey(key);
		}

		/// <summary>
		/// The JSON text; a JsonBasic gives its value's own text instead.
		/// </summary>
		public override string ToString() {
			return ToJsonString();
		}

		public static implicit operator JsonNode(string value) {
			return new JsonBasic(value);
		}

		/// <summary>
		/// A JsonBasic string comes back without quotes, an object or array gives its JSON text,
		/// and a null node gives null.
		/// </summary>
		public static implicit operator string(JsonNode node) {
			return node == null ? null : node.ToString();
		}

		/// <summary>
		/// Works only on a JsonBasic: an object or array throws InvalidCastException, a null node
		/// throws NullReferenceException, and a parsed long above int's range throws
		/// OverflowException.
		/// </summary>
		public static implicit operator int(JsonNode node) {
			return Convert.ToInt32(((JsonBasic)node).Value, CultureInfo.InvariantCulture);
		}

		public static implicit operator long(JsonNode node) {
			return Convert.ToInt64(((JsonBasic)node).Value, CultureInfo.InvariantCulture);
		}

		protected static string EscapeString(string text) {
			StringBuilder builder = new StringBuilder(text.Length);
			foreach (char c in text) {
				switch (c) {
				case '\"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				default:
					if (c < ' ') {
						builder.Append("\\u").Append(((int)c).ToString("x4"));
					} else {
						builder.Append(c);
					}
					break;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Returns null for text that is not one complete JSON value.
		/// </summary>
		public static JsonNode ParseJsonString(string jsonString) {
			try {
				int index = 0;
				JsonNode node = ParseValue(jsonString, ref index);
				SkipWhiteSpace(jsonString, ref index);
				// Only whitespace may follow the value: for '1 2' the index stops at the 2, so the
				// result is null.
				return index == jsonString.Length ? node : null;
			}
			catch (Exception) {
				return null;
			}
		}

		private static JsonNode ParseValue(string text, ref int index) {
			SkipWhiteSpace(text, ref index);
			// Empty or all-whitespace text has no character here and throws. Any character that
			// does not open an object, array, string or literal goes to ParseNumber.
			switch (text[index]) {
			case '{': return ParseObject(text, ref index);
			case '[': return ParseArray(text, ref index);
			case '\"': return ParseString(text, ref index);
			case 't': return ParseLiteral(text, ref index, "true", new JsonBasic(true));
			case 'f': return ParseLiteral(text, ref index, "false", new JsonBasic(false));
			case 'n': return ParseLiteral(text, ref index, STRING_LITERAL_NULL, null);
			default: return ParseNumber(text, ref index);
			}
		}

		private static JsonObject ParseObject(string text, ref int index) {
			JsonObject jsonObject = new JsonObject();
			index++;
			SkipWhiteSpace(text, ref index);
			if (text[index] == '}') {
				index++;
				return jsonObject;
			}
			while (true) {
				SkipWhiteSpace(text, ref index);
				// Keys must be quoted strings, and a trailing comma before the closing brace
				// throws here.
				string key = ParseString(text, ref index).ToString();
				SkipWhiteSpace(text, ref index);
				Expect(text, ref index, ':');
				jsonObject[key] = ParseValue(text, ref index);
				SkipWhiteSpace(text, ref index);
				if (text[index] == '}') {
					index++;
					return jsonObject;
				}
				Expect(text, ref index, ',');
			}
		}

		private static JsonArray ParseArray(string text, ref int index) {
			JsonArray jsonArray = new JsonArray();
			index++;
			SkipWhiteSpace(text, ref index);
			if (text[index] == ']') {
				index++;
				return jsonArray;
			}
			while (true) {
				jsonArray.Add(ParseValue(text, ref index));
				SkipWhiteSpace(text, ref index);
				if (text[index] == ']') {
					index++;
					return jsonArray;
				}
				Expect(text, ref index, ',');
			}
		}

		private static JsonBasic ParseString(string text, ref int index) {
			Expect(text, ref index, '\"');
			StringBuilder builder = new StringBuilder();
			// index moves past each character as it is read, so after the closing quote it already
			// points beyond it; an unterminated string runs off the end and throws.
			for (char c = text[index++]; c != '\"'; c = text[index++]) {
				if (c != '\\') {
					builder.Append(c);
					continue;
				}
				c = text[index++];
				switch (c) {
				case 'n': builder.Append('\n'); break;
				case 'r': builder.Append('\r'); break;
				case 't': builder.Append('\t'); break;
				case 'b': builder.Append('\b'); break;
				case 'f': builder.Append('\f'); break;
				case 'u':
					builder.Append((char)int.Parse(text.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					index += 4;
					break;
				default: builder.Append(c); break;
				}
			}
			return new JsonBasic(builder.ToString());
		}

		/// <summary>
		/// Whole numbers are kept as long, others as double.
		/// </summary>
		private static JsonBasic ParseNumber(string text, ref int index) {
			int start = index;
			// Takes the longest run of number characters without checking their order, so '1-2'
			// reaches double.Parse and throws. A stray letter gives an empty run, which throws
			// too.
			while (index < text.Length && "+-0123456789.eE".IndexOf(text[index]) >= 0) {
				index++;
			}
			string number = text.Substring(start, index - start);
			// '42' and '-7' become long. '4.5', '1e3' and whole numbers beyond long's range fail
			// here and become double.
			if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long integer)) {
				return new JsonBasic(integer);
			}
			return new JsonBasic(double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture));
		}

		private static JsonNode ParseLiteral(string text, ref int index, string literal, JsonNode value) {
			// Only the first letter chose the literal, so the whole word is checked here: 'nul' or
			// 'trve' throws.
			if (string.CompareOrdinal(text, index, literal, 0, literal.Length) != 0) {
				throw new FormatException("Expected " + literal + " at " + index);
			}
			index += literal.Length;
			return value;
		}

		private static void Expect(string text, ref int index, char expected) {
			if (text[index] != expected) {
				throw new FormatException("Expected '" + expected + "' at " + index);
			}
			index++;
		}

		private static void SkipWhiteSpace(string text, ref int index) {
			while (index < text.Length && char.IsWhiteSpace(text[index])) {
				index++;
			}
		}
	}
}
