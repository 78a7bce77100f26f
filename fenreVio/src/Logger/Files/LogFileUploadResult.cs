/*
 * One uploaded file's name and the URL S3.UploadAsync returned for it.
 */
namespace fenreVio.Logger.Files
{
	public class LogFileUploadResult
	{
		public string FileName { get; set; }

		public string LogUrl { get; set; }
	}
}
