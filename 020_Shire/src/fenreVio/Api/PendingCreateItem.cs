/*
 * Pairs a pending item, restricted to IPendingCreate types, with a string key.
 */
namespace fenreVio.Api
{
    public class PendingCreateItem<T> where T : IPendingCreate
    {
        public T PendingItem { get; set; }
        public string Key { get; set; }
    }
}
