/*
 * Uses an underscore separator, so "FooBar" serializes as "foo_bar".
 */
namespace fenreVio.Api.Support
{
   public class SnakeCasePropertyNamesContractResolver : DelimiterSeparatedPropertyNamesContractResolver
   {
      public SnakeCasePropertyNamesContractResolver()
                  : base(separator: '_')
      {
      }
   }
}
