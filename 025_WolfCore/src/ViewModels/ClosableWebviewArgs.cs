/*
 * Plain holder for a URL string and a log tag string.
 */
using Newtonsoft.Json;

namespace Wolf.Core.ViewModels
{
	public class ClosableWebviewArgs
	{
		public string Url { get; set; }
		public string LogTag { get; set; }
	}
}
