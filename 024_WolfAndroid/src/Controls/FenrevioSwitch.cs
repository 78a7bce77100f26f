using Android.Content;
using Android.Graphics;
using Android.Util;
using AndroidX.AppCompat.Widget;
using Shire.Android;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// Fenrevio switch.
    /// </summary>
    public class FenrevioSwitch : SwitchCompat
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FenrevioSwitch"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
        public FenrevioSwitch(Context context) : base(context)
		{
			// Code-only construction reads no XML attributes, so the switch starts in the default
			// typeface type.
			SetTypeface(FenrevioTypeface.GetCustomTypeface(default(FenrevioTypeface.Type)), TypefaceStyle.Normal);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FenrevioSwitch"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="attrs">Attrs.</param>
		public FenrevioSwitch(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			// Attribute-based construction reads the typeface type from the shared text view
			// styleable.
			Init(context, attrs);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FenrevioSwitch"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="attrs">Attributes.</param>
		/// <param name="defStyle">Def style.</param>
		public FenrevioSwitch(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
		{
			// defStyle is accepted but not passed to the base, so only attrs influence styling.
			Init(context, attrs);
		}

		/// <summary>
		/// Init the widget with the specified context and attributes.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="attrs">Attributes.</param>
		private void Init(Context context, IAttributeSet attrs)
		{
			var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.FenrevioTextView);
			// Index 0 of the styleable holds the typeface type, and it falls back to the default
			// type when the attribute is absent.
			SetTypeface(FenrevioTypeface.GetCustomTypeface((FenrevioTypeface.Type)a.GetInt(0, (int)default(FenrevioTypeface.Type))), TypefaceStyle.Normal);
			// The typed array must be recycled once it has been read.
			a.Recycle();
		}

		/// <summary>
		/// Sets the type face.
		/// </summary>
		/// <param name="typeFaceType">Type face type.</param>
		public void SetTypeface(FenrevioTypeface.Type typeFaceType)
		{
			// Typeface lookup is skipped in the layout editor.
			if (IsInEditMode)
				return;

			SetTypeface(typeFaceType.GetTypeface(), TypefaceStyle.Normal);
		}
    }
}
