using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JsonFx.Json;
using UnityEngine;

namespace ObriTro
{
    /// <summary>
    /// Talks HTTP to the game's server at the address in the game's settings. Each call posts its
    /// request as JSON, with the session token, and hands the server's HttpResponse to the callback
    /// on the game's own frame; a server that cannot be reached answers CONNECTION_ERROR. A session the
    /// server no longer knows is dropped, so the next request asks for a new one.
    /// </summary>
    public class ServerService : MonoBehaviour
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public void Session(int kind, string refreshToken, BELRENEXAction callback)
        {
            Send("session", new { kind, refresh_token = refreshToken, player_key = GameUtility.GetGameStateManager().m_GB_DEFAULT.player_key }, callback);
        }

        public void BuyInAppPurchase(int kind, string productId, string receipt, string signature, BELRENEXAction callback)
        {
            Send("iap", new { kind, productid = productId, receipt, signature }, callback);
        }

        /// <summary>
        /// The content of one chapter, for its download.
        /// </summary>
        public void GetChapter(int chapter, BELRENEXAction callback)
        {
            Send("chapter", new { chapter }, callback);
        }

        private void Send(string path, object request, BELRENEXAction callback)
        {
            StartCoroutine(Post(path, JsonWriter.Serialize(request), callback));
        }

        private IEnumerator Post(string path, string json, BELRENEXAction callback)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, GameData.Settings.serverUrl + path);
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            request.Headers.Add("Session-Token", GameUtility.GetGameStateManager().m_GB_DEFAULT.session_token ?? string.Empty);
            Task<string> exchange = Exchange(request);
            while (!exchange.IsCompleted)
            {
                yield return null;
            }
            HttpResponse response;
            if (exchange.IsFaulted)
            {
                response = new HttpResponse();
                response.status_data.status_no = StatusCode.CONNECTION_ERROR;
                response.status_data.message = exchange.Exception.GetBaseException().Message;
            }
            else
            {
                response = JsonReader.Deserialize<HttpResponse>(exchange.Result);
            }
            if (response.status_data.status_no == StatusCode.INVALID_SESSION)
            {
                GameUtility.GetGameStateManager().m_GB_DEFAULT.session_token = null;
            }
            callback(response);
        }

        private static async Task<string> Exchange(HttpRequestMessage request)
        {
            using (HttpResponseMessage response = await client.SendAsync(request))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
