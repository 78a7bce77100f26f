using System;
using System.IO;
using System.Threading.Tasks;

namespace fenreVio.Aws.Core
{
	/// <summary>
	/// The log bucket. There is no S3 here: this plain stand-in of the storage service keeps each
	/// uploaded object as a file under <see cref="BucketPath"/> and answers its file URL.
	/// </summary>
	public static class S3
	{
		/// <summary>
		/// Where uploaded objects are kept; a folder in the temp directory unless set.
		/// </summary>
		public static string BucketPath { get; set; } = Path.Combine(Path.GetTempPath(), "fenreVio-s3");

		/// <summary>
		/// Takes the credentials as the app holds them; the folder-backed bucket needs none, so they
		/// are neither kept nor decoded.
		/// </summary>
		public static void Initialize(string key, string secret)
		{
		}

		/// <summary>
		/// Stores the content under the object key and returns the object's URL.
		/// </summary>
		public static async Task<string> UploadAsync(string objectKey, Stream content)
		{
			if (string.IsNullOrWhiteSpace(objectKey))
			{
				throw new ArgumentException("An object key is required", nameof(objectKey));
			}

			var path = Path.GetFullPath(Path.Combine(BucketPath, objectKey.TrimStart('/')));
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (var target = File.Create(path))
			{
				await content.CopyToAsync(target).ConfigureAwait(false);
			}

			return new Uri(path).AbsoluteUri;
		}
	}
}
