/*
 * Pairs a link token returned by the server with the service type it came from.
 */
namespace BackOfficeSDK
{
  internal class AuthLinkToken
  {
    public string serviceType;
    
    public string value;
  }
}
