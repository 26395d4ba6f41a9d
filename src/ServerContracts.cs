namespace BackOfficeSDK
{
    /// <summary>
    /// A request to the DorberoId server; Send starts it and resolves with its outcome.
    /// </summary>
    internal interface IServerRequest<T>
    {
        IPromise<ServerResponse<T>> Send();
    }

    internal interface IServerRequestFactory
    {
        IServerRequest<TResp> CreateGetRequest<TResp>(string url);

        IServerRequest<TResp> CreatePostRequest<TReq, TResp>(string url, TReq postData);
    }

    /// <summary>
    /// isError on any failure; internalClientError only for a 4xx answer, with the server's code;
    /// data only on success.
    /// </summary>
    internal class ServerResponse<T>
    {
        public bool isError;

        public ErrorData internalClientError;

        public T data;
    }
}
