/*
 * Models an exercise movement with its gendered and celebrity image and video links. Movements
 * load either one at a time through the local cache or in bulk straight from the service. Get
 * serves a copy cached under the movement id. It calls FetchMovement, which wraps the service
 * request in DefaultPolicy, only when that entry is missing, expired or cleared by force.
 * MyMovements bypasses the cache entirely.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Polly;

namespace fenreVio.Api.DataObjects
{
	public class Movement : WebDataObject
	{
		/// <summary>
		/// Each gender and celebrity entry holds a list of image sets, whereas Video holds a single
		/// set per kind.
		/// </summary>
		public class Image
		{
			public class MaleImage
			{
				public string Original { get; set; }
				public string Thumbnail { get; set; }
				public string Vertical { get; set; }
				public string Website { get; set; }
			}

			public class FemaleImage
			{
				public string Original { get; set; }
				public string Thumbnail { get; set; }
				public string Vertical { get; set; }
				public string Website { get; set; }
			}

			public class CelebrityImage
			{
				public string Name { get; set; }
				public string Original { get; set; }
			}
			public List<MaleImage> Male { get; set; }
			public List<FemaleImage> Female { get; set; }
			public List<CelebrityImage> Celebrity { get; set; }
		}

		public class Video
		{
			public class MaleVideo
			{
				public string Android { get; set; }
				public string AndroidHigh { get; set; }
				public string AndroidLow { get; set; }
				public string Ipad { get; set; }
				public string IpadHigh { get; set; }
				public string IpadLow { get; set; }
				public string Original { get; set; }
			}

			public class FemaleVideo
			{
				public string Android { get; set; }
				public string AndroidHigh { get; set; }
				public string AndroidLow { get; set; }
				public string Ipad { get; set; }
				public string IpadHigh { get; set; }
				public string IpadLow { get; set; }
				public string Original { get; set; }
			}

			public class CelebrityVideo
			{
				public string Name { get; set; }
				public string Original { get; set; }
			}
			public MaleVideo Male { get; set; }
			public FemaleVideo Female { get; set; }
			public CelebrityVideo Celebrity { get; set; }
		}

		public string Id { get; set; }
		public string Title { get; set; }
		public string ShortTitle { get; set; }
		public string Description { get; set; }
		public Image ImageUrls { get; set; }
		public Video VideoUrls { get; set; }
		public List<string> TargetAreas { get; set; }
		public List<string> RequiredEquipment { get; set; }
		public string Type { get; set; }


		/// <summary>
		/// With force true the cached entry is removed first, so the following GetOrFetchObject has
		/// to go to the service. Otherwise a stored copy is returned until it expires.
		/// </summary>
		public static async Task<Movement> Get(IFenrevioApiService api, string id, bool force = false)
		{
			if (force)
			{
				await api.Cache.InvalidateObject<Movement>(id);
			}
			// A freshly fetched movement is stored with an absolute expiry 90 days from now.
			return await api.Cache.GetOrFetchObject(id, async () =>
			{
				return await FetchMovement(api, id);
			}, DateTimeOffset.Now.AddDays(90));
		}

		protected static async Task<Movement> FetchMovement(IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetMovement(id);
			});
		}

		/// <summary>
		/// The ids are sent as one comma-joined string, so ["a","b"] becomes "a,b". A null array
		/// sends null, and an empty array sends an empty string. These results are never cached.
		/// </summary>
		public static async Task<List<Movement>> MyMovements(IFenrevioApiService api, string[] ids)
		{
			var _ids = ids == null ? null : string.Join(",", ids);
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetMovements(_ids);
			});
		}
	}
}
