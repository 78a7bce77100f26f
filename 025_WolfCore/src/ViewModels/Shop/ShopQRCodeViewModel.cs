/*
 * Dialog view model for a shop QR code screen; it exposes fixed title and subtitle strings and
 * passes on the dialog's arbitrary data when that data is a ShopQRCodeArbitraryData.
 */
using Wolf.Core.Services;
using MvvmCross.Core.ViewModels;
using Wolf.Core.ArbitraryData;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.Resources;
using static Wolf.Core.ViewModels.BaseViewModel;
using fenreVio.Logger;
using Wolf.Core.ControlModels;
using Wolf.Core.Util;

namespace Wolf.Core.ViewModels.Shop {
    public class ShopQRCodeViewModel : BaseDialogViewModel {
        public ShopQRCodeViewModel(ILocalSettings localSettings)
            : base(localSettings)
        {
        }


#region Public Properties

        /// <summary>
        /// The as cast gives null when ArbitraryData is null or of another type, so QrCodeArgs can
        /// be null.
        /// </summary>
        ShopQRCodeArbitraryData QrCodeArbitraryData => ArbitraryData as ShopQRCodeArbitraryData;

        public string ShopTitle => AppStrings.shop_qr_code_title;

        public string ShopSubTitle => AppStrings.shop_qr_code_subtitle;

        public ShopQRCodeArbitraryData QrCodeArgs => QrCodeArbitraryData;

#endregion

    }

}
