// Working replacement for Anti-Cheat Toolkit: ObscuredBool, a bool kept as a number xor-ed with a per-value random key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IComparable<ObscuredBool>, IComparable<bool>, IComparable
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        private ObscuredBool(bool value)
        {
            currentCryptoKey = ObscuredKey.Next();
            hiddenValue = (value ? 1 : 0) ^ currentCryptoKey;
        }

        public bool GetDecrypted() => (hiddenValue ^ currentCryptoKey) != 0;

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool value) => value.GetDecrypted();

        public bool Equals(ObscuredBool other) => GetDecrypted() == other.GetDecrypted();
        public override bool Equals(object obj) => obj is ObscuredBool o ? Equals(o) : obj is bool b && GetDecrypted() == b;
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredBool other) => GetDecrypted().CompareTo(other.GetDecrypted());
        public int CompareTo(bool other) => GetDecrypted().CompareTo(other);
        public int CompareTo(object obj) => obj is ObscuredBool o ? CompareTo(o) : GetDecrypted().CompareTo(obj);
        public override string ToString() => GetDecrypted().ToString();
    }
}
