/*
 * Gives the REST classes two calls over one shared HttpClient: GetFile downloads a file's bytes,
 * and Send makes a request with optional content and reports success. A status outside 2xx gives
 * null or false without a log line; only exceptions are logged, with the path.
 */
using System;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;
using id.go.torlator.fenlerio.bbm.Helper;

namespace id.go.torlator.fenlerio.bbm.RestApi
{
    /// <summary>
    /// HTTP client of the office's REST server, whose address is ApiUrl in App.config. A failed
    /// call is logged and gives null or false.
    /// </summary>
    abstract class RestClient
    {
        /// <summary>
        /// Relative paths resolve against ApiUrl; if that setting is missing, new Uri throws on the
        /// class's first use.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["ApiUrl"]) };

        protected static async Task<byte[]> GetFile(string path)
        {
            try
            {
                using (var response = await Client.GetAsync(path))
                {
                    return response.IsSuccessStatusCode ? await response.Content.ReadAsByteArrayAsync() : null;
                }
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("REST", "GET", nameof(RestClient), path, e);
                return null;
            }
        }

        /// <summary>
        /// content is a factory, so the body, such as a file's bytes, is built inside try and a
        /// read failure is logged and gives false like a network error.
        /// </summary>
        protected static async Task<bool> Send(HttpMethod method, string path, Func<HttpContent> content = null)
        {
            try
            {
                using (var request = new HttpRequestMessage(method, path) { Content = content?.Invoke() })
                using (var response = await Client.SendAsync(request))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception e)
            {
                DebugHelper.ErrorLog("REST", method.Method, nameof(RestClient), path, e);
                return false;
            }
        }

        /// <summary>
        /// Escapes the name as one path segment: a space becomes %20 and / becomes %2F, so a name
        /// can't split the path.
        /// </summary>
        protected static string Name(string fileName)
        {
            return Uri.EscapeDataString(fileName);
        }
    }
}
