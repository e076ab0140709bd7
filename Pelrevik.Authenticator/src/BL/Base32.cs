/*
 * Decodes Base32 authenticator keys into bytes and tells whether a text decodes to any.
 */
using System;
using System.Collections.Generic;

namespace Pelrevik.Authenticator.BL
{
    /// <summary>
    /// RFC 4648 Base32, as authenticator keys are written: spaces, lower case and padding allowed.
    /// </summary>
    internal static class Base32
    {
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        public static bool IsValid(string text)
        {
            try
            {
                // At least one byte is required: a single character carries only 5 bits and yields
                // no byte, so it counts as invalid.
                return Decode(text).Length > 0;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static byte[] Decode(string text)
        {
            var bytes = new List<byte>();
            int buffer = 0, bits = 0;
            // Each character adds 5 bits, and whenever 8 are gathered they become a byte; bits
            // left over at the end are dropped. Example: "MY" is 12 then 24, so the buffer is 408
            // with 10 bits, giving byte 102 with 2 bits dropped.
            foreach (var c in text.Replace(" ", "").TrimEnd('=').ToUpperInvariant())
            {
                var value = Alphabet.IndexOf(c);
                if (value < 0)
                {
                    throw new FormatException($"'{c}' is not a Base32 character");
                }

                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    // The byte cast keeps only the low 8 bits, so bits shifted out of the int
                    // earlier do not matter.
                    bytes.Add((byte)(buffer >> bits));
                }
            }

            return bytes.ToArray();
        }
    }
}
