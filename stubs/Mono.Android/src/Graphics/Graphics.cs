// Stand-in for android.graphics: Color (ARGB value, parsing "#rrggbb"), Typeface styles, bitmaps
// decoded from the app's assets (kept as bytes), drawables and the pixel Format enum.
using System;
using System.Globalization;
using System.IO;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public int ToArgb() => argb;

        public static Color Black => new Color(unchecked((int)0xff000000));
        public static Color White => new Color(unchecked((int)0xffffffff));
        public static Color Red => new Color(unchecked((int)0xffff0000));
        public static Color Blue => new Color(unchecked((int)0xff0000ff));
        public static Color Transparent => new Color(0);

        /// <summary>Parses #RRGGBB or #AARRGGBB (and the short #RGB / #ARGB forms).</summary>
        public static Color ParseColor(string colorString)
        {
            var s = colorString?.Trim() ?? throw new Java.Lang.IllegalArgumentException("Unknown color");
            // Android also accepts color names such as red and only the #RRGGBB and #AARRGGBB
            // forms, while this stub throws for names and takes the short forms.
            if (!s.StartsWith("#")) throw new Java.Lang.IllegalArgumentException("Unknown color");
            s = s.Substring(1);
            if (s.Length == 3 || s.Length == 4)
            {
                var expanded = "";
                foreach (var c in s) expanded += new string(c, 2);
                s = expanded;
            }
            if (s.Length == 6) s = "ff" + s;
            if (s.Length != 8 || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            return new Color(unchecked((int)v));
        }

        public static explicit operator int(Color c) => c.argb;

        public static bool operator ==(Color a, Color b) => a.argb == b.argb;

        public static bool operator !=(Color a, Color b) => a.argb != b.argb;

        public bool Equals(Color other) => argb == other.argb;

        public override bool Equals(object obj) => obj is Color c && c.argb == argb;

        public override int GetHashCode() => argb;

        public override string ToString() => "#" + ((uint)argb).ToString("x8");
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public class Typeface : Java.Lang.Object
    {
    }

    public enum Format
    {
        Unknown = 0,
        Rgba8888 = 1,
    }

    public class Rect : Java.Lang.Object
    {
    }

    /// <summary>A decoded image; the host keeps its bytes.</summary>
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(byte[] data, int sampleSize)
        {
            Data = data;
            SampleSize = sampleSize;
        }

        public byte[] Data { get; }

        public int SampleSize { get; }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Nothing is decoded: the stream's bytes are kept, so data that is not an image still
        /// gives a Bitmap, where Android returns null, and outPadding is ignored.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return new Bitmap(copy.ToArray(), Math.Max(1, opts?.InSampleSize ?? 1));
        }

        public class Options : Java.Lang.Object
        {
            public int InSampleSize { get; set; }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }

        public Color Color { get; }
    }
}
