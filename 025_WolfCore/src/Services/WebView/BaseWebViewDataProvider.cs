/*
 * Abstract base that leaves the scheme, the URI-based data lookup and the supported key list to
 * subclasses.
 */
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
	public abstract class BaseWebViewDataProvider : IWebViewDataProvider
	{
		public abstract string Scheme { get; }
		public abstract Task<string> GetData(Uri uri);
		public abstract string[] GetAllSupportedKeys();
	}
}
