// Stand-in for the Unity engine's web requests: a GET through HttpClient, which honours the
// http_proxy setting.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public static class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public static Task<string> Get(string url) => client.GetStringAsync(url);
    }
}
