using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Pelrenia.Core.Console
{
    /// <summary>
    /// Holds the console the app works with and lets callers watch its values across console
    /// switches.
    /// </summary>
    public interface IFitnessConsoleManager
    {
        IFitnessConsole CurrentConsole { get; set; }
        IFitnessConsole PhysicalConsole { get; }
        IObservable<IFitnessConsole> WhenConsoleChanged { get; }
        IObservable<AnyFitnessValueChange> ObserveValue(FitnessValue value);
        IObservable<AnyFitnessValueChange> ObserveValues(params FitnessValue[] values);
    }

    public class FitnessConsoleManager : IFitnessConsoleManager
    {
        private readonly BehaviorSubject<IFitnessConsole> currentConsole = new BehaviorSubject<IFitnessConsole>(null);

        public IFitnessConsole CurrentConsole
        {
            get => currentConsole.Value;
            set
            {
                if (ReferenceEquals(currentConsole.Value, value)) return;
                currentConsole.OnNext(value);
            }
        }

        /// <summary>
        /// The current console when it is a real machine, otherwise null.
        /// </summary>
        public IFitnessConsole PhysicalConsole =>
            CurrentConsole is Pelrenia.Core.Mock.MockFitnessConsoleBase ? null : CurrentConsole;

        public IObservable<IFitnessConsole> WhenConsoleChanged => currentConsole.Skip(1);

        public IObservable<AnyFitnessValueChange> ObserveValue(FitnessValue value) => ObserveValues(value);

        /// <summary>
        /// Follows whichever console is current; a console switch moves the subscription over.
        /// </summary>
        public IObservable<AnyFitnessValueChange> ObserveValues(params FitnessValue[] values) =>
            currentConsole
                .Select(c => c?.WhenValueChanged ?? Observable.Empty<AnyFitnessValueChange>())
                .Switch()
                .Where(x => values.Contains(x.Type));
    }
}
