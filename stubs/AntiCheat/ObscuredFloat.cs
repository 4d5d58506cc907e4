// Working replacement for Anti-Cheat Toolkit: ObscuredFloat, a float whose bits are kept xor-ed with a per-value random key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable<float>, IComparable, IFormattable
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = ObscuredKey.Next();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        public float GetDecrypted() => BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey);

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => value.GetDecrypted();
        public static ObscuredFloat operator ++(ObscuredFloat value) => new ObscuredFloat(value.GetDecrypted() + 1f);
        public static ObscuredFloat operator --(ObscuredFloat value) => new ObscuredFloat(value.GetDecrypted() - 1f);

        public bool Equals(ObscuredFloat other) => GetDecrypted().Equals(other.GetDecrypted());
        public override bool Equals(object obj) => obj is ObscuredFloat o ? Equals(o) : obj is float f && GetDecrypted().Equals(f);
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredFloat other) => GetDecrypted().CompareTo(other.GetDecrypted());
        public int CompareTo(float other) => GetDecrypted().CompareTo(other);
        public int CompareTo(object obj) => obj is ObscuredFloat o ? CompareTo(o) : GetDecrypted().CompareTo(obj);
        public override string ToString() => GetDecrypted().ToString();
        public string ToString(string format) => GetDecrypted().ToString(format);
        public string ToString(string format, IFormatProvider provider) => GetDecrypted().ToString(format, provider);
    }
}
