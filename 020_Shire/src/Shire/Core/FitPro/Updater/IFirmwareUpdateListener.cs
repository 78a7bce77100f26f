/*
 * Callbacks during a firmware upload: events, progress as a float, and errors.
 */
using Shire.Core.RenneRix.Updater;

namespace Shire.Core.FitPro.Updater
{
	public interface IFirmwareUpdateListener
	{
		void OnUpdateEvent(FirmwareUploader.UpdateEvent updateEvent);

		void OnUploadProgress(float progress);

		void OnError(FirmwareUploader.UpdateError updateError);
	}
}
