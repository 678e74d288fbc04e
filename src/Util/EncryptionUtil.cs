/*
 * Adds a repeating key, byte by byte, to a string's UTF-8 bytes and returns the result as Base64.
 * Decrypt runs the same steps backwards: it decodes the Base64, subtracts the same key bytes and
 * reads the result as UTF-8. Both methods use the shared static key.
 */
using System;
using System.Text;
using UnityEngine;
namespace Util
{
    public static class EncryptionUtil
    {
        private static byte[] KEY = Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
        private static int KEY_LENGTH = KEY.Length;

        public static string Encrypt(string val)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(val);
            int bLen = bytes.Length;
            int offset = 0;
            while(offset < bLen)
            {
                // The key restarts for each block of KEY_LENGTH bytes, so byte offset+i pairs with
                // KEY[i]; the last block may be shorter.
                int keySize = Mathf.Min(bLen - offset, KEY_LENGTH);
                for(int i = 0; i < keySize; i++)
                {
                    int ind = offset + i;
                    int dat = (int) bytes[ind] + KEY[i];
                    // A sum above 255 wraps by subtracting 255: byte 200 with key byte 100 gives
                    // 300, which is stored as 45.
                    if (dat > 255)
                    {
                        bytes[ind] = (byte) (dat - 255);
                    }
                    else
                    {
                        bytes[ind] = (byte)dat;
                    }
                }
                offset += KEY_LENGTH;
            }

            return Convert.ToBase64String(bytes);
        }

        public static string Decrypt(string val)
        {
            // Input that is not valid Base64 makes this throw a FormatException.
            byte[] bytes = Convert.FromBase64String(val);
            int bLen = bytes.Length;
            int offset = 0;
            while (offset < bLen)
            {
                int keySize = Mathf.Min(bLen - offset, KEY_LENGTH);
                for (int i = 0; i < keySize; i++)
                {
                    int ind = offset + i;
                    int dat = (int)bytes[ind] - KEY[i];
                    // Mirrors the wrap in Encrypt: 45 minus 100 is -55, and adding 255 restores
                    // 200.
                    if (dat < 0)
                    {
                        bytes[ind] = (byte)(dat + 255);
                    }
                    else
                    {
                        bytes[ind] = (byte)dat;
                    }
                }
                offset += KEY_LENGTH;
            }

            return Encoding.UTF8.GetString(bytes);

        }


    }
}
