/*
 * Wraps PlayerPrefs so that keys and values are stored as SecurityManager.Encrypt output rather
 * than as the caller's plain text. Every method first optionally appends the device ID to the key
 * and then encrypts the key with the same second argument. A writer and a reader must therefore
 * pass the same appendUniqueID value, or they look under different keys. Integers are stored as
 * strings and parsed back on read.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace DRAVEDEX.SecurityTools
{
    public class SecureData
    {
        /// <summary>
        /// A missing entry is not an error: the method logs a warning naming the plain key and
        /// returns.
        /// </summary>
        public static void RemoveKey(string key, bool appendUniqueID = false)
        {
            if (appendUniqueID)
            {
                key += SecurityManager.GetDeviceID();
            }

            string encrypted_key;
            encrypted_key = SecurityManager.Encrypt(key, "YOUR_SECRET_KEY");

            if (PlayerPrefs.HasKey(encrypted_key))
            {
                PlayerPrefs.DeleteKey(encrypted_key);
            }
            else
            {
                Debug.LogWarning($"Could not remove key '{key}' because key not found!");
            }
        }
        
        /// <summary>
        /// Only checks presence; the stored value is never decrypted.
        /// </summary>
        public static bool HasKey(string key, bool appendUniqueID = false)
        {
            if (appendUniqueID)
            {
                key += SecurityManager.GetDeviceID();
            }

            string encrypted_key;
            encrypted_key = SecurityManager.Encrypt(key, "YOUR_SECRET_KEY");

            return PlayerPrefs.HasKey(encrypted_key);
        }

        /// <summary>
        /// The int is turned into text before encryption (42 becomes "42"), which is what GetInt
        /// later hands to int.Parse.
        /// </summary>
        public static void SetInt(string key, int value, bool appendUniqueID = false)
        {
            if (appendUniqueID)
            {
                key += SecurityManager.GetDeviceID();
            }

            string encrypted_key, encrypted_value;
            encrypted_key = SecurityManager.Encrypt(key, "YOUR_SECRET_KEY");
            encrypted_value = SecurityManager.Encrypt(value.ToString(), "YOUR_SECRET_IV");

            PlayerPrefs.SetString(encrypted_key, encrypted_value);
        }

        public static void SetString(string key, string value, bool appendUniqueID = false)
        {
            if (appendUniqueID)
            {
                key += SecurityManager.GetDeviceID();
            }

            string encrypted_key, encrypted_value;
            encrypted_key = SecurityManager.Encrypt(key, "YOUR_SECRET_KEY");
            encrypted_value = SecurityManager.Encrypt(value, "YOUR_SECRET_IV");

            PlayerPrefs.SetString(encrypted_key, encrypted_value);
        }

        /// <summary>
        /// An absent entry and one stored as an empty string both return defaultValue unchanged.
        /// Otherwise the decrypted text goes to int.Parse, which throws FormatException if it is
        /// not an integer.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0, bool appendUniqueID = false)
        {
            if (appendUniqueID)
            {
                key += SecurityManager.GetDeviceID();
            }

            string encrypted_key, encrypted_value_enc;
            encrypted_key = SecurityManager.Encrypt(key, "YOUR_SECRET_KEY");

            int ret_value = defaultValue;
            encrypted_value_enc = PlayerPrefs.GetString(encrypted_key, "");

            if (encrypted_value_enc != "")
            {
                string encrypted_value;
                encrypted_value = SecurityManager.Decrypt(encrypted_value_enc, "");
                ret_value = int.Parse(encrypted_value);
            }

            return ret_value;
        }

        /// <summary>
        /// Follows the same read path as GetInt without parsing, so the decrypted text is returned
        /// as is and an empty stored string yields defaultValue.
        /// </summary>
        public static string GetString(string key, string defaultValue = "", bool appendUniqueID = false)
        {
            if (appendUniqueID)
            {
                key += SecurityManager.GetDeviceID();
            }

            string encrypted_key, encrypted_value_enc;
            encrypted_key = SecurityManager.Encrypt(key, "YOUR_SECRET_KEY");

            string ret_value = defaultValue;
            encrypted_value_enc = PlayerPrefs.GetString(encrypted_key, "");

            if (encrypted_value_enc != "")
            {
                string encrypted_value;
                encrypted_value = SecurityManager.Decrypt(encrypted_value_enc, "");
                ret_value = encrypted_value;
            }

            return ret_value;
        }
    }
}
