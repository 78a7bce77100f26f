/*
 * Checks that MergeLists.Merge brings an ObservableCollection in line with a new list, matching
 * items by a key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
		public void Merge_updates_the_same_collection_by_key()
		{
			var kept = new Item { Id = 1, Name = "old" };
			var target = new ObservableCollection<Item> { kept, new Item { Id = 2, Name = "gone" } };

			// Matched by Id: item 1 takes the new name, item 2 is removed because the new list
			// lacks it, and item 3 is added.
			MergeLists.Merge(target, new[] { new Item { Id = 1, Name = "new" }, new Item { Id = 3, Name = "added" } }, k => k.Id);

			Assert.Equal(new[] { "1:new", "3:added" }, Array.ConvertAll(new List<Item>(target).ToArray(), x => $"{x.Id}:{x.Name}"));
		}
	}
}
