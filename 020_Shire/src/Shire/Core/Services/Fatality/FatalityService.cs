/*
 * Tracks fatal errors by exception type and tells subscribers when one is reported or cleared.
 * ReportFatalEvent records an event keyed by the exception's runtime type, enters the fatal state
 * and pushes the event. RecoverIfNeeded removes one recorded type and pushes a recovery, unless a
 * recorded event is permanent. Both methods share the event dictionary and the fatal flag. The
 * second interface is served from the same state through explicit members that map each
 * notification into its own event types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using fenreVio.Logger;
using System.Runtime.CompilerServices;

namespace Shire.Core.Services.Fatality {
	public class FatalEvent {
		public string Message { get; set; }
		public Type ExceptionType { get; }
		public bool IsPermanent { get; }

		public FatalEvent(string message, Type exceptionType, bool isPermanent) {
			this.Message = message;
			this.ExceptionType = exceptionType;
			this.IsPermanent = isPermanent;
		}
	}

	public class FatalityService : IFatalityService, Pelrenia.Core.Services.Fatality.IFatalityService {
		private const string Tag = nameof(FatalityService);
		private bool inFatalState = false;
		private readonly Subject<FatalEvent> whenFatalityHappened = new Subject<FatalEvent>();
		private readonly Subject<FatalRecovery> whenFatalityRecovered = new Subject<FatalRecovery>();
		/// <summary>
		/// Keyed by exact runtime type, so a derived exception is a separate entry from its base
		/// type. Reporting the same type again replaces the earlier event.
		/// </summary>
		private readonly Dictionary<Type, FatalEvent> fatalEvents = new Dictionary<Type, FatalEvent>();

		public IObservable<FatalEvent> WhenFatalityHappened => whenFatalityHappened;

		public IObservable<FatalRecovery> WhenFatalityRecovered => whenFatalityRecovered;

		// The console layer (Pelrenia's FitPro adapters) reports to the same service through its own interface.
		IObservable<Pelrenia.Core.Services.Fatality.FatalEvent> Pelrenia.Core.Services.Fatality.IFatalityService.WhenFatalityHappened =>
			System.Reactive.Linq.Observable.Select(whenFatalityHappened, x => new Pelrenia.Core.Services.Fatality.FatalEvent(x.Message, x.ExceptionType, x.IsPermanent));
		IObservable<Pelrenia.Core.Services.Fatality.FatalRecovery> Pelrenia.Core.Services.Fatality.IFatalityService.WhenFatalityRecovered =>
			System.Reactive.Linq.Observable.Select(whenFatalityRecovered, x => new Pelrenia.Core.Services.Fatality.FatalRecovery(x.ExceptionTypeToRecover, x.Message));
		bool Pelrenia.Core.Services.Fatality.IFatalityService.InFatalState => inFatalState;
		/// <summary>
		/// The caller is passed on explicitly, so the log names the original caller rather than
		/// this method.
		/// </summary>
		void Pelrenia.Core.Services.Fatality.IFatalityService.ReportFatalEvent(Exception exception, string displayMessage, bool isPermanent, string caller, bool sendToAnalytics) =>
			ReportFatalEvent(exception, displayMessage, isPermanent, caller);

		public void ReportFatalEvent(Exception exception, string displayMessage = null, bool isPermanent = false, [CallerMemberName] string caller = null) {
			// A null exception throws here, before any state changes.
			var exceptionType = exception.GetType();
			var fatalEvent = new FatalEvent(displayMessage, exceptionType, isPermanent);
			fatalEvents[exceptionType] = fatalEvent;
			// State is updated before OnNext, so subscribers running synchronously already see the
			// fatal state and the recorded event.
			inFatalState = true;

			Log.Fatal(Tag, $"At {DateTime.Now} {nameof(FatalityService)}.{nameof(ReportFatalEvent)} from {caller}", exception);
			whenFatalityHappened.OnNext(fatalEvent);
		}

		public void RecoverIfNeeded(Type exceptionTypeToRecover, string message, [CallerMemberName] string caller = null) {
			if(!inFatalState) {
				return;
			}
			// One permanent event blocks recovery of every type, including non-permanent ones.
			if(fatalEvents.Any(x => x.Value.IsPermanent)) {
				return;
			}
			// A type that was never reported, or was already recovered, emits nothing.
			if(fatalEvents.ContainsKey(exceptionTypeToRecover)) {
				// Leaves the fatal state only once no events of any type are still recorded.
				Log.Trace(Tag, $"At {DateTime.Now} {nameof(FatalityService)}.RecoverFromFatalityEvent from {caller}, Message: {message}");
				fatalEvents.Remove(exceptionTypeToRecover);
				inFatalState = fatalEvents.Count > 0;
				whenFatalityRecovered.OnNext(new FatalRecovery(exceptionTypeToRecover, message));
			}
		}
	}

	public class FatalRecovery {
		public string Message { get; }
		public Type ExceptionTypeToRecover { get; }

		public FatalRecovery(Type exceptionTypeToRecover, string message) {
			this.ExceptionTypeToRecover = exceptionTypeToRecover;
			this.Message = message;
		}
	}
}
