/*
 * Generic holder pairing an IPendingCreate item with a string key.
 */
namespace fenreVio.Api
{
    public class PendingCreateItem<T> where T : IPendingCreate
    {
        public T PendingItem { get; set; }

        public string Key { get; set; }
    }
}
