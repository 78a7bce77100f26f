/*
 * Declares web authentication from a start URL and a callback URL.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Wolf.Core.Services
{
    public interface IWebAuthenticatorService
    {
        Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl);
    }
}
