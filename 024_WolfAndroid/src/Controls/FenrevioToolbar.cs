/*
 * A Toolbar that inflates its own layout and turns a flags value, ToolbarItemType, into the
 * visibility and icons of its back button, title, logo, right buttons and equipment selector. Init
 * inflates the layout, InitViews finds the child views and builds visibilityMapping, and then the
 * styled attributes are applied through property setters. Those setters use the views and the
 * colours, so this order matters. The title is a TextSwitcher whose child views come from
 * TitleTextSwitcherFactory, and TitleStyle rebuilds those views with the current TextColor. The
 * ToolbarItems setter passes the previous value along, which lets the back button animate between
 * back and close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Runtime;
using Shire.Android.Controls;
using fenreVio.Extensions.Android;
using Wolf.Core.ControlModels;
using Android.Util;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Xamarin.Essentials;
using Shire.Android;
using AndroidX.AppCompat.Widget;

namespace Wolf.Android.Controls
{
	[Register("wolf.android.controls.FenrevioToolbar")]
	public class FenrevioToolbar : global::Android.Widget.Toolbar
	{            
		public ImageView BackButtonView { get; private set; }

		/// <summary>The back button (the name other screens use for BackButtonView).</summary>
		public ImageView BackButton => BackButtonView;
		public TextSwitcher TitleTextView { get; private set; }
		public ImageView LogoView { get; private set; }
		public Shire.Android.Controls.FenrevioTextView RightTextButton { get; private set; }
		public ImageView RightImageButton { get; private set; }
		public EquipmentSelectorButton EquipmentSelectorButton { get; private set; }

		protected virtual int LayoutResId => Resource.Layout.navigation_toolbar;

		private Animation titleInAnim, titleOutAnim;
		private bool isDisposed;
		private ToolbarItemType _toolbarItems;
		private ToolbarTitleStyle _titleStyle;
		private ToolbarRightButtonStyle _rightButtonStyle;

		public ToolbarItemType ToolbarItems
		{
			get { return _toolbarItems; }
			set
			{
				// The old value is kept so SetBackButtonResource can choose an animated transition
				// from it.
				var oldItems = _toolbarItems;
				_toolbarItems = value;
				SetItemsVisibility(oldItems, _toolbarItems);
			}
		}

		public ToolbarTitleStyle TitleStyle
        {
			get { return _titleStyle; }
			set
            {
				_titleStyle = value;
				SetTitleStyle(value);
            }
        }

		public ToolbarRightButtonStyle RightButtonStyle
        {
			get { return _rightButtonStyle; }
			set
            {
				_rightButtonStyle = value;
				SetRightButtonStyle(value);
            }
        }

		public bool AnimateTitleTransition { get; set; }

		public string TitleText 
		{ 
			get
            {
				return null;
            }
			set
            {
				// Before the layout is inflated there is no switcher, and a title set then is
				// dropped.
				if (TitleTextView == null)
					return;

				if (AnimateTitleTransition)
				{
					// The fade animations are loaded once and cached, each set to 200 ms. Later
					// titles reuse the same instances.
					if (titleInAnim == null || titleOutAnim == null)
					{
						titleInAnim = AnimationUtils.LoadAnimation(Context, global::Android.Resource.Animation.FadeIn);
						titleOutAnim = AnimationUtils.LoadAnimation(Context, global::Android.Resource.Animation.FadeOut);
						titleInAnim.Duration = 200;
						titleOutAnim.Duration = 200;
					}

					TitleTextView.InAnimation = titleInAnim;
					TitleTextView.OutAnimation = titleOutAnim;
				}
				else
				{
					// Clearing the animations makes SetText swap the title at once, with no fade
					// from the previous text.
					TitleTextView.InAnimation = null;
					TitleTextView.OutAnimation = null;
				}

				TitleTextView.SetText(value);
            }
        }

		public Color TextColor { get; set; }
		
		public Color AltTextColor { get; set; }

		public Color TintColor { get; set; }

		#region Properties
		/// <summary>
		/// Maps each single item flag to the view it shows. The back button and right image button
		/// are not listed here because they also need a drawable chosen.
		/// </summary>
		private readonly Dictionary<ToolbarItemType, View> visibilityMapping = new Dictionary<ToolbarItemType, View>();
		private readonly IReadOnlyDictionary<ToolbarItemType, int> backButtonDrawables = new Dictionary<ToolbarItemType, int>
		{
			{ ToolbarItemType.Back, Resource.Drawable.back_to_x },
			{ ToolbarItemType.Close, Resource.Drawable.ic_close_white_18dp }
		};
		private readonly IReadOnlyDictionary<ToolbarItemType, int> rightButtonDrawables = new Dictionary<ToolbarItemType, int>
		{
			{ ToolbarItemType.Info, Resource.Drawable.ic_info_outline_black_18dp },
			{ ToolbarItemType.Search, Resource.Drawable.ic_search_black_18dp }
		};

		#endregion

		#region Constructors

		// Added for Xamarin Android Resource files. See:
		// http://stackoverflow.com/questions/13782874/create-a-custom-view-in-android#comment71508607_13784094
		public FenrevioToolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public FenrevioToolbar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Init(context, attrs);
		}

		public FenrevioToolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Init(context, attrs);
		}

		public FenrevioToolbar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
			Init(context, attrs);
		}
		#endregion

        #region IDisposable
        protected override void Dispose(bool disposing)
		{
			if (isDisposed)
				return;
			if (disposing)
			{
				var titleTextSwitcherFactory = TitleTextView?.CurrentView;

				titleTextSwitcherFactory.DisposeSafe();

				TitleTextView = TitleTextView.DisposeSafe();
                BackButtonView = BackButtonView.DisposeSafe();
                LogoView = LogoView.DisposeSafe();
                RightTextButton = RightTextButton.DisposeSafe();
                RightImageButton = RightImageButton.DisposeSafe();
                EquipmentSelectorButton = EquipmentSelectorButton.DisposeSafe();

                titleInAnim = titleInAnim.DisposeSafe();
                titleOutAnim = titleOutAnim.DisposeSafe();

				TextColor = Color.Black;
				TintColor = Color.Black;
            }

			isDisposed = true;
			base.Dispose(disposing);
		}
        #endregion

        #region Methods
        /// <summary>
        /// The views must be found before the attributes are read, because the ToolbarItems,
        /// TitleStyle and RightButtonStyle setters act on them right away.
        /// </summary>
        protected virtual void Init(Context context, IAttributeSet attrs = null)
		{
			var inflater = LayoutInflater.From(context);
			inflater.Inflate(LayoutResId, this, true);

            InitViews();

			//Attributes
			var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.FenrevioToolbar);
			if (a != null)
			{
				// Both colours fall back to fenrevio_blue. They are set before the setters below
				// because SetItemsVisibility tints with TintColor, and the title factory and
				// Standard right-button style copy TextColor.
				TextColor = a.GetColor(Resource.Styleable.FenrevioToolbar_textColor, Context.GetColorCompat(Resource.Color.fenrevio_blue));
				TintColor = a.GetColor(Resource.Styleable.FenrevioToolbar_tintColor, Context.GetColorCompat(Resource.Color.fenrevio_blue));

				LogoView.SetImageDrawable(a.GetDrawable(Resource.Styleable.FenrevioToolbar_logoDrawable));

				ToolbarItems = (ToolbarItemType)a.GetInteger(Resource.Styleable.FenrevioToolbar_toolbarItems, (int)ToolbarItemType.None);
				TitleStyle = (ToolbarTitleStyle)a.GetInt(Resource.Styleable.FenrevioToolbar_titleStyle, (int)ToolbarTitleStyle.Light);
				RightButtonStyle = (ToolbarRightButtonStyle)a.GetInt(Resource.Styleable.FenrevioToolbar_rightButtonStyle, (int)ToolbarRightButtonStyle.Standard);

				if (a != null)
				{
					a.Recycle();
				}
			}

			OutlineProvider = ViewOutlineProvider.Bounds;
		}

		private void InitViews()
        {
			BackButtonView = FindViewById<ImageView>(Resource.Id.toolbarBackButton);
			TitleTextView = FindViewById<TextSwitcher>(Resource.Id.toolbarTitleText);
			LogoView = FindViewById<ImageView>(Resource.Id.toolbarLogo);
			EquipmentSelectorButton = FindViewById<EquipmentSelectorButton>(Resource.Id.equipmentSelectorButton);
			RightTextButton = FindViewById<Shire.Android.Controls.FenrevioTextView>(Resource.Id.toolbarRightButton);
			RightImageButton = FindViewById<ImageView>(Resource.Id.toolbarRightImageButton);
			SetupMapping();
		}

		private void SetupMapping()
		{
			visibilityMapping
				[ToolbarItemType.Text] = TitleTextView;
			visibilityMapping
				[ToolbarItemType.Logo] = LogoView;
			visibilityMapping
				[ToolbarItemType.RightButton] = RightTextButton;
			visibilityMapping
				[ToolbarItemType.Equipment] = EquipmentSelectorButton;
		}

		private void SetItemsVisibility(ToolbarItemType oldItems, ToolbarItemType newItems)
		{
			// The back button is shown if either Back or Close is in the flags. When hidden it is
			// made Invisible, not Gone, so it keeps its space and the title does not shift.
			var hasBackButton = backButtonDrawables.Keys.Any(x => newItems.HasFlag(x));
			
			if (hasBackButton)
            {
				BackButtonView.Visibility = ViewStates.Visible;
				SetBackButtonResource(oldItems, newItems);
            }
			else
            {
				BackButtonView.Visibility = ViewStates.Invisible;
            }

			// Each mapped view is shown if its flag is in newItems and removed with Gone
			// otherwise. For example, Back | Text shows the title and hides the logo, right text
			// button and equipment selector.
			foreach (var (key, value) in visibilityMapping)
			{
				if (value != null)
					value.Visibility = (newItems.HasFlag(key)) ? ViewStates.Visible : ViewStates.Gone;
			}

			var hasRightButton = rightButtonDrawables.Keys.Any(x => newItems.HasFlag(x));

			if(hasRightButton)
			{
				RightImageButton.Visibility = ViewStates.Visible;
				// This uses the first matching entry (Info, then Search).
				RightImageButton.SetImageResource(rightButtonDrawables.FirstOrDefault(x => newItems.HasFlag(x.Key)).Value);
				RightImageButton.SetColorFilter(TintColor, PorterDuff.Mode.SrcIn);
			}
			else
			{
				RightImageButton.Visibility = ViewStates.Invisible;
			}
		}

		/// <summary>
		/// Back to Close plays close_animated_vector and Close to Back plays back_animated_vector.
		/// Any other change takes the static drawable from backButtonDrawables with no animation.
		/// </summary>
		private void SetBackButtonResource(ToolbarItemType oldItems, ToolbarItemType newItems)
		{
			var drawableId = 0;

			// Animate to the new resources that exist as animated vectors
			if (oldItems.HasFlag(ToolbarItemType.Back) && newItems.HasFlag(ToolbarItemType.Close))
				drawableId = Resource.Drawable.close_animated_vector;
			else if (oldItems.HasFlag(ToolbarItemType.Close) && newItems.HasFlag(ToolbarItemType.Back))
				drawableId = Resource.Drawable.back_animated_vector;
			else
				drawableId = backButtonDrawables.FirstOrDefault(x => newItems.HasFlag(x.Key)).Value;

			BackButtonView.SetImageResource(drawableId);
			BackButtonView.SetColorFilter(TintColor, PorterDuff.Mode.SrcIn);

			// Only the animated vectors come back as AnimatedVectorDrawable, so Start runs just
			// for the back and close transitions.
			var animatedDrawable = BackButtonView.Drawable as global::Android.Graphics.Drawables.AnimatedVectorDrawable;

			if (animatedDrawable != null)
				animatedDrawable.Start();
		}

		private void SetTitleStyle(ToolbarTitleStyle titleStyle)
        {
			if (TitleTextView == null)
				return;

			// The shown text is read before RemoveAllViews so it can be set again on a view made
			// by the new factory.
			var textView = TitleTextView.CurrentView as AppCompatTextView;
			TitleTextView.RemoveAllViews();
			// The factory copies TextColor when it is created, so a later change to TextColor
			// reaches the title only after TitleStyle is set again.
			TitleTextView.SetFactory(new TitleTextSwitcherFactory(titleStyle, Context, TextColor));

			if (textView != null)
			{
				TitleTextView.SetText(textView.Text);
			}
		}

		private void SetRightButtonStyle(ToolbarRightButtonStyle buttonStyle)
        {
			if (RightTextButton == null)
				return;

			switch (buttonStyle)
            {
				// Standard uses the regular font and TextColor, and Action only switches to bold,
				// keeping the current colour. A style value with no case here leaves the button
				// unchanged.
				case ToolbarRightButtonStyle.Standard:
					RightTextButton.SetCustomTypeface(FenrevioTypeface.Type.Font.GetTypeface());
					RightTextButton.SetTextColor(TextColor);

					return;
				case ToolbarRightButtonStyle.Action:
					RightTextButton.SetCustomTypeface(FenrevioTypeface.Type.FontBold.GetTypeface());

					return;
				case ToolbarRightButtonStyle.Secondary:
					// Secondary reads two theme attributes: colorPrimary becomes the text colour
					// and primaryTextColor tints the secondary button background.
					TypedValue primaryColorValue = new TypedValue();

					Context.Theme.ResolveAttribute(Resource.Attribute.colorPrimary, primaryColorValue, true);

					Color primaryColor = new Color(primaryColorValue.Data);

					RightTextButton.SetTextColor(primaryColor);

					TypedValue textColorValue = new TypedValue();

					Context.Theme.ResolveAttribute(Resource.Attribute.primaryTextColor, textColorValue, true);

					Color textColor = new Color(textColorValue.Data);

					RightTextButton.BackgroundTintList = ColorStateList.ValueOf(textColor);
					RightTextButton.SetCustomTypeface(FenrevioTypeface.Type.FontBold.GetTypeface());
					RightTextButton.SetBackgroundResource(Resource.Drawable.fenrevio_button_secondary);

					return;
            }
        }
        #endregion

        #region TitleTextSwitcherFactory
        private class TitleTextSwitcherFactory : Java.Lang.Object, TextSwitcher.IViewFactory
        {
			private readonly ToolbarTitleStyle titleStyle;
			private readonly Context context;
			private readonly Color textColor;

			public TitleTextSwitcherFactory(ToolbarTitleStyle titleStyle, Context context, Color textColor)
            {
				this.titleStyle = titleStyle;
				this.context = context;
				this.textColor = textColor;
			}

			public View MakeView()
			{
				// Light gives the regular font. Any other style gives the bold font.
				var tf = titleStyle == ToolbarTitleStyle.Light ? FenrevioTypeface.Type.Font.GetTypeface() : FenrevioTypeface.Type.FontBold.GetTypeface();

				var textView = new AppCompatTextView(context)
				{
					Typeface = tf
				};
				// GetDimension returns pixels, so the size is applied in Px to avoid scaling it a
				// second time.
				textView.SetTextSize(ComplexUnitType.Px, context.Resources.GetDimension(Resource.Dimension.textSizeLarge));
				textView.SetTextColor(textColor);

				return textView;
			}
		}
        #endregion
	}

}
