/*
 * Wraps a FenreVioProCommand as a queue item, exposing it untyped.
 */
using Shire.Core.FitPro.Equipment.Commands;

namespace Shire.Core.FitPro.Equipment.Communication
{
	public interface ICommandCommItem : ICommItem
	{
		FenreVioProCommand UntypedCommand { get; }
	}
}
