/*
 * Batches changes to an observable collection. AddRange, RemoveRange and ReplaceItems run their
 * per-item edits through ChangeRange, which mutes the base notifications while the edits run and
 * then raises Count, the indexer and one Reset. Single-item calls made outside ChangeRange notify
 * as usual.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace fenreVio.Collections
{
	/// <summary>
	/// An observable collection whose range changes raise one Reset notification instead of one
	/// per item.
	/// </summary>
	public class ImprovedObservableCollection<T> : ObservableCollection<T>
	{
		private bool suppressNotifications;

		public ImprovedObservableCollection()
		{
		}

		public ImprovedObservableCollection(IEnumerable<T> items)
			: base(items)
		{
		}

		public void AddRange(IEnumerable<T> items)
		{
			ChangeRange(() =>
			{
				foreach (var item in items)
				{
					Add(item);
				}
			});
		}

		public void RemoveRange(int index, int count)
		{
			ChangeRange(() =>
			{
				for (var i = 0; i < count; i++)
				{
					// Removes at the same index each time because later items shift down:
					// RemoveRange(2, 3) on a,b,c,d,e,f removes c, d and e.
					RemoveAt(index);
				}
			});
		}

		/// <summary>
		/// Replaces all items with the given ones.
		/// </summary>
		public void ReplaceItems(IEnumerable<T> items)
		{
			// Copies the input first, so a sequence built on this collection itself is read before
			// Clear empties it.
			var list = new List<T>(items);
			ChangeRange(() =>
			{
				Clear();
				foreach (var item in list)
				{
					Add(item);
				}
			});
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (!suppressNotifications)
			{
				base.OnCollectionChanged(e);
			}
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (!suppressNotifications)
			{
				base.OnPropertyChanged(e);
			}
		}

		private void ChangeRange(System.Action change)
		{
			suppressNotifications = true;
			try
			{
				change();
			}
			finally
			{
				// Cleared in finally so a throwing change does not leave notifications muted; the
				// notifications below are then skipped.
				suppressNotifications = false;
			}

			OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
			OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}
}
