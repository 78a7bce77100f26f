/*
 * Publishes an observable of FatalRecovery values.
 */
using System;
using Shire.Core.Services.Fatality;

namespace Wolf.Core.Services
{
	public interface IFatalityHandler
	{
		IObservable<FatalRecovery> WhenFatalityRecovered { get; }
	}
}
