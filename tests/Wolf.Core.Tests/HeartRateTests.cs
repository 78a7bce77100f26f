using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway.DataObjects;
using MvvmCross.Platform;
using Pelrenia.Core.Ble.KnownTypes;
using Gatt = Pelrenia.Core.Ble.Connection;
using Shire.Core.Services;
using MvvmCross.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.InWorkout.HRZones;
using Wolf.Core.ViewModels.Settings.InWorkout;
using Xunit;
using ApiServerFixture = fenreVio.Api.Tests.ApiServerFixture;

namespace Wolf.Core.Tests
{
    /// <summary>
    /// Heart rate: the heart-rate zone screen shows the zones of the user's settings; a resting heart rate
    /// chosen in settings is saved and the zones follow it; one outside the list is refused; with no max heart rate of
    /// its own, a user's zones (the in-workout widget's) follow the birthday picked in the profile.
    /// </summary>
    public class HeartRateTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture server;

        public HeartRateTests(ApiServerFixture server) => this.server = server;

        [Fact]
        public async Task TheZonesComeFromTheUsersSettingsAndFollowANewRestingHeartRate()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));

            // runner: resting 58, max 188 -> zone 1 is 50-60 % of the 130 bpm reserve above rest.
            var zones = new MyHeartRateZoneViewModel(app.Settings, app.Api);
            await zones.LoadHeartRateSettings();
            Assert.Contains("58", zones.RestingHRvalue.Value);
            Assert.Contains("188", zones.MaxHRvalue.Value);
            Assert.Equal(123, zones.Zone1.Value.Zone.MinBpm);
            Assert.Equal(188, zones.Zone5.Value.Zone.MaxBpm);

            var me = await User.GetMe(app.Api);
            var resting = new SettingsRestingHRViewModel(app.Settings, app.Api);
            System.Text.Json.Nodes.JsonNode Stored() { lock (server.Store.Gate) return server.Store.User("u1")["heart_rate"]; }
            var before = Stored();
            resting.Init(await me.GetHeartRateSettings(app.Api));
            // Init's value is saved too (not awaited): waited for, so that it cannot land after the change below
            for (var tries = 0; tries < 200 && Stored() == before; tries++)
                await Task.Delay(100);
            resting.DoSetRestingHR("200");
            Assert.Equal(58, resting.SelectedHeartRateRest.Value.Bpm);

            resting.DoSetRestingHR("62");
            UserHeartRateSettings saved = null;
            for (var tries = 0; tries < 200 && saved?.RestingHeartRate != 62; tries++)
            {
                await Task.Delay(100);
                saved = await me.GetHeartRateSettings(app.Api, forceLocalRefresh: true);
            }
            Assert.Equal(62, saved.RestingHeartRate);
            await zones.LoadHeartRateSettings();
            Assert.Equal(125, zones.Zone1.Value.Zone.MinBpm);
        }

        [Fact]
        public async Task SmartHrTrainingIsSavedAfterTheProfileWasSaved()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("cyclist@example.com", "pedal-hard"));
            var training = new Wolf.Core.Services.PersonalTrainingSettings(app.Api);
            await training.RefreshUserSettings(false);
            // the profile's save (MyProfileViewModel.SaveUser): the signed-in user is read back from the cache
            await (await User.GetMe(app.Api)).Update(app.Api);
            await app.Api.InvalidateUserMemoryCache();

            training.ActivePulseEnabled = true;
            bool? saved = null;
            for (var tries = 0; tries < 50 && saved != true; tries++)
            {
                await Task.Delay(100);
                lock (server.Store.Gate)
                    saved = (bool?)server.Store.User("u2")["settings"]?["active_pulse"];
            }
            Assert.True(saved);
        }

        /// <summary>Units turned to standard in settings, then Smart HR Training turned on: the account keeps
        /// both (the training switches' save sent the settings the user held from before the units' change).</summary>
        [Fact]
        public async Task SmartHrTrainingTurnedOnAfterAUnitsChangeKeepsTheUnits()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("runner@example.com", "stride-4-miles"));
            var training = new Wolf.Core.Services.PersonalTrainingSettings(app.Api);
            await training.RefreshUserSettings(false);

            await new Wolf.Core.Services.SetUnitsService(app.Settings, null, app.Api).SetUnits(false);
            training.ActivePulseEnabled = true;
            bool? saved = null;
            for (var tries = 0; tries < 50 && saved != true; tries++)
            {
                await Task.Delay(100);
                lock (server.Store.Gate)
                    saved = (bool?)server.Store.User("u1")["settings"]?["active_pulse"];
            }
            Assert.True(saved);
            lock (server.Store.Gate)
                Assert.Equal("standard", (string)server.Store.User("u1")["settings"]["unit_system"]);
        }

        [Fact]
        public async Task WithNoMaxHeartRateSetTheZonesFollowTheBirthdayPickedInTheProfile()
        {
            var app = await App.Start(server.Url);
            Assert.Equal(fenreVio.Api.LoginResult.Success, await app.Api.Login("walker@example.com", "ten-thousand-steps"));
            var zones = new HRZoneMyZonesViewModel(app.Settings, app.Api);
            await zones.Init();
            var before = zones.Zone5.Value.Zone.MaxBpm;

            var picker = new DatePickerDialogViewModel(app.Settings, app.Api);
            picker.Init(new DatePickerDialogViewModel.NavObj { Year = 1960, Month = 5, Day = 1 });
            await ((MvxAsyncCommand)picker.Save).ExecuteAsync();
            await zones.Init();

            // 220 - age: walker born 1992-07-04, then 1960-05-01
            Assert.Equal(220 - (DateTime.Today.Year - 1992 - (DateTime.Today < new DateTime(DateTime.Today.Year, 7, 4) ? 1 : 0)), before);
            Assert.Equal(220 - (DateTime.Today.Year - 1960 - (DateTime.Today < new DateTime(DateTime.Today.Year, 5, 1) ? 1 : 0)), zones.Zone5.Value.Zone.MaxBpm);
        }

        /// <summary>In ActivePulse's scaling mode (Smart HR Training on, a strap connected) the HR widget's pages take a
        /// zone update as ActivePulse's (its warm-up counting down): they read the mode as RawBpn, a name the enum union added
        /// that the state machine never sets, and showed 'ActivePulse is off.'.</summary>
        [Fact]
        public async Task TheHrWidgetTakesActivePulsesScalingModeAsOn()
        {
            var app = await App.Start(server.Url);
            Mvx.RegisterSingleton<Wolf.Core.Services.IPersonalTrainingSettings>(new Wolf.Core.Services.PersonalTrainingSettings(app.Api) { ActivePulseEnabled = true });
            var zones = new System.Reactive.Subjects.Subject<HRZoneUpdate>();
            var training = DispatchProxy.Create<IHRTrainingService, ActivePulseMode>();
            ((ActivePulseMode)(object)training).Zones = zones;
            var widget = new HRZoneTargetBpmViewModel(app.Settings, training, DispatchProxy.Create<IWorkoutFeatureService, ActivePulseMode>(), app.Api, null);

            zones.OnNext(new HRZoneUpdate { TargetZone = new UserHeartRateZone(2, 136, 148) });
            for (var tries = 0; tries < 50 && !widget.TargetZoneText.Value.Contains("2"); tries++)
                await Task.Delay(100);
            Assert.Contains("2", widget.TargetZoneText.Value);
            Assert.Equal(WorkoutScaleState.Off, widget.ScaleState.Value);
            Assert.NotEqual(Wolf.Core.Resources.AppStrings.activepulse_off, widget.PulseStatusMessage.Value);
        }

        /// <summary>The feature service in ActivePulse's scaling mode (as its state machine answers) and the training service's zones.</summary>
        public class ActivePulseMode : DispatchProxy
        {
            public IObservable<HRZoneUpdate> Zones;

            protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
            {
                "get_WhenHRZoneDataChanged" => Zones,
                "IsScalingModeEnabled" => (ScalingMode)args[0] == ScalingMode.ActivePulse || (ScalingMode)args[0] == ScalingMode.SmartAdjust,
                _ => method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null
            };
        }

        /// <summary>With Smart HR Training on and no heart-rate monitor (the hand grips), ActivePulse's turn on leaves the
        /// workout in SmartAdjust's scaling, and the HR widget's ActivePulse page asks for a monitor: it read that mode as
        /// ZoneRange, a name the enum union added that the state machine never sets, and offered 'Enable ActivePulse' (which did nothing).</summary>
        [Fact]
        public async Task TheHrWidgetAsksForAMonitorWhenActivePulseIsOnWithoutOne()
        {
            var app = await App.Start(server.Url);
            Mvx.RegisterSingleton<Wolf.Core.Services.IPersonalTrainingSettings>(new Wolf.Core.Services.PersonalTrainingSettings(app.Api) { ActivePulseEnabled = true });
            var page = new EnableActivePulseViewModel(app.Settings, DispatchProxy.Create<IWorkoutFeatureService, SmartAdjustMode>());
            Assert.True(page.ActivePulseEnabledButOff.Value);
            Assert.False(page.ActivePulseDisabled.Value);
        }

        /// <summary>With no heart-rate settings of the user's (none signed in, as a built-in's guest), the HR widget's zones
        /// are the training service's defaults (max 185, resting 65), whose heart-rate reserve was left at zero: the zone updates
        /// carried it, and the widget's percentage page divides by it.</summary>
        [Fact]
        public async Task TheDefaultZonesCarryTheirHeartRateReserve()
        {
            var app = await App.Start(server.Url);
            var training = new HRTrainingService(Mvx.Resolve<IFeatureFlagManager>(), app.Api, DispatchProxy.Create<IWorkoutFeatureService, NoModeChange>(), null, null, null);
            var defaults = await training.CalculateDefaultHRSettings();
            Assert.Equal(185, defaults.MaxHeartRate);
            Assert.Equal(120, defaults.HeartRateReserve);
        }

        /// <summary>A chest strap's body sensor location is the value it reads (1, chest), not its read property bit.</summary>
        [Fact]
        public async Task AStrapsBodyLocationIsTheValueItReads()
        {
            T Part<T>(Guid id, object children = null, byte[] value = null) where T : class
            {
                var part = DispatchProxy.Create<T, Strap>();
                ((Strap)(object)part).Set(id, children, value);
                return part;
            }
            var location = Part<Gatt.ICharacteristic>(KnownCharacteristics.BodySensorLocation.Id, value: new byte[] { 1 });
            var measurement = Part<Gatt.ICharacteristic>(KnownCharacteristics.HeartRateMeasurement.Id);
            var service = Part<Gatt.IService>(KnownServices.HeartRate.Id, Task.FromResult(new List<Gatt.ICharacteristic> { location, measurement }));
            var device = Part<Gatt.IBleDevice>(Guid.NewGuid(), Task.FromResult(new List<Gatt.IService> { service }));
            using var connection = new Pelrenia.Core.HeartRate.HeartRateConnection(device, null);
            for (var tries = 0; tries < 100 && !connection.Initialized; tries++)
                await Task.Delay(50);
            Assert.True(connection.Initialized);
            Assert.Equal(Pelrenia.Core.HeartRate.HeartRateBodyLocation.Chest, connection.BodyLocation);
        }

        /// <summary>A connected heart-rate strap, its service or one of its characteristics (readable, its value given).</summary>
        public class Strap : DispatchProxy
        {
            Guid id;
            object children;
            byte[] value;

            public void Set(Guid id, object children, byte[] value) => (this.id, this.children, this.value) = (id, children, value);

            protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
            {
                "get_Id" => id,
                "get_State" => Gatt.DeviceState.Connected,
                "get_WhenStateChanged" => System.Reactive.Linq.Observable.Never<Gatt.DeviceState>(),
                "get_WhenDataChanged" => System.Reactive.Linq.Observable.Never<byte[]>(),
                "get_PropertiesRaw" => (int)Gatt.CharacteristicPropertyType.Read,
                "GetServices" or "GetCharacteristics" => children,
                "Read" => Task.FromResult(value),
                "StartUpdates" => Task.CompletedTask,
                _ => method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null
            };
        }

        /// <summary>The feature service of a workout, its mode not changing.</summary>
        public class NoModeChange : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
            {
                "get_WhenScalingModeChanged" => System.Reactive.Linq.Observable.Never<ScalingMode>(),
                "get_UserChangedMetric" => new System.Reactive.Subjects.Subject<Shire.Core.FitPro.Console.MetricChange.MetricType>(),
                _ => method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null
            };
        }

        /// <summary>The feature service in SmartAdjust's scaling mode, no heart-rate monitor connected.</summary>
        public class SmartAdjustMode : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
            {
                "IsScalingModeEnabled" => (ScalingMode)args[0] == ScalingMode.SmartAdjust,
                "get_WhenScalingModeChanged" => System.Reactive.Linq.Observable.Never<ScalingMode>(),
                _ => method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null
            };
        }
    }
}
