using System;
using System.Globalization;

namespace Norbevex.Bazaar.NiceJson
{
	/// <summary>
	/// A string, number or boolean value.
	/// </summary>
	public class JsonBasic : JsonNode {

		private readonly object m_value;

		public JsonBasic(object value)
		{
			m_value = value;
		}

		public object Value
		{
			get {
				return m_value;
			}
		}

		public override string ToJsonString() {
			if (m_value is string) {
				return "\"" + EscapeString ((string)m_value) + "\"";
			}
			return ToString ();
		}

		/// <summary>
		/// The value's own text: a string without quotes, true/false, or the number in invariant
		/// culture.
		/// </summary>
		public override string ToString() {
			if (m_value is bool) {
				return (bool)m_value ? "true" : "false";
			}
			return Convert.ToString (m_value, CultureInfo.InvariantCulture);
		}
	}
}
