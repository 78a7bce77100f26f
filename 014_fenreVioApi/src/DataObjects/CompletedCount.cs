/*
 * Holds one count as a long, with no other members.
 */
namespace fenreVio.Api.DataObjects
{
    public class CompletedCount
    {
        public long Count { get; set; }
    }
}
