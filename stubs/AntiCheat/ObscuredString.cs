// Working replacement for Anti-Cheat Toolkit: ObscuredString, a string kept as base64 of its UTF-8 bytes xor-ed with a per-value random key (default = null).
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredString : IEquatable<ObscuredString>, IComparable<ObscuredString>, IComparable<string>, IComparable
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private string hiddenValue;
        [SerializeField] private bool inited;

        private ObscuredString(string value)
        {
            currentCryptoKey = ObscuredKey.Next();
            inited = value != null;
            hiddenValue = value == null ? "" : Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value), currentCryptoKey));
        }

        public string GetDecrypted()
        {
            if (!inited) return null;
            return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(hiddenValue ?? ""), currentCryptoKey));
        }

        private static byte[] Xor(byte[] bytes, int key)
        {
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)(key >> (i % 4 * 8));
            return bytes;
        }

        public static implicit operator ObscuredString(string value) => new ObscuredString(value);
        public static implicit operator string(ObscuredString value) => value.GetDecrypted();
        public static bool operator ==(ObscuredString a, ObscuredString b) => a.GetDecrypted() == b.GetDecrypted();
        public static bool operator !=(ObscuredString a, ObscuredString b) => a.GetDecrypted() != b.GetDecrypted();

        public bool Equals(ObscuredString other) => GetDecrypted() == other.GetDecrypted();
        public override bool Equals(object obj) => obj is ObscuredString o ? Equals(o) : obj is string s && GetDecrypted() == s;
        public override int GetHashCode() => GetDecrypted()?.GetHashCode() ?? 0;
        public int CompareTo(ObscuredString other) => string.CompareOrdinal(GetDecrypted(), other.GetDecrypted());
        public int CompareTo(string other) => string.CompareOrdinal(GetDecrypted(), other);
        public int CompareTo(object obj) => obj is ObscuredString o ? CompareTo(o) : CompareTo(obj as string);
        public override string ToString() => GetDecrypted();
    }
}
