using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using fenreVio.Collections;
using Xunit;

namespace fenreVio.Tests
{
	public class CollectionsTests
	{
		class Item
		{
			public int Id { get; set; }
			public string Name { get; set; }
		}

		[Fact]
		public void Safe_helpers_treat_null_and_missing_as_empty()
		{
			List<string> none = null;
			Assert.Equal(0, none.CountSafe());
			Assert.True(none.IsNullOrEmpty());
			Assert.Null(new List<string> { "a" }.GetSafe(1));
			Assert.Equal(-1, new Dictionary<string, int>().GetValueSafely("x", -1));
			none.DoForEach(x => throw new InvalidOperationException());
		}

		[Fact]
		public void DoForEach_may_change_the_source_and_with_catchExceptions_goes_on_after_a_failure()
		{
			var list = new List<int> { 1, 2, 3 };
			list.DoForEach(x => list.Remove(x));
			Assert.Empty(list);

			var done = new List<int>();
			new[] { 1, 2, 3 }.DoForEach(x => { if (x == 2) throw new InvalidOperationException(); done.Add(x); }, true);
			Assert.Equal(new[] { 1, 3 }, done);
			Assert.Throws<InvalidOperationException>(() => new[] { 2 }.DoForEach(x => throw new InvalidOperationException()));
		}

		[Fact]
		public void Merge_updates_the_same_collection_by_key()
		{
			var kept = new Item { Id = 1, Name = "old" };
			var target = new ObservableCollection<Item> { kept, new Item { Id = 2, Name = "gone" } };

			MergeLists.Merge(target, new[] { new Item { Id = 1, Name = "new" }, new Item { Id = 3, Name = "added" } }, k => k.Id);

			Assert.Equal(new[] { "1:new", "3:added" }, Array.ConvertAll(new List<Item>(target).ToArray(), x => $"{x.Id}:{x.Name}"));
		}

		[Fact]
		public void Range_changes_raise_one_reset()
		{
			var collection = new ImprovedObservableCollection<int> { 1 };
			var events = new List<NotifyCollectionChangedAction>();
			collection.CollectionChanged += (s, e) => events.Add(e.Action);

			collection.AddRange(new[] { 2, 3 });
			collection.ReplaceItems(new[] { 7, 8, 9 });
			collection.RemoveRange(0, 2);

			Assert.Equal(new[] { 9 }, collection);
			Assert.Equal(new[] { NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Reset, NotifyCollectionChangedAction.Reset }, events);
		}
	}
}
