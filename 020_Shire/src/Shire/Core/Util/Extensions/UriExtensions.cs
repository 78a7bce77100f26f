using System;
using System.Collections.Generic;
using System.Linq;

namespace Shire.Core.Util.Extensions
{
    /// <summary>
    /// Page addresses of the web views: their base (no query, no fragment), their fragment, their query
    /// variables, and the key a held web view is stored under.
    /// </summary>
    public static class UriExtensions
    {
        /// <summary>
        /// The address as an absolute Uri, or null when it is not one.
        /// </summary>
        public static Uri CreateUrlSafe(this string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return null;
            return Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri) ? uri : null;
        }

        /// <summary>
        /// True for an absolute http or https address.
        /// </summary>
        public static bool IsValidUrl(this string url) =>
            url.CreateUrlSafe() is Uri uri && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);

        /// <summary>
        /// Scheme, host, port and path.
        /// </summary>
        public static string BaseUrl(this Uri uri) => uri?.GetLeftPart(UriPartial.Path);

        /// <summary>
        /// The fragment without its '#' and without a query written inside it; null when there is none.
        /// </summary>
        public static string GetUrlFragment(this Uri uri)
        {
            var fragment = uri?.Fragment?.TrimStart('#');
            if (string.IsNullOrEmpty(fragment))
                return null;
            var query = fragment.IndexOf('?');
            fragment = query >= 0 ? fragment.Substring(0, query) : fragment;
            return fragment.Length == 0 ? null : fragment;
        }

        /// <summary>
        /// Base address and fragment: the same page with other query values gives the same key.
        /// </summary>
        public static string WebviewHolderFactoryStoreKey(this Uri uri)
        {
            var fragment = uri.GetUrlFragment();
            return fragment == null ? uri.BaseUrl() : $"{uri.BaseUrl()}#{fragment}";
        }

        /// <summary>
        /// "name=value&amp;name2" (a null value gives the name alone).
        /// </summary>
        public static string BuildQueryStringFromVars(this IDictionary<string, string> vars, bool urlEncode = true)
        {
            if (vars == null)
                return string.Empty;
            string Encode(string s) => urlEncode ? Uri.EscapeDataString(s) : s;
            return string.Join("&", vars.Where(x => !string.IsNullOrEmpty(x.Key))
                .Select(x => x.Value == null ? Encode(x.Key) : $"{Encode(x.Key)}={Encode(x.Value)}"));
        }

        /// <summary>
        /// The address with these query variables merged into those it has (in its query or in its
        /// fragment), the fragment (the given one, else its own) placed before or after the query.
        /// </summary>
        public static Uri AppendOrReplaceQueryVars(this Uri uri, IDictionary<string, string> vars, MergeMode mergeMode = MergeMode.MergeReplacingExisting,
            bool urlEncode = true, string fragment = null, FragmentAppendMode fragmentAppendMode = FragmentAppendMode.AfterQueryString)
        {
            var existing = new Dictionary<string, string>();
            ParseQuery(uri.Query, existing);
            var ownFragment = uri.Fragment?.TrimStart('#') ?? string.Empty;
            var fragmentQuery = ownFragment.IndexOf('?');
            if (fragmentQuery >= 0)
                ParseQuery(ownFragment.Substring(fragmentQuery), existing);

            var merged = existing.MergeDictionaries(vars ?? new Dictionary<string, string>(), mergeMode);
            var query = merged.BuildQueryStringFromVars(urlEncode);
            query = query.Length == 0 ? string.Empty : "?" + query;

            fragment = (fragment ?? uri.GetUrlFragment())?.TrimStart('#');
            fragment = string.IsNullOrEmpty(fragment) ? string.Empty : "#" + fragment;

            var before = fragmentAppendMode == FragmentAppendMode.BeforeQueryString;
            return new Uri(uri.BaseUrl() + (before ? fragment + query : query + fragment));
        }

        static void ParseQuery(string query, IDictionary<string, string> into)
        {
            foreach (var part in (query ?? string.Empty).TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = part.IndexOf('=');
                var name = Uri.UnescapeDataString(eq >= 0 ? part.Substring(0, eq) : part);
                into[name] = eq >= 0 ? Uri.UnescapeDataString(part.Substring(eq + 1).Replace('+', ' ')) : null;
            }
        }
    }
}
