/*
 * Maps server error responses to link results without a network: each case builds a ServerResponse
 * by hand and passes it to LinkServiceResult.CreateErrorResult.
 */
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class LinkServiceResultTests
    {
        [Theory]
        [InlineData(7, LinkServiceResultType.DorberoIdTokenExpired)]
        [InlineData(9, LinkServiceResultType.ServiceAlreadyLinkedToAnotherUser)]
        [InlineData(6, LinkServiceResultType.FacebookTokenIsNotValid)]
        [InlineData(20, LinkServiceResultType.GooglePlayTokenIsNotValid)]
        [InlineData(8, LinkServiceResultType.InternalServerError)]
        public void ServerErrorCodesMapToResultTypes(int code, LinkServiceResultType expected)
        {
            // Only isError and the error code are set; the mapping is expected to depend on
            // internalClientError.code alone.
            ServerResponse<UserServiceData> response = new ServerResponse<UserServiceData>
            {
                isError = true,
                internalClientError = new ErrorData { code = code }
            };

            LinkServiceResult result = LinkServiceResult.CreateErrorResult(response);

            Assert.Equal(expected, result.type);
            Assert.False(result.IsSuccessful());
        }

        [Fact]
        public void AnErrorWithoutServerCodeIsANetworkError()
        {
            // With no internalClientError there is no server code to map, so the result must fall
            // back to NetworkError.
            LinkServiceResult result = LinkServiceResult.CreateErrorResult(new ServerResponse<UserServiceData> { isError = true });

            Assert.Equal(LinkServiceResultType.NetworkError, result.type);
        }
    }
}
