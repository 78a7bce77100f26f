// Stand-in for Android.Text and Android.Text.Method (Mono.Android): text watchers, editable and spannable
// text (text with its spans kept; nothing is drawn), input types, TextUtils.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
	[Register ("android/text/TextWatcher", "", "Android.Text.ITextWatcherInvoker")]
	public partial interface ITextWatcher : IJavaObject
	{
		void AfterTextChanged (IEditable s);
		void BeforeTextChanged (ICharSequence s, int start, int count, int after);
		void OnTextChanged (ICharSequence s, int start, int before, int count);
	}

	public partial class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (IEnumerable<char> text, int start, int beforeCount, int afterCount)
		{
			Text = text;
			Start = start;
			BeforeCount = beforeCount;
			AfterCount = afterCount;
		}

		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public partial class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs (IEditable editable)
		{
			Editable = editable;
		}

		public IEditable Editable { get; }
	}

	[Register ("android/text/Spanned", "", "Android.Text.ISpannedInvoker")]
	public partial interface ISpanned : ICharSequence
	{
		Java.Lang.Object [] GetSpans (int start, int end, Java.Lang.Class type);
		int GetSpanStart (Java.Lang.Object tag);
		int GetSpanEnd (Java.Lang.Object tag);
		SpanTypes GetSpanFlags (Java.Lang.Object tag);
	}

	[Register ("android/text/Spannable", "", "Android.Text.ISpannableInvoker")]
	public partial interface ISpannable : ISpanned
	{
		void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags);
		void RemoveSpan (Java.Lang.Object what);
	}

	[Register ("android/text/Editable", "", "Android.Text.IEditableInvoker")]
	public partial interface IEditable : ISpannable
	{
		IEditable Append (ICharSequence text);
		void Clear ();
		IEditable Insert (int where, ICharSequence text);
		IEditable Delete (int st, int en);
		IEditable Replace (int st, int en, ICharSequence text);
	}

	[Flags]
	public enum SpanTypes
	{
		ExclusiveExclusive = 33,
		ExclusiveInclusive = 34,
		InclusiveExclusive = 17,
		InclusiveInclusive = 18,
	}

	/// <summary>Text with spans (ranges holding style objects).</summary>
	public abstract class SpannedText : Java.Lang.Object, IEditable
	{
		sealed class Span
		{
			public Java.Lang.Object What;
			public int Start;
			public int End;
			public SpanTypes Flags;
		}

		protected string text;
		readonly List<Span> spans = new List<Span> ();

		protected SpannedText (string text)
		{
			this.text = text ?? "";
		}

		public char CharAt (int index) => text [index];
		public int Length () => text.Length;
		public ICharSequence SubSequenceFormatted (int start, int end) => new Java.Lang.String (text.Substring (start, end - start));
		public override string ToString () => text;
		public IEnumerator<char> GetEnumerator () => text.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();

		public void SetSpan (Java.Lang.Object what, int start, int end, SpanTypes flags)
		{
			// Start and end are not checked against the text, unlike Android, which throws
			// IndexOutOfBoundsException for a range outside it.
			RemoveSpan (what);
			spans.Add (new Span { What = what, Start = start, End = end, Flags = flags });
		}

		public void RemoveSpan (Java.Lang.Object what) => spans.RemoveAll (s => ReferenceEquals (s.What, what));

		/// <summary>
		/// The type argument is ignored and every overlapping span is returned, unlike Android,
		/// which returns only spans of that class.
		/// </summary>
		public Java.Lang.Object [] GetSpans (int start, int end, Java.Lang.Class type)
			=> spans.Where (s => s.Start <= end && s.End >= start).Select (s => s.What).ToArray ();

		public int GetSpanStart (Java.Lang.Object tag) => spans.FirstOrDefault (s => ReferenceEquals (s.What, tag))?.Start ?? -1;
		public int GetSpanEnd (Java.Lang.Object tag) => spans.FirstOrDefault (s => ReferenceEquals (s.What, tag))?.End ?? -1;
		public SpanTypes GetSpanFlags (Java.Lang.Object tag) => spans.FirstOrDefault (s => ReferenceEquals (s.What, tag))?.Flags ?? 0;

		public IEditable Append (ICharSequence value) => Replace (text.Length, text.Length, value);
		public IEditable Append (string value) => Append (new Java.Lang.String (value));
		public void Clear () => Replace (0, text.Length, new Java.Lang.String (""));
		public IEditable Insert (int where, ICharSequence value) => Replace (where, where, value);
		public IEditable Delete (int st, int en) => Replace (st, en, new Java.Lang.String (""));

		/// <summary>Replaces st..en with the text; spans after it move with the text.</summary>
		public IEditable Replace (int st, int en, ICharSequence value)
		{
			var insert = value?.ToString () ?? "";
			text = text.Substring (0, st) + insert + text.Substring (en);
			// Span flags are not consulted and no TextWatcher spans are notified, unlike Android,
			// where the inclusive or exclusive flags decide whether text at a span's edge joins it
			// and watchers hear of each change.
			var shift = insert.Length - (en - st);
			foreach (var span in spans) {
				if (span.Start >= en)
					span.Start += shift;
				if (span.End >= en)
					span.End += shift;
			}
			return this;
		}
	}

	[Register ("android/text/SpannableStringBuilder", DoNotGenerateAcw = true)]
	public partial class SpannableStringBuilder : SpannedText
	{
		public SpannableStringBuilder () : base ("") { }
		public SpannableStringBuilder (string text) : base (text) { }
		public SpannableStringBuilder (ICharSequence text) : base (text?.ToString ()) { }
	}

	[Register ("android/text/SpannableString", DoNotGenerateAcw = true)]
	public partial class SpannableString : SpannedText
	{
		/// <summary>
		/// This type inherits Append, Insert, Delete and Replace, so its text can change, unlike
		/// Android's SpannableString, whose text is fixed.
		/// </summary>
		public SpannableString (string source) : base (source) { }
		public SpannableString (ICharSequence source) : base (source?.ToString ()) { }
	}

	[Register ("android/text/InputFilter", "", "Android.Text.IInputFilterInvoker")]
	public partial interface IInputFilter : IJavaObject
	{
		ICharSequence FilterFormatted (ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
	}

	[Flags]
	public enum InputTypes
	{
		ClassText = 1,
		ClassNumber = 2,
		ClassPhone = 3,
		TextVariationEmailAddress = 32,
		TextFlagNoSuggestions = 524288,
	}

	[Register ("android/text/TextPaint", DoNotGenerateAcw = true)]
	public partial class TextPaint : Android.Graphics.Paint
	{
		public int [] DrawableState { get; set; }
		public TextPaint () { }
		public TextPaint (Android.Graphics.PaintFlags flags) : base (flags) { }
	}

	[Register ("android/text/TextUtils", DoNotGenerateAcw = true)]
	public partial class TextUtils : Java.Lang.Object
	{
		public static bool IsEmpty (string str) => string.IsNullOrEmpty (str);

		public static bool IsEmpty (ICharSequence str) => str == null || str.Length () == 0;

		[Register ("android/text/TextUtils$TruncateAt", DoNotGenerateAcw = true)]
		public sealed partial class TruncateAt : Java.Lang.Enum
		{
			readonly string name;
			TruncateAt (string name) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { this.name = name; }
			public static TruncateAt End { get; } = new TruncateAt ("END");
			public static TruncateAt Middle { get; } = new TruncateAt ("MIDDLE");
			public static TruncateAt Start { get; } = new TruncateAt ("START");
			public override string ToString () => name;
		}
	}
}

namespace Android.Text.Method
{
	[Register ("android/text/method/MovementMethod", "", "Android.Text.Method.IMovementMethodInvoker")]
	public partial interface IMovementMethod : IJavaObject
	{
	}

	[Register ("android/text/method/TransformationMethod", "", "Android.Text.Method.ITransformationMethodInvoker")]
	public partial interface ITransformationMethod : IJavaObject
	{
	}
}
