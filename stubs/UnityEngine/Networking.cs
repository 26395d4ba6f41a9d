// Stand-in for the Unity engine (UnityEngine): UnityWebRequest and its handlers (UnityEngine.Networking), doing real HTTP with HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// One HTTP call. SendWebRequest runs it on another thread; the operation finishes (isDone,
    /// completed) in the first frame after the answer is in. With UnityHost.WebOrigin set, the call
    /// goes to that origin with the url's path and query.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient _client = new HttpClient(new SocketsHttpHandler
        {
            UseCookies = false,
            AllowAutoRedirect = true,
        })
        {
            Timeout = Timeout.InfiniteTimeSpan,
        };

        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private CancellationTokenSource _cancel;
        private volatile bool _aborted;
        private bool _sent;

        // The answer as the HTTP thread got it; copied to the public members when the frame
        // finishes the operation.
        private long _resultCode;
        private byte[] _resultData;
        private string _resultError;
        private bool _resultNetworkError;

        internal UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        /// <summary>
        /// Seconds; 0 means no limit.
        /// </summary>
        public int timeout { get; set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return !isNetworkError && responseCode >= 400; }
        }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        /// <summary>
        /// The body is postData URL-encoded, sent as application/x-www-form-urlencoded.
        /// </summary>
        public static UnityWebRequest Post(string url, string postData)
        {
            var request = new UnityWebRequest(url, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer() };
            byte[] body = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData));
            request.uploadHandler = new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" };
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Cannot set a request header with an empty name.");
            }
            // Unlike Unity, which throws if the request has already been sent or the value is
            // null, this stub accepts both: a null value becomes an empty string, and a header set
            // after SendWebRequest is stored but never sent, because BuildMessage has already run
            // by then.
            _headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            _headers.Add(new KeyValuePair<string, string>(name, value ?? ""));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its state cannot be changed.");
            }
            _sent = true;

            var operation = new UnityWebRequestAsyncOperation(this);
            _cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            HttpRequestMessage message = null;
            try
            {
                message = BuildMessage();
            }
            catch (Exception e) when (e is UriFormatException || e is ArgumentException || e is FormatException)
            {
                SetResult(0, null, "Malformed URL: " + e.Message, true);
                operation.httpFinished = true;
            }
            UnityHost.AddOperation(operation);
            if (message != null)
            {
                Task.Run(() => CallAsync(message, operation));
            }
            return operation;
        }

        /// <summary>
        /// Aborts a call still running; it then finishes as a network error.
        /// </summary>
        public void Dispose()
        {
            if (_cancel != null && !_cancel.IsCancellationRequested)
            {
                _aborted = true;
                _cancel.Cancel();
            }
        }

        private HttpRequestMessage BuildMessage()
        {
            var uri = new Uri(url);
            string origin = UnityHost.WebOrigin;
            if (!string.IsNullOrEmpty(origin))
            {
                var target = new Uri(origin);
                // Unlike Unity, which calls the url exactly as given, this stub swaps in the
                // WebOrigin's scheme, host and port when one is set, and keeps only the url's path
                // and query.
                uri = new UriBuilder(uri) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri;
            }

            var message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), uri);
            string contentType = null;
            foreach (KeyValuePair<string, string> header in _headers)
            {
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    contentType = header.Value;
                }
            }

            byte[] body = uploadHandler == null ? null : uploadHandler.data;
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
                message.Content.Headers.TryAddWithoutValidation("Content-Type",
                    contentType ?? uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (KeyValuePair<string, string> header in _headers)
            {
                if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        private async Task CallAsync(HttpRequestMessage message, UnityWebRequestAsyncOperation operation)
        {
            try
            {
                using (HttpResponseMessage response = await _client.SendAsync(message, _cancel.Token))
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
                    int code = (int)response.StatusCode;
                    string error = code >= 400
                        ? "HTTP/" + response.Version.Major + "." + response.Version.Minor + " " + code + " " + response.ReasonPhrase
                        : null;
                    SetResult(code, data, error, false);
                }
            }
            catch (OperationCanceledException)
            {
                SetResult(0, null, _aborted ? "Request aborted" : "Request timeout", true);
            }
            catch (HttpRequestException e)
            {
                SetResult(0, null, Describe(e), true);
            }
            catch (Exception e)
            {
                SetResult(0, null, e.Message, true);
            }
            finally
            {
                message.Dispose();
                operation.httpFinished = true;
            }
        }

        private static string Describe(HttpRequestException e)
        {
            if (e.InnerException is SocketException socket)
            {
                switch (socket.SocketErrorCode)
                {
                    case SocketError.HostNotFound:
                    case SocketError.NoData:
                    case SocketError.TryAgain:
                        return "Cannot resolve destination host";
                    case SocketError.ConnectionRefused:
                    case SocketError.HostUnreachable:
                    case SocketError.NetworkUnreachable:
                    case SocketError.TimedOut:
                        return "Cannot connect to destination host";
                }
            }
            return e.Message;
        }

        private void SetResult(long code, byte[] data, string error, bool networkError)
        {
            lock (UnityHost.Sync)
            {
                _resultCode = code;
                _resultData = data;
                _resultError = error;
                _resultNetworkError = networkError;
            }
        }

        // Called by the frame that finishes the operation.
        internal void TakeResult()
        {
            lock (UnityHost.Sync)
            {
                responseCode = _resultCode;
                error = _resultError;
                isNetworkError = _resultNetworkError;
                if (downloadHandler != null)
                {
                    downloadHandler.Receive(_resultData ?? Array.Empty<byte>());
                }
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal volatile bool httpFinished;

        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; }

        internal override bool IsReadyToFinish()
        {
            return httpFinished;
        }

        internal override void TakeResult()
        {
            webRequest.TakeResult();
        }
    }

    public abstract class UploadHandler
    {
        // The Content-Type sent when the request sets none.
        internal string contentType;

        public abstract byte[] data { get; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        private readonly byte[] _data;

        public UploadHandlerRaw(byte[] data)
        {
            _data = data;
        }

        public override byte[] data
        {
            get { return _data; }
        }
    }

    /// <summary>
    /// Keeps the response body.
    /// </summary>
    public class DownloadHandler
    {
        private byte[] _data = Array.Empty<byte>();

        public byte[] data
        {
            get { return _data; }
        }

        /// <summary>
        /// The body decoded as UTF-8.
        /// </summary>
        internal void Receive(byte[] bytes)
        {
            _data = bytes;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
