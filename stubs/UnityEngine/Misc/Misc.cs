// Stand-in for smaller UnityEngine types: Hash128, AssetBundle, Font/CharacterInfo, text enums and the Android
// bridge classes. The Android bridge belongs to a platform that is absent here: its calls do nothing and return defaults.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        private ulong m_U64_0, m_U64_1;
        public Hash128(ulong u64_0, ulong u64_1) { m_U64_0 = u64_0; m_U64_1 = u64_1; }
        public bool isValid { get { return m_U64_0 != 0 || m_U64_1 != 0; } }

        // 32 hex digits, each 64-bit half written least significant byte first (as Unity prints it).
        public override string ToString() { return Hex(m_U64_0) + Hex(m_U64_1); }
        private static string Hex(ulong v) { var s = new System.Text.StringBuilder(16); for (int i = 0; i < 8; i++) s.Append(((v >> (8 * i)) & 0xFF).ToString("x2")); return s.ToString(); }

        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").PadRight(32, '0');
            return new Hash128(Half(s, 0), Half(s, 16));
        }
        private static ulong Half(string s, int at)
        {
            ulong v = 0;
            for (int i = 0; i < 8; i++) v |= (ulong)Convert.ToByte(s.Substring(at + 2 * i, 2), 16) << (8 * i);
            return v;
        }

        public bool Equals(Hash128 o) { return m_U64_0 == o.m_U64_0 && m_U64_1 == o.m_U64_1; }
        public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
        public override int GetHashCode() { return m_U64_0.GetHashCode() ^ m_U64_1.GetHashCode(); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }

    // A downloaded bundle: the stand-in holds no assets (assets are read by path through AssetFiles).
    public class AssetBundle : Object
    {
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
    }

    // A font with no glyph data: a character is half the font size wide, or the full size for wide (CJK) characters.
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get { return 16; } }
        internal static float Advance(char c, int size) { return c >= 0x1100 ? size : size * 0.5f; }
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            int s = size > 0 ? size : fontSize;
            info = new CharacterInfo { index = ch, size = s, style = style, advance = Mathf.RoundToInt(Advance(ch, s)) };
            return true;
        }
    }

    // Off Android the Java bridge has nothing to call: constructing works, calls do nothing and return default values.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
