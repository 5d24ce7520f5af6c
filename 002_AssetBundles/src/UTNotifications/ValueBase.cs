/*
 * The parsing and writing use the invariant culture, so 1.5 is stored as "1.5" on every device
 * locale. Text that does not parse reads as the type's zero or false. Subclasses supply the text,
 * a formatted form and a binary write.
 */
using System.Globalization;
using System.IO;

namespace UTNotifications
{
	// A value kept as text; the typed properties parse and write that text.
	public abstract class ValueBase
	{
		public abstract string Text { get; set; }

		public abstract string ToFormattedString(string indent);

		public abstract void WriteTo(BinaryWriter writer);

		public int IntValue
		{
			// Text such as "3.5" or "3000000000", which is not an int, reads as 0.
			get { return int.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0; }
			set { Text = value.ToString(CultureInfo.InvariantCulture); }
		}

		public float FloatValue
		{
			get { return float.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f; }
			set { Text = value.ToString(CultureInfo.InvariantCulture); }
		}

		public double DoubleValue
		{
			get { return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0.0; }
			set { Text = value.ToString(CultureInfo.InvariantCulture); }
		}

		public bool BoolValue
		{
			// Accepts true or false in any letter case; other text reads as false.
			get { return bool.TryParse(Text, out bool v) && v; }
			set { Text = value ? "true" : "false"; }
		}

		public static string Escape(string text)
		{
			// Null gives an empty string; quotes and backslashes are escaped.
			return text == null ? "" : System.Text.Json.JsonEncodedText.Encode(text, System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping).ToString();
		}
	}
}
