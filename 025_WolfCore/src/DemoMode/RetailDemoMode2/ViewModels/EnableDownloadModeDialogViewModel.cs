/*
 * Backs a dialog that asks whether to download demo mode content, offering two mutually exclusive
 * choices plus Confirm and Cancel. The handler arrives through ArbitraryData and must be set
 * before either button is used, since both call it. Download and SkipDownload keep the private
 * flag and both check states in step, and each enables Continue. Confirm passes the flag to the
 * handler and closes the dialog; Cancel tells the handler and closes.
 */
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Logger;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using System;

namespace Wolf.Core.DemoMode.RetailDemoMode2.ViewModels
{
	public class EnableDownloadModeDialogViewModel : BaseViewModel
	{
		private IDialogResultHandler handler;

		/// <summary>
		/// The value handed to the handler's Continue; it is true after construction because the
		/// constructor calls Download.
		/// </summary>
		private bool DownloadDemoMode = false;

		public string TitleText { get { return AppStrings.retail_demo_mode_download_prompt_title; } }
		public string MessageText { get { return AppStrings.retail_demo_mode_download_prompt_message; } }

		public string ConfirmButtonText { get { return AppStrings.retail_demo_mode_enter_prompt_continue.ToUpper(); } }
		public string CancelButtonText { get { return AppStrings.retail_demo_mode_enter_prompt_cancel.ToUpper(); } }

		public readonly IMvxCommand ConfirmCommand;
		public readonly IMvxCommand CancelCommand;

		public readonly IMvxCommand EnableDownloadCommand;
		public readonly IMvxCommand SkipDownloadCommand;

		public readonly INC<bool> EnabledDownloadChecked = new NC<bool>();
		public readonly INC<bool> SkipDownloadChecked = new NC<bool>();

		public readonly INC<bool> ContinueEnabled = new NC<bool>();

		public EnableDownloadModeDialogViewModel(ILocalSettings settings)
			: base(settings)
		{
			ConfirmCommand = new MvxCommand(DoConfirm);
			EnableDownloadCommand = new MvxCommand(Download);
			SkipDownloadCommand = new MvxCommand(SkipDownload);
			CancelCommand = new MvxCommand(DoCancel);
			ContinueEnabled.Value = false;
			// Preselects the download option, so the dialog opens with download checked and
			// Continue enabled.
			Download();
		}

		private void DoConfirm()
		{
			Log.Trace("Navigation", "User tapped confirm button: " + (ConfirmButtonText ?? "null string") + " (" + TitleText + ")", null);
			handler.Continue(DownloadDemoMode);
			DoClose();
		}
		private void DoCancel()
		{
			handler.Canceled();
			DoClose();
		}
		private void SkipDownload()
		{
			DownloadDemoMode = false;
			SkipDownloadChecked.Value = true;
			EnabledDownloadChecked.Value = false;
			ContinueEnabled.Value = true;
		}

		private void Download()
		{
			DownloadDemoMode = true;
			SkipDownloadChecked.Value = false;
			EnabledDownloadChecked.Value = true;
			ContinueEnabled.Value = true;
		}

		public override object ArbitraryData
		{
			get
			{
				return handler;
			}
			set
			{
				// A non-null value that does not implement IDialogResultHandler throws
				// InvalidCastException here.
				handler = (IDialogResultHandler)value;
			}
		}

		public interface IDialogResultHandler
		{
			void Continue(bool update);
			void Canceled();
		}
	}
}
