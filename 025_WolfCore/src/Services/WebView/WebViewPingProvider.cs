/*
 * Returns fixed answers for test keys. The echo key returns the request path, error throws, null
 * returns a null result, and any other host, including "default-value", returns "pong".
 */
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
	public class WebViewPingProvider : BaseWebViewDataProvider
	{
		public const string SchemeString = "ping";
		public const string EchoKeyString = "echo";
		public const string ErrorKeyString = "error";
		public const string NullKeyString = "null";
		public const string AnyKeyString = "default-value";

		public override string Scheme => SchemeString;

		public override string[] GetAllSupportedKeys()
		{
			return new[]
			{
				EchoKeyString,
				ErrorKeyString,
				NullKeyString,
				AnyKeyString,
			};
		}

		/// <summary>
		/// This method is not async, so the error key throws directly at the call rather than
		/// inside a returned task.
		/// </summary>
		public override Task<string> GetData(System.Uri uri)
		{
			string result;

			switch (uri.Host)
			{
				case EchoKeyString:
					result = uri.PathAndQuery.TrimStart('/');
					break;
				case ErrorKeyString:
					throw new KeyNotSupportedException("Error key was requested");
				case NullKeyString:
					result = null;
					break;
				default:
					// This branch is also how "default-value" is answered, since that key has no
					// case of its own.
					result = "pong";
					break;
			}
			return Task.FromResult(result);
		}
	}
}
