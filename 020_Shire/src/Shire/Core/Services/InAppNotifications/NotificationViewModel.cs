/*
 * Base view model for a notification screen. Init and ReloadData fetch the notification's data
 * from the in-app notification service by guid, and DismissNotification asks the service to
 * dismiss it by Id. Subclasses get howlService to fetch coaching text.
 */
using System.Threading.Tasks;
using Shire.Core.ShireMvx;
using Shire.Core.Services.Howl;

namespace Shire.Core.Services.InAppNotifications
{
    public abstract class NotificationViewModel<TData> : ShireBaseViewModel
        where TData : NotificationData
    {
        private readonly IInAppNotificationService notificationService;
        protected readonly IHowlService howlService;

        public TData Data { get; set; }

        protected NotificationViewModel(IInAppNotificationService notificationService, IHowlService howlService)
        {
            this.notificationService = notificationService;
            this.howlService = howlService;
        }

        public virtual Task Init(string guid)
        {
            Data = notificationService.Get<TData>(guid);
            return Task.FromResult(0);
        }

        protected void ReloadData(string guid)
        {
            Data = notificationService.Get<TData>(guid);
        }

        public void DismissNotification()
        {
            // If Data is null, for example before Init, a null Id is passed to Dismiss.
            notificationService.Dismiss(Data?.Id);
        }
    }
}
