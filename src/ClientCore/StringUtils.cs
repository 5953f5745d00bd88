/*
 * Small string helpers: joining values into one string, reading an int from text (0 when the text
 * is empty or not a number, as the editor's empty input boxes give), and the Base64 text form in
 * which the user save keeps its currency values.
 */
using System;
using System.Globalization;
using System.Text;

namespace ClientCore
{
    public static class StringUtils
    {
        public static string LinkText(params object[] values)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
                sb.Append(values[i]);
            return sb.ToString();
        }

        public static int StringToInt(string text)
        {
            int value;
            if (string.IsNullOrEmpty(text) || !int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return 0;
            return value;
        }

        public static string IntToBase64String(int value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value.ToString(CultureInfo.InvariantCulture)));
        }

        public static int Base64StringToInt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            try
            {
                return StringToInt(Encoding.UTF8.GetString(Convert.FromBase64String(text)));
            }
            catch (FormatException)
            {
                return 0;
            }
        }
    }
}
