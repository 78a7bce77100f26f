/*
 * Shows a dialog with an HTML-formatted title and footer, a subtitle bound to the view model, and
 * a QR code image generated from the view model's QR arguments. OnViewCreated looks up the four
 * views and then calls DoBindingSet, which needs all of them to be non-null. DoBindingSet styles
 * and fills the text, renders the QR bitmap once and applies the bindings. Only the subtitle is
 * bound, so later view-model changes do not redraw the title, footer or QR image.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using Wolf.Android.Util;
using static Shire.Android.FenrevioTypeface;

namespace Wolf.Android.Dialogs.Shop
{
    public class ShopQRCodeView : Wolf.Android.Views.BaseDialogFragment<Wolf.Core.ViewModels.Shop.ShopQRCodeViewModel>
    {
        private TextView ShopTitle;
        private TextView ShopSubTitle;
        private TextView ShopFooter;
        private ImageView QRCodeImage;

        /// <summary>
        /// Picks the compact layout on small screens; both layouts must contain the four view ids
        /// looked up in OnViewCreated, or FindViewById returns null and DoBindingSet fails.
        /// </summary>
        protected override int LayoutId => IsSmallScreenSize ? Resource.Layout.fragment_dialog_shop_qr_code_small : Resource.Layout.fragment_dialog_shop_qr_code;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            Dialog.Window?.SetBackgroundDrawableResource(Resource.Color.fragment_transparent_background);

            ShopTitle = view.FindViewById<TextView>(Resource.Id.shop_qr_code_title);
            ShopSubTitle = view.FindViewById<TextView>(Resource.Id.shop_qr_code_subtitle);
            ShopFooter = view.FindViewById<TextView>(Resource.Id.shop_qr_code_footer);
            QRCodeImage = view.FindViewById<ImageView>(Resource.Id.shop_qr_code_image);

            DoBindingSet();
        }

        private void DoBindingSet()
        {
            var set = this.CreateBindingSet<ShopQRCodeView, Core.ViewModels.Shop.ShopQRCodeViewModel>();

            // The typeface is set before the HTML text below is assigned; assigning TextFormatted
            // replaces only the text, so the typeface set here stays.
            ShopTitle.SetTypeface(GetCustomTypeface(Shire.Android.FenrevioTypeface.Type.ProximaSemibold), TypefaceStyle.BoldItalic);

            set.Bind(ShopSubTitle).For(x => x.Text).To(vm => vm.ShopSubTitle);

            // Html.FromHtml with flags exists only from API 24, so API 23 and below use the
            // single-argument overload.
            var isVersion23OrBelow = (int)Build.VERSION.SdkInt <= 23;
            ShopTitle.TextFormatted = (ICharSequence)(isVersion23OrBelow ? Html.FromHtml(Core.Resources.AppStrings.shop_qr_code_title) : Html.FromHtml(Core.Resources.AppStrings.shop_qr_code_title, FromHtmlOptions.ModeLegacy));
            ShopFooter.TextFormatted = (ICharSequence)(isVersion23OrBelow ? Html.FromHtml(Core.Resources.AppStrings.shop_qr_code_footer) : Html.FromHtml(Core.Resources.AppStrings.shop_qr_code_footer, FromHtmlOptions.ModeLegacy));

            QRCodeImage.SetImageBitmap(GetQrCodeImage());

            set.Apply();
        }

        private Bitmap GetQrCodeImage()
        {
            // Without a view model or QR arguments this returns null, and SetImageBitmap(null)
            // then leaves the image empty instead of throwing.
            if(ViewModel?.QrCodeArgs is null)
            {
                return null;
            }

            var barcodeWriter = new ZXing.Mobile.BarcodeWriter
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new ZXing.Common.EncodingOptions
                {
                    Width = ViewModel.QrCodeArgs.Width,
                    Height = ViewModel.QrCodeArgs.Height,
                    Margin = ViewModel.QrCodeArgs.Margin
                }
            };

            return barcodeWriter.Write(ViewModel.QrCodeArgs.Url);
        }
    }
}
