using System;
using System.Reactive;
using System.Reactive.Subjects;

namespace Wolf.Android.Hollywood
{
	/// <summary>
	/// The player's analytics on Android: the listeners fill <see cref="Storage"/> and raise what
	/// they saw through the Raise methods (the delegates their constructors take); the streaming
	/// video page's debug overlay subscribes to the three streams.
	/// </summary>
	public class AndroidMediaAnalyticsService
	{
		private readonly Subject<Unit> firstFrameRendered = new Subject<Unit>();
		private readonly Subject<AndroidNetworkActivityData> networkActivityHandled = new Subject<AndroidNetworkActivityData>();
		private readonly Subject<AndroidMediaAnalyticsData> analyticsDataUpdated = new Subject<AndroidMediaAnalyticsData>();

		public AndroidMediaAnalyticsStorage Storage { get; } = new AndroidMediaAnalyticsStorage();

		public IObservable<Unit> WhenFirstFrameRendered => firstFrameRendered;
		public IObservable<AndroidNetworkActivityData> WhenNetworkActivityHandled => networkActivityHandled;
		public IObservable<AndroidMediaAnalyticsData> WhenAnalyticsDataUpdated => analyticsDataUpdated;

		public void RaiseFirstFrameRendered() => firstFrameRendered.OnNext(Unit.Default);

		public void RaiseNetworkActivityHandled(AndroidNetworkActivityData activityData) => networkActivityHandled.OnNext(activityData);

		public void RaiseAnalyticsDataUpdated() => analyticsDataUpdated.OnNext(Storage.Data);
	}
}
