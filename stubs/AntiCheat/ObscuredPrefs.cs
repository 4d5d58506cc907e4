// Working replacement for Anti-Cheat Toolkit: ObscuredPrefs, values kept xor-ed and base64-encoded in PlayerPrefs under a prefixed key.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.Storage
{
    public static class ObscuredPrefs
    {
        private const string Prefix = "ACTk.";
        private const string CryptoKey = "e806f6";

        public static void Set<T>(string key, T value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            PlayerPrefs.SetString(Prefix + key, Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text))));
        }

        public static T Get<T>(string key, T defaultValue = default)
        {
            if (!PlayerPrefs.HasKey(Prefix + key)) return defaultValue;
            try
            {
                string text = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(PlayerPrefs.GetString(Prefix + key))));
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static bool HasKey(string key) => PlayerPrefs.HasKey(Prefix + key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(Prefix + key);
        public static void Save() => PlayerPrefs.Save();

        private static byte[] Xor(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)CryptoKey[i % CryptoKey.Length];
            return bytes;
        }
    }
}
