/*
 * Result of obtaining a service token, with readonly fields set only through the static factories.
 * Success carries a token and a social SDK error carries an error code. Canceled, network and
 * internal errors carry neither. The explicit interface methods return these same fields.
 */
namespace BackOfficeSDK
{
  internal class SocialTokenResponse : ISocialTokenResponse
  {
    public static SocialTokenResponse CreateSuccessfulResponse(string token)
    {
      return new SocialTokenResponse(SocialTokenResponseStatus.Success, token);
    }

    public static SocialTokenResponse CreateCanceledResponse()
    {
      return new SocialTokenResponse(SocialTokenResponseStatus.Canceled);
    }

    public static SocialTokenResponse CreateSocialSdkErrorResponse(long errorCode)
    {
      return new SocialTokenResponse(SocialTokenResponseStatus.SocialSdkError, null, errorCode);
    }
    
    public static SocialTokenResponse CreateNetworkErrorResponse()
    {
      return new SocialTokenResponse(SocialTokenResponseStatus.NetworkError);
    }
    
    public static SocialTokenResponse CreateInternalSdkErrorResponse()
    {
      return new SocialTokenResponse(SocialTokenResponseStatus.InternalSdkError);
    }

    public readonly SocialTokenResponseStatus status;

    public readonly string token;

    public readonly long errorCode;
    
    /// <summary>
    /// The defaults are a null token and error code 0. Only the success and social SDK error
    /// factories set either of them.
    /// </summary>
    private SocialTokenResponse(SocialTokenResponseStatus status, string token = null, long errorCode = 0)
    {
      this.status = status;
      this.token = token;
      this.errorCode = errorCode;
    }

    SocialTokenResponseStatus ISocialTokenResponse.GetStatus()
    {
      return status;
    }

    string ISocialTokenResponse.GetToken()
    {
      return token;
    }
    
    long ISocialTokenResponse.GetErrorCode()
    {
      return errorCode;
    }
  }
}
