/*
 * Drives a follow-message view model from in-app notification changes. The base presenter handles
 * each change first. Then adding a FollowNotificationData shows the follow message with that
 * notification's Id, and removing one dismisses it. FollowMessageViewModel is assigned from
 * outside and must be set before a follow notification arrives, because show and dismiss call it
 * without a null check.
 */
using System;
using MvvmCross.Core.ViewModels;
using Shire.Core.Services.InAppNotifications;

namespace Wolf.Core.ViewModels.InWorkout.Notifications;

public class CoachingNotificationsPresenterModel : BaseNotificationPresenterModel
{
    public override Action<NotificationData> OnShow { get; set; }
    public override Action<NotificationData> OnDismiss { get; set; }
    public override Type NotificationDataType => typeof(CoachingMessageNotificationData);

    public IFollowMessageViewModel FollowMessageViewModel { get; set; }

    #region Constructor

    public CoachingNotificationsPresenterModel(IInAppNotificationService inAppNotificationService) : base(inAppNotificationService)
    {
    }

    #endregion
    
    protected override void OnNotification((NotificationChangeType type, NotificationData data) notification)
    {
        base.OnNotification(notification);
        
        if (notification.type == NotificationChangeType.Add
            && notification.data is FollowNotificationData)
        {
            OnShowFollowMessage(notification.data.Id);
        }
        if (notification.type == NotificationChangeType.Remove
            && notification.data is FollowNotificationData)
        {
            OnDismissFollowMessage();
        }
    }

    private void OnShowFollowMessage(string guid)
    {
        FollowMessageViewModel.ShowMessage(guid);
    }
    private void OnDismissFollowMessage()
    {
        FollowMessageViewModel.DismissMessage();
    }
    
    /// <summary>
    /// Disposing dismisses any follow message still shown and drops the reference before the base
    /// presenter cleans up.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            FollowMessageViewModel?.DismissMessage();
            FollowMessageViewModel = null;
        }

        base.Dispose(disposing);
    }
}
