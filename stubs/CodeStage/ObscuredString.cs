// Stand-in for CodeStage Anti-Cheat's ObscuredString: the value is kept as is (no cipher).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        [UnityEngine.SerializeField] private string mValue;

        private ObscuredString() { }
        private ObscuredString(string value) { mValue = value; }

        public static implicit operator ObscuredString(string value) { return ReferenceEquals(value, null) ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return ReferenceEquals(value, null) ? null : value.mValue; }

        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }

        public bool Equals(ObscuredString other) { return this == other; }
        public override bool Equals(object obj) { return obj is ObscuredString && Equals((ObscuredString)obj); }
        public override int GetHashCode() { return mValue == null ? 0 : mValue.GetHashCode(); }
        public override string ToString() { return mValue; }
    }
}
