/*
 * Sends HTTP requests and turns their answers into ServerResponse values. Send creates a promise
 * and starts a coroutine on DorberoIdUnityComponent.Instance, so that object must exist first. The
 * coroutine builds the request through the subclass's CreateWebRequest, adds the User-Agent
 * header, waits for the answer and resolves the promise with the parsed outcome. The GET subclass
 * sends a plain GET; the POST subclass sends its data serialized as a UTF-8 JSON body.
 */
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace BackOfficeSDK
{
    internal class ServerGetRequest<TResp> : ServerRequest<TResp>
    {
        public ServerGetRequest(string url, string userAgent, ILogger logger)
            : base(url, userAgent, logger)
        {
        }

        protected override UnityWebRequest CreateWebRequest()
        {
            return UnityWebRequest.Get(url);
        }
    }

    internal class ServerPostRequest<TReq, TResp> : ServerRequest<TResp>
    {
        private readonly TReq _postData;

        public ServerPostRequest(string url, TReq postData, string userAgent, ILogger logger)
            : base(url, userAgent, logger)
        {
            _postData = postData;
        }

        protected override UnityWebRequest CreateWebRequest()
        {
            string body = JsonConvert.SerializeObject(_postData);
            Log("POST " + url + " " + body);

            // The raw upload handler set on the next line replaces the string body passed to Post
            // with the JSON bytes, and the Content-Type header is set to match.
            UnityWebRequest webRequest = UnityWebRequest.Post(url, UnityWebRequest.kHttpVerbPOST);
            webRequest.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
            webRequest.SetRequestHeader("Content-Type", "application/json");
            return webRequest;
        }
    }

    /// <summary>
    /// Runs the web request as a coroutine on the SDK's object. A network error or a 5xx sets
    /// isError; a 4xx also sets internalClientError from the body; a success sets data.
    /// </summary>
    internal abstract class ServerRequest<TResp> : IServerRequest<TResp>
    {
        private const string LOG_TAG = "DorberoId";

        protected readonly string url;
        private readonly string _userAgent;
        private readonly ILogger _logger;

        protected ServerRequest(string url, string userAgent, ILogger logger)
        {
            this.url = url;
            _userAgent = userAgent;
            _logger = logger;
        }

        public IPromise<ServerResponse<TResp>> Send()
        {
            Promise<ServerResponse<TResp>> promise = new Promise<ServerResponse<TResp>>();
            DorberoIdUnityComponent.Instance.StartCoroutine(SendCoroutine(promise));
            return promise;
        }

        protected abstract UnityWebRequest CreateWebRequest();

        protected void Log(string message)
        {
            // Request and response text reach the logger only in debug mode; network errors are
            // logged with LogError in either mode.
            if (DorberoIdDebug.IsEnabled())
            {
                _logger.Log(LOG_TAG, message);
            }
        }

        private IEnumerator SendCoroutine(Promise<ServerResponse<TResp>> promise)
        {
            ServerResponse<TResp> response = new ServerResponse<TResp>();
            using (UnityWebRequest webRequest = CreateWebRequest())
            {
                webRequest.SetRequestHeader("User-Agent", _userAgent);

                // The coroutine resumes here once the request completes, and Send has already
                // returned the still unresolved promise by then.
                yield return webRequest.SendWebRequest();

                // A network failure reads no body and leaves data and internalClientError null.
                if (webRequest.isNetworkError)
                {
                    response.isError = true;
                    _logger.LogError(LOG_TAG, url + " " + webRequest.error);
                }
                else
                {
                    string text = Encoding.UTF8.GetString(webRequest.downloadHandler.data);
                    Log(webRequest.responseCode + " " + url + " " + text);
                    if (webRequest.isHttpError)
                    {
                        response.isError = true;
                        // Only 4xx bodies are parsed as ErrorData, so a 404 with a JSON body fills
                        // internalClientError while a 503 leaves it null.
                        if (webRequest.responseCode >= 400 && webRequest.responseCode < 500)
                        {
                            response.internalClientError = JsonConvert.DeserializeObject<ErrorData>(text);
                        }
                    }
                    else
                    {
                        // Any status that is not an HTTP error, such as 200, has its body parsed
                        // as TResp into data.
                        response.data = JsonConvert.DeserializeObject<TResp>(text);
                    }
                }
            }

            // The promise resolves after the using block has disposed the request, carrying
            // whichever fields the branches above set.
            promise.Resolve(response);
        }
    }
}
