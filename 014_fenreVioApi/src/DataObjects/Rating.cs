/*
 * Holds one integer rating value and adds no calls beyond those of WebDataObject.
 */
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Akavache;
using fenreVio.Api;
using fenreVio.Collections;
using fenreVio.Extensions;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class Rating : WebDataObject
    {
        public int Value { get; set; }
    }
}
