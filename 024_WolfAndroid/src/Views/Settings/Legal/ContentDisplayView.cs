/*
 * Activity that shows one of three bundled legal HTML documents in a WebView, chosen by the view
 * model's WhatToDisplay. SetupView reads theme colors before loading content, because the HTML
 * pipeline uses them. DisplayContent reads the embedded file and may strip its anchors
 * (FilterLinks), may restyle paragraphs (SetFonts), swaps fixed hex colors for theme colors
 * (ChangeColors), then loads the result as base64 data. The toolbar back button is bound to
 * CloseViewModel.
 */
using System;
using Android.App;
using Android.Content.PM;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.Util;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Settings.Legal;
using String = Java.Lang.String;
using Object = Java.Lang.Object;
using Android.Webkit;
using Android.Graphics;
using System.Text.RegularExpressions;

namespace Wolf.Android.Views.Settings.Legal
{
	[Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.SensorLandscape, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.UiMode)]
	public class ContentDisplayView : BaseActivity<ContentDisplayViewModel>
	{

		/// <summary>
		/// Filled in SetupView before DisplayContent runs; ChangeColors and the tablet background
		/// read them.
		/// </summary>
		private Color backgroundColor;
		private Color textColor;
		private Color linkColor;


		protected override int LayoutResId
		{
			get
			{
				return
					!IsTablet
					? Resource.Layout.activity_settings_legal_content
					: Resource.Layout.activity_settings_legal_content_tablet;
			}
		}

		protected override void SetupView()
		{
			base.SetupView();

			// When the styled attributes exist, each color falls back to the matching resource
			// color only if its attribute is missing; otherwise the resource colors are used
			// directly.
			var attributes = ObtainStyledAttributes(Resource.Styleable.SettingsStyle);
			if (attributes != null)
			{
				backgroundColor = attributes.GetColor(Resource.Styleable.SettingsStyle_settings_color_windowBackground, (int)this.GetColorCompat(Resource.Color.fenrevio_white));
				textColor = attributes.GetColor(Resource.Styleable.SettingsStyle_settings_color_title, (int)this.GetColorCompat(Resource.Color.fenrevio_black));
				linkColor = attributes.GetColor(Resource.Styleable.SettingsStyle_settings_color_highlighted, (int)this.GetColorCompat(Resource.Color.fenrevio_blue));
			}
			else
			{
				backgroundColor = this.GetColorCompat(Resource.Color.fenrevio_white);
				textColor = this.GetColorCompat(Resource.Color.fenrevio_black);
				linkColor = this.GetColorCompat(Resource.Color.fenrevio_blue);
			}
			attributes?.Recycle();

			var settingsText = FindViewById<WebView>(Resource.Id.settingslegalcontent_text);

			// Any other display type loads nothing and leaves the toolbar title unchanged.
			switch (ViewModel.WhatToDisplay)
			{
				case ContentDisplayViewModel.DisplayType.MedicalDisclaimer:
					DisplayContent(settingsText, AppStrings.settings_legal_medicaldisclaimer_title, "MedicalDisclaimer.html");
					break;
				case ContentDisplayViewModel.DisplayType.SubscriptionTerms:
					DisplayContent(settingsText, AppStrings.settings_legal_subscription_title, "SubscriptionTerms.html");
					break;

				case ContentDisplayViewModel.DisplayType.Music:
					DisplayContent(settingsText, AppStrings.settings_legal_music_title, "MusicDisclaimer.html");
					break;
			}

			// On phones the WebView is transparent so the layout behind it shows through; on
			// tablets it takes the theme background.
			if (!ViewModel.IsTablet)
			{
				settingsText.SetBackgroundColor(Color.Transparent);
			}
			else
			{
				settingsText.SetBackgroundColor(backgroundColor);
			}
			var bindingSet = this.CreateBindingSet<ContentDisplayView, ContentDisplayViewModel>();
			bindingSet.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);
			bindingSet.Apply();
		}


		private void DisplayContent(WebView htmlContent, string title, string html)
		{
			Toolbar.TitleText = title;
			// The steps run inner to outer: load and filter, then fonts, then colors. Base64
			// encoding keeps characters such as '#' in the color values from being read as URL
			// syntax by LoadData.
			htmlContent.LoadData(ChangeColors(SetFonts(FilterLinks(html))).Base64Encode(), "text/html", "base64");
		}

		private string ChangeColors(string html)
		{
			// ToArgb yields AARRGGBB; for an opaque color ToHexString gives eight digits and
			// Substring(2) drops the alpha, e.g. opaque white 0xFFFFFFFF gives "ffffffff" and then
			// "#ffffff".
			html = html.Replace("#000000", "#" + Java.Lang.Integer.ToHexString(textColor.ToArgb()).Substring(2));
			html = html.Replace("#333333", "#" + Java.Lang.Integer.ToHexString(textColor.ToArgb()).Substring(2));
			// Replace is case-sensitive, so only this exact lowercase spelling of the link color
			// is swapped.
			html = html.Replace("#1155cc", "#" + Java.Lang.Integer.ToHexString(linkColor.ToArgb()).Substring(2));
			return html;
		}

		private string SetFonts(string html)
		{
			// Only bare "<p>" tags are restyled; paragraphs that already carry attributes keep
			// their own styling.
			if (ViewModel.IsStrengthMirror && ViewModel.WhatToDisplay == ContentDisplayViewModel.DisplayType.MedicalDisclaimer)
			{
				html = html.Replace("<p>", "<p style=\"font-family: ProximaNova-Regular; font-size: 16px; font-weight: normal; letter-spacing: 0.3px;line-height: 24px;\">");
			}
			return html;
		}

		private string FilterLinks(string html)
		{
			// The html argument is only a file name; prefixing it forms the embedded resource name
			// looked up in the assembly that holds ContentDisplayViewModel.
			var file = "Wolf.Core.Source.ViewModels.Settings.Legal.Content." + html;
			var text = Shire.Core.Util.EmbeddedResourceUtil.ReadEmbeddedResourceText(typeof(ContentDisplayViewModel), file);
			// In built-in mode, opening tags of the form <a href="..."> and every closing </a> are
			// removed, so link text remains as plain text.
			if (ViewModel.IsBuiltIn)
			{
				var regex1 = new Regex("<a\\s+href=\"(.*?)\">");
				var regex2 = new Regex("</a>");
				return regex2.Replace(regex1.Replace(text, ""), "");
			}
			else
			{
				return text;
			}
		}
	}
}
