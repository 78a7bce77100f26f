/*
 * Holds a single integer rating value for a web data object.
 */
using Akavache;
using fenreVio.Api;
using fenreVio.Logger;
using Newtonsoft.Json;
using Splat;
using System.Linq.Expressions;

namespace fenreVio.Api.DataObjects
{
	public class Rating : WebDataObject
	{
		public int Value { get; set; }
	}
}
