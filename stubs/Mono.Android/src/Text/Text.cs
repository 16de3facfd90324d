// Stand-in for android.text (and android.text.method, android.text.style): the text-changed event
// arguments, input filters (IInputFilter, the length filter), spanned text, the input type flags
// and the password transformation.
using System;
using System.Collections;
using System.Collections.Generic;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        NumberVariationNormal = 0,
        NumberVariationPassword = 16,
        TextVariationPassword = 128,
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(ICharSequence text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        /// <summary>The whole text after the change; ToString() gives it as a string.</summary>
        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }

        public IEditable Editable { get; }
    }

    public interface ISpanned : ICharSequence
    {
    }

    public interface IEditable : ISpanned
    {
    }

    /// <summary>Plain text standing for Spanned/Editable.</summary>
    internal class Spanned : Java.Lang.Object, IEditable
    {
        public static readonly Spanned Empty = new Spanned(string.Empty);
        private readonly string text;

        public Spanned(string text) { this.text = text; }

        public int Length() => text.Length;

        public char CharAt(int index) => text[index];

        public override string ToString() => text;

        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => text.GetEnumerator();
    }

    internal sealed class Editable : Spanned
    {
        public Editable(string text) : base(text) { }
    }

    /// <summary>Filters an edit: returns the text to insert instead of source, or null to keep it.</summary>
    public interface IInputFilter
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    /// <summary>Keeps the text at most Max characters long.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }

        public int Max { get; }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            int keep = Max - (dest.Length() - (dend - dstart));
            if (keep <= 0) return new Java.Lang.String(string.Empty);
            if (keep >= end - start) return null;
            return new Java.Lang.String(source.ToString().Substring(start, keep));
        }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod
    {
    }

    /// <summary>Shows the text as dots; the host keeps the text as typed.</summary>
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
    }
}
