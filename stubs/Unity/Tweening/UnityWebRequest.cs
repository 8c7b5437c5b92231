// A stand-in for the Unity engine (not the engine): an HTTP request sent through System.Net.Http.HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>An HTTP request; SendWebRequest sends it in the background and the caller polls the operation.</summary>
    public class UnityWebRequest : IDisposable
    {
        /// <summary>The outcome of a request.</summary>
        public enum Result
        {
            /// <summary>Not finished yet.</summary>
            InProgress,
            /// <summary>A 2xx answer arrived.</summary>
            Success,
            /// <summary>No answer (refused, unreachable, timed out).</summary>
            ConnectionError,
            /// <summary>A non-2xx answer arrived.</summary>
            ProtocolError
        }

        /// <summary>The POST verb.</summary>
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> headers = new();
        private string url;
        private byte[] body;

        /// <summary>The HTTP verb.</summary>
        public string method { get; set; }

        /// <summary>Seconds before the request gives up; 0 waits without limit.</summary>
        public int timeout { get; set; }

        /// <summary>The outcome, set when the operation is done.</summary>
        public Result result { get; private set; }

        /// <summary>What went wrong, or null.</summary>
        public string error { get; private set; }

        /// <summary>A PUT request carrying <paramref name="bodyData"/>.</summary>
        public static UnityWebRequest Put(string uri, byte[] bodyData)
            => new UnityWebRequest { url = uri, body = bodyData, method = "PUT" };

        /// <summary>Sets a header (Content-Type goes on the body).</summary>
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>Starts sending; the returned operation is done when the answer or the error is in.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation(Send());

        private async Task Send()
        {
            result = Result.InProgress;
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (body != null)
                    message.Content = new ByteArrayContent(body);
                foreach (var h in headers)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var cts = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : Timeout.InfiniteTimeSpan);
                using var response = await client.SendAsync(message, cts.Token).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                    result = Result.Success;
                else
                {
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                    result = Result.ProtocolError;
                }
            }
            catch (OperationCanceledException)
            {
                error = "Request timeout";
                result = Result.ConnectionError;
            }
            catch (Exception e)
            {
                error = e.Message;
                result = Result.ConnectionError;
            }
        }

        /// <summary>Nothing to release.</summary>
        public void Dispose() { }
    }
}
