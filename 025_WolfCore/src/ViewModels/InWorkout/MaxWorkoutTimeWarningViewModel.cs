using System.Linq;
using System.Windows.Input;

using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;

using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.ViewModels.Dialogs.Tablet;

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Reactive.Linq;

using Wolf.Core.Services;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels.InWorkout
{
    public abstract class MaxWorkoutTimeWarningViewModel : ClubTabletFullScreenDialogViewModel
    {
        private IDisposable doneRunningSubscription;

        public MaxWorkoutTimeWarningViewModel(ILocalSettings localSettings, Shire.Core.Services.ICurrentConsoleService currentConsoleService)
            : base(localSettings)
        {
            try
            {
                doneRunningSubscription = currentConsoleService.ActiveConsole?
                                                                .WhenStateChanged
                                                                .Where(change => change.Current != Pelrenia.Core.Console.ConsoleState.Running)
                                                                .SubscribeWithErrorLogging(_ => Close(this));
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public ICommand Continue => new MvxCommand(DoContinue);

        public ICommand Cooldown => new MvxCommand(DoCooldown);

        public virtual string Title => AppStrings.club_workout_warning_title;

        public virtual string Subtitle { get; protected set; }

        public string CooldownButtonText
        {
            get
            {
                return workoutSettings?.WorkoutContainer?.WorkoutRunner?.CoolDown == null
                    ? AppStrings.in_workout_ble_end_workout
                    : AppStrings.club_workout_warning_cool_down.ToUpper();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            doneRunningSubscription?.Dispose();
            doneRunningSubscription = null;
            UnregisterChangeHandlers();
        }

        private void DoContinue()
        {
            Close(this);
        }

        private void DoCooldown()
        {
            Close(this);
            workoutSettings?.WorkoutContainer?.WorkoutRunner?.FinishWorkout(false);
        }

        [GeneratedCode("Processed by DependsOn.Fody", "1.0")]
        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            string propertyName = args.PropertyName;
        }

        [GeneratedCode("Processed by DependsOn.Fody", "1.0")]
        private void RegisterOnPropertyChanged()
        {
            PropertyChanged += HandlePropertyChanged;
        }

        [GeneratedCode("Processed by DependsOn.Fody", "1.0")]
        private void RegisterChangeHandlers()
        {
            RegisterOnPropertyChanged();
            RegisterIncChangedHandlers();
        }

        [GeneratedCode("Processed by DependsOn.Fody", "1.0")]
        private void UnregisterOnPropertyChanged()
        {
            PropertyChanged -= HandlePropertyChanged;
        }

        [GeneratedCode("Processed by DependsOn.Fody", "1.0")]
        private void UnregisterChangeHandlers()
        {
            UnregisterOnPropertyChanged();
            UnregisterIncChangedHandlers();
        }

        [GeneratedCode("Processed by DependsOn.Fody", "1.0")]
        private void RegisterIncChangedHandlers()
        {
        }

        [GeneratedCode("Processed by DependsOn.Fody", "1.0")]
        private void UnregisterIncChangedHandlers()
        {
        }
    }
}
