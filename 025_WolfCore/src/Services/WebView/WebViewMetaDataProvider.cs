using System.Linq;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
	public class WebViewMetaDataProvider : BaseWebViewDataProvider
	{
		public const string SchemeString = "meta";
		public const string AllKeysKeyString = "all-keys";

        readonly IWebViewDataService webViewDataService;

		public override string Scheme => SchemeString;

        public WebViewMetaDataProvider(IWebViewDataService webViewDataService)
		{
			this.webViewDataService = webViewDataService;
		}

		public override string[] GetAllSupportedKeys()
		{
			return new[]
			{
				AllKeysKeyString,
			};
		}

		public override Task<string> GetData(System.Uri uri)
		{
			var allKeys = webViewDataService
				.GetRegisteredProviders()
				.SelectMany(x => x.GetAllSupportedKeys().Select(y => $"{x.Scheme}://{y}"));
			return Task.FromResult(string.Join(", ", allKeys));
		}
	}
}
