/*
 * Drives one FitPro2 console through the USB adapter. When the adapter's connection is ready,
 * Initialize runs on the thread pool: it pages in the supported features, asks for each
 * product-info item, subscribes to all features, and then publishes the console info. Reads and
 * writes are sent only for features found during that step, addressed to Device.Main. Values
 * themselves are held by basicInfo, which both GetValueAsync and GetMostRecentValue return from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.FitPro2.Core.Commands;
using Pelrenia.FitPro2.Core.Communication;
using Pelrenia.FitPro2.Core.DataObjects;
using Pelrenia.FitPro2.Core.Features;
using Pelrenia.FitPro2.Core.Responses;
using Pelrenia.FitPro2.Core.Responses.DataObjects;
using Pelrenia.FitPro2.Core.Utils;

namespace Pelrenia.FitPro2.Core
{
    /// <summary>
    /// A FitPro2 console. Once the connection is up it asks for the supported features and the
    /// product info, subscribes to every feature, and from then on keeps the values the events
    /// bring; writes go out feature by feature.
    /// </summary>
    internal class FitPro2Console : FenreVioPro2Console
    {
        /// <summary>
        /// Every request this class builds is addressed to the Main device.
        /// </summary>
        private const string Tag = "FitPro2";
        private const Device Target = Device.Main;

        private readonly FitProUsbConsoleCommunicationAdapter adapter;
        private readonly FitPro2ConsoleBasicInfo basicInfo;
        /// <summary>
        /// Filled only by Initialize. Until it finishes, FeatureIdSupported is false for every id
        /// and SetValueAsync returns false.
        /// </summary>
        private readonly HashSet<FeatureId> features = new HashSet<FeatureId>();
        private readonly Subject<IConsoleInfo> whenConsoleInitialized = new Subject<IConsoleInfo>();
        private readonly IDisposable initializedSub;

        public IConsoleInfo ConsoleInfo { get; private set; }
        public IConsoleBasicInfo LatestBasicInfo => basicInfo;
        public bool IsInitialized { get; private set; }
        public IObservable<IConsoleInfo> WhenConsoleInitialized => whenConsoleInitialized;
        public IObservable<AnyFitnessValueChange> WhenValueChanged => basicInfo.WhenValueChanged;
        public IList<FitnessValue> ReadableTypes { get; private set; } = new List<FitnessValue>();
        public IList<FitnessValue> WritableTypes { get; private set; } = new List<FitnessValue>();

        public FitPro2Console(FitProUsbConsoleCommunicationAdapter adapter, FitPro2ConsoleBasicInfo basicInfo,
            IFitnessConsoleManager fitnessConsoleManager)
        {
            this.adapter = adapter;
            this.basicInfo = basicInfo;

            // If the connection is already initialized, Observable.Return fires during
            // construction. Otherwise the subscription waits for the first true, and Take(1)
            // ensures Initialize starts only once.
            initializedSub = adapter.Connection.Initialized
                ? Observable.Return(true).Subscribe(_ => Task.Run(Initialize))
                : adapter.Connection.WhenInitialized.Where(x => x).Take(1).Subscribe(_ => Task.Run(Initialize));
        }

        public bool FeatureIdSupported(FeatureId featureId) => features.Contains(featureId);

        private async Task Initialize()
        {
            try
            {
                // The feature list comes in pages; an empty page ends it.
                while (true)
                {
                    var page = await adapter.Send(RequestFactory.GetFeatures(Target), x => x is FeaturesResponse).ConfigureAwait(false) as FeaturesResponse;
                    // The loop ends on a missing reply, an empty page, or a page whose ids are all
                    // already known; the last check stops a repeated page from looping forever.
                    if (page == null || page.Payload.Count == 0 || page.Payload.All(features.Contains)) break;
                    features.UnionWith(page.Payload);
                }

                var productInfo = new ProductInfo();
                // One request goes out per ProductInfoType value. The reply predicate matches the
                // InfoType, so an answer for another type is not taken as this one.
                foreach (ProductInfoType type in Enum.GetValues(typeof(ProductInfoType)))
                {
                    var reply = await adapter.Send(RequestFactory.GetProductInfo(Target, type),
                        x => x is ExtendedResponse e && e.Payload.ExtendedInfo is ExtendedProductInfo p && p.InfoType == type).ConfigureAwait(false) as ExtendedResponse;
                    var info = (reply?.Payload.ExtendedInfo as ExtendedProductInfo)?.Info;
                    switch (type)
                    {
                        // A missing model name becomes an empty string, while a missing serial
                        // number or software version stays null.
                        case ProductInfoType.ModelName: productInfo.ModelName = info ?? string.Empty; break;
                        case ProductInfoType.SerialNumber: productInfo.SerialNumber = info; break;
                        case ProductInfoType.SoftwareVersion: productInfo.SoftwareVersion = info; break;
                        // A part number that doesn't parse becomes 0; for example, "12345" gives
                        // 12345, and null or "A1" gives 0.
                        case ProductInfoType.SoftwarePartNumber: productInfo.SoftwarePartNumber = int.TryParse(info, out var n) ? n : 0; break;
                    }
                }

                // The acknowledge reply is awaited but not inspected, so start-up goes on even if
                // the subscribe was not accepted.
                await adapter.Send(RequestFactory.Subscribe(Target, features), x => x is AcknowledgeResponse).ConfigureAwait(false);

                // Unknown is dropped from the readable list, so ids such as SystemError add
                // nothing to it. Distinct collapses ids that share a fitness value.
                ReadableTypes = features.Select(x => x.ToFitnessValue()).Where(x => x != FitnessValue.Unknown).Distinct().ToList();
                WritableTypes = features.Where(x => !x.IsReadOnly()).Select(x => x.ToFitnessValue()).Distinct().ToList();

                ConsoleInfo = new ConsoleInfo(this, productInfo);
                // IsInitialized is set before OnNext, so a subscriber reacting to the event
                // already sees true.
                IsInitialized = true;
                whenConsoleInitialized.OnNext(ConsoleInfo);
            }
            catch (Exception e)
            {
                // After a failure IsInitialized stays false and WhenConsoleInitialized never
                // emits; nothing retries.
                Log.Error(Tag, "Console start-up failed", e);
            }
        }

        public async Task<object> GetValueAsync(FitnessValue type)
        {
            // The writable id is preferred; for example, WorkoutMode is read through whichever of
            // WorkoutState or SystemMode is not read-only.
            var feature = type.ToWritableFeatureId() ?? type.ToFeatureId();
            // For an unsupported feature no request is sent, and the cached value is returned as
            // is.
            if (feature.HasValue && features.Contains(feature.Value))
                await adapter.Send(RequestFactory.Read(Target, feature.Value),
                    x => x is EventResponse e && e.Payload.FeatureId == feature.Value).ConfigureAwait(false);
            return basicInfo.GetValue(type);
        }

        public object GetMostRecentValue(FitnessValue type) => basicInfo.GetValue(type);

        public async Task<bool> SetValueAsync(FitnessValue type, object value)
        {
            var feature = type.ToWritableFeatureId();
            if (feature == null || !features.Contains(feature.Value))
                return false;

            var converter = feature.Value.GetConverter();
            // Values of another IConvertible type are coerced to the converter's type. For
            // example, a double 2.5 sent to an int feature becomes 2, and 3.0 becomes 3.
            if (value is ConsoleState state && feature == FeatureId.WorkoutState)
                value = state.ToWorkoutState();
            else if (value != null && value.GetType() != converter.DataType && value is IConvertible)
                value = Convert.ChangeType(value, converter.DataType);

            var reply = await adapter.Send(RequestFactory.Write(Target, feature.Value, converter.DataToFloat(value)),
                x => x is AcknowledgeResponse || x is ErrorResponse).ConfigureAwait(false);
            // An ErrorResponse, or any other reply the adapter hands back, gives false.
            return reply is AcknowledgeResponse;
        }

        /// <summary>
        /// Fire-and-forget: the task is not awaited, so both the result and any exception are lost.
        /// </summary>
        public void SetValue(FitnessValue type, object value) => SetValueAsync(type, value);

        public void Dispose()
        {
            // The subscription is disposed first, so a connection that initializes later cannot
            // start Initialize against a disposed adapter.
            initializedSub.Dispose();
            adapter.Dispose();
        }
    }
}
