using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DorreMex.Framework.Extensions {

    public static class StringExtensions {

        /// <summary>
        /// Invariant culture preferred method of converting string to int.
        /// Returns 0 if empty.
        /// </summary>
        /// <returns>The int.</returns>
        /// <param name="value">Value.</param>
        public static int ToInt(this string value) {
            // Only the exact empty string returns 0. Whitespace or other text goes to int.Parse,
            // which throws if it cannot read it.
            if (value.Equals(string.Empty))
                return 0;
            
            return int.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Invariant culture preferred method of converting string to float.
        /// Returns 0f if empty.
        /// </summary>
        /// <returns>The float.</returns>
        /// <param name="value">Value.</param>
        public static float ToFloat(this string value) {
            if (value.Equals(string.Empty))
                return 0f;
            
            // With the invariant format, '.' is the decimal separator on every device, so "1.5"
            // reads as 1.5 whatever the local culture.
            return float.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Converts string saying "false" to false. Anything else return true.
        /// </summary>
        /// <returns>The bool.</returns>
        /// <param name="value">Value.</param>
        public static bool ToBool(this string value) {
            // The comparison ignores case, so "FALSE" gives false, while "", "0" and "no" all give
            // true.
            if (value.ToLower().Equals("false"))
                return false;
            
            return true;
        }

        /// <summary>
        /// Serializes the object using the BinaryFormatter.
        /// </summary>
        /// <returns>The binarise.</returns>
        /// <param name="value">Value.</param>
        public static string Binarise(this object value) {
            var stream = new MemoryStream();
            var formatter = new BinaryFormatter();
            // The object's type must be marked [Serializable] or Serialize throws. The bytes are
            // returned as Base64 so they can be kept as text.
            formatter.Serialize(stream, value);

            var serializedBase64 = Convert.ToBase64String(stream.ToArray());
            stream.Close();
            stream.Dispose();

            return serializedBase64;
        }

        /// <summary>
        /// Unserializes a string back into an object using the BinaryFormatter.
        /// </summary>
        /// <returns>The debinarise.</returns>
        /// <param name="value">Value.</param>
        public static object Debinarise(this string value) {
            // The input must be Base64, as Binarise produces; anything else makes FromBase64String
            // throw. The caller casts the returned object.
            var stream = new MemoryStream(Convert.FromBase64String(value));
            var formatter = new BinaryFormatter();

            object obj = formatter.Deserialize(stream);
            stream.Close();
            stream.Dispose();

            return obj;
        }

        /// <summary>
        /// Converts a string to an array of bytes, using UTF8 encoding.
        /// </summary>
        /// <param name="str">String.</param>
        public static byte[] ToBytes(this string str) {
            return Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// Converts an array of bytes back into a string, using UTF8 encoding.
        /// </summary>
        /// <returns>The bytes.</returns>
        /// <param name="bytes">Bytes.</param>
        public static string FromBytes(this byte[] bytes) {
            // Bytes that are not valid UTF-8 come back as replacement characters.
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
