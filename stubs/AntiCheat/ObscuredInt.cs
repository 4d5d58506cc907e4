// Working replacement for Anti-Cheat Toolkit: ObscuredInt and ObscuredUInt, integers kept xor-ed with a per-value random key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable<int>, IComparable, IFormattable
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = ObscuredKey.Next();
            hiddenValue = value ^ currentCryptoKey;
        }

        public int GetDecrypted() => hiddenValue ^ currentCryptoKey;

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.GetDecrypted();
        public static ObscuredInt operator ++(ObscuredInt value) => new ObscuredInt(value.GetDecrypted() + 1);
        public static ObscuredInt operator --(ObscuredInt value) => new ObscuredInt(value.GetDecrypted() - 1);

        public bool Equals(ObscuredInt other) => GetDecrypted() == other.GetDecrypted();
        public override bool Equals(object obj) => obj is ObscuredInt o ? Equals(o) : obj is int i && GetDecrypted() == i;
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredInt other) => GetDecrypted().CompareTo(other.GetDecrypted());
        public int CompareTo(int other) => GetDecrypted().CompareTo(other);
        public int CompareTo(object obj) => obj is ObscuredInt o ? CompareTo(o) : GetDecrypted().CompareTo(obj);
        public override string ToString() => GetDecrypted().ToString();
        public string ToString(string format) => GetDecrypted().ToString(format);
        public string ToString(string format, IFormatProvider provider) => GetDecrypted().ToString(format, provider);
    }

    [Serializable]
    public struct ObscuredUInt : IEquatable<ObscuredUInt>, IComparable<ObscuredUInt>, IComparable<uint>, IComparable, IFormattable
    {
        [SerializeField] private uint currentCryptoKey;
        [SerializeField] private uint hiddenValue;

        private ObscuredUInt(uint value)
        {
            currentCryptoKey = (uint)ObscuredKey.Next();
            hiddenValue = value ^ currentCryptoKey;
        }

        public uint GetDecrypted() => hiddenValue ^ currentCryptoKey;

        public static implicit operator ObscuredUInt(uint value) => new ObscuredUInt(value);
        public static implicit operator uint(ObscuredUInt value) => value.GetDecrypted();
        public static ObscuredUInt operator ++(ObscuredUInt value) => new ObscuredUInt(value.GetDecrypted() + 1);
        public static ObscuredUInt operator --(ObscuredUInt value) => new ObscuredUInt(value.GetDecrypted() - 1);

        public bool Equals(ObscuredUInt other) => GetDecrypted() == other.GetDecrypted();
        public override bool Equals(object obj) => obj is ObscuredUInt o ? Equals(o) : obj is uint i && GetDecrypted() == i;
        public override int GetHashCode() => GetDecrypted().GetHashCode();
        public int CompareTo(ObscuredUInt other) => GetDecrypted().CompareTo(other.GetDecrypted());
        public int CompareTo(uint other) => GetDecrypted().CompareTo(other);
        public int CompareTo(object obj) => obj is ObscuredUInt o ? CompareTo(o) : GetDecrypted().CompareTo(obj);
        public override string ToString() => GetDecrypted().ToString();
        public string ToString(string format) => GetDecrypted().ToString(format);
        public string ToString(string format, IFormatProvider provider) => GetDecrypted().ToString(format, provider);
    }
}
