/*
 * Builds the concrete GET and POST request objects behind IServerRequestFactory, giving each one
 * the SDK user-agent string and the logger current at creation. The methods are explicit interface
 * implementations, so they can be called only through an IServerRequestFactory reference.
 */
namespace BackOfficeSDK
{
    internal class DorberoIdServerRequestFactory : IServerRequestFactory
    {
        public DorberoIdServerRequestFactory()
        {
        }

        IServerRequest<TResp> IServerRequestFactory.CreateGetRequest<TResp>(string url)
        {
            return new ServerGetRequest<TResp>(url, DorberoIdConstants.GetUserAgentString(), DorberoIdDebug.currentLogger);
        }

        IServerRequest<TResp> IServerRequestFactory.CreatePostRequest<TReq, TResp>(string url, TReq postData)
        {
            return new ServerPostRequest<TReq, TResp>(url, postData, DorberoIdConstants.GetUserAgentString(), DorberoIdDebug.currentLogger);
        }
    }
}
