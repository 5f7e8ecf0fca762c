// Stand-in for the Android platform: the Java.* types the app calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
    public class Object { }
    public class Exception : System.Exception { public Exception(string m) : base(m) { } }
    public class Thread : Object { public static void Sleep(long ms) => System.Threading.Thread.Sleep((int)ms); }
    public class Integer : Object { public static string ToString(int i, int radix) => Convert.ToString(i, radix); }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public string Language { get; }
        public Locale(string language) { Language = language.ToLowerInvariant(); }
        public static Locale German => new Locale("de");
        public static Locale English => new Locale("en");
        public static Locale French => new Locale("fr");
        public static Locale Italian => new Locale("it");
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName is "iv" ? "de" : System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        public string ISO3Language => Language == "de" ? "deu" : new System.Globalization.CultureInfo(Language).ThreeLetterISOLanguageName;
        public override string ToString() => Language;
    }
}

namespace Java.Security
{
    public class MessageDigest : Java.Lang.Object
    {
        readonly System.Security.Cryptography.IncrementalHash h;
        MessageDigest(System.Security.Cryptography.HashAlgorithmName n) { h = System.Security.Cryptography.IncrementalHash.CreateHash(n); }
        public static MessageDigest GetInstance(string name) => new MessageDigest(name.ToUpperInvariant() switch
        {
            "MD5" => System.Security.Cryptography.HashAlgorithmName.MD5,
            "SHA-1" => System.Security.Cryptography.HashAlgorithmName.SHA1,
            _ => System.Security.Cryptography.HashAlgorithmName.SHA256
        });
        public void Update(byte[] b, int off, int len) => h.AppendData(b, off, len);
        public byte[] Digest() => h.GetHashAndReset();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public string Path { get; }
        public override string ToString() => Path;
    }
}

// The app's using directives name these namespaces.
namespace Java.Net { public class URLEncoder : Java.Lang.Object { } }
namespace Java.Nio { public class ByteBuffer : Java.Lang.Object { } }
