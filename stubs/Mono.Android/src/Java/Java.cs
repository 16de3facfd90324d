// Stand-in for the Java types that Xamarin.Android exposes (Java.Lang, Java.IO, Java.Interop):
// the base Object, strings as char sequences, Integer parsing and File paths.
using System.Collections;
using System.Collections.Generic;

namespace Java.Lang
{
    /// <summary>Base of every Java-side object; here a plain .NET object.</summary>
    public class Object : System.IDisposable
    {
        /// <summary>
        /// This releases nothing, since there is no Java peer; in Xamarin.Android, disposing a
        /// Java.Lang.Object drops its JNI reference.
        /// </summary>
        public void Dispose() { Dispose(true); }

        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
    }

    public interface ICharSequence : IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value) { this.value = value ?? string.Empty; }

        public int Length() => value.Length;

        public char CharAt(int index) => value[index];

        public override string ToString() => value;

        public override bool Equals(object obj) => obj is String s && s.value == value;

        public override int GetHashCode() => value.GetHashCode();

        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public static class Integer
    {
        /// <summary>Java's parse: optional sign and decimal digits only, else NumberFormatException.</summary>
        public static int ParseInt(string s)
        {
            if (!int.TryParse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out var v))
                throw new NumberFormatException("For input string: \"" + s + "\"");
            return v;
        }
    }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class NumberFormatException : IllegalArgumentException
    {
        public NumberFormatException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    /// <summary>A file path, as java.io.File.</summary>
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }

        public string Path { get; }

        /// <summary>
        /// GetFullPath also removes . and .. segments, unlike java.io.File.getAbsolutePath, which
        /// only prefixes the working directory and leaves those segments in place.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Java.Interop
{
    /// <summary>Marks a method exported to Java; the host ignores it.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class ExportAttribute : System.Attribute
    {
        public ExportAttribute(string name) { Name = name; }

        public string Name { get; }
    }
}
