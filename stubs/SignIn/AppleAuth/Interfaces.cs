// Stand-in for the Apple sign-in plugin (AppleAuth): the credential and error interfaces.
using AppleAuth.Enums;

namespace AppleAuth.Interfaces
{
    public interface ICredential
    {
        string User { get; }
    }

    public interface IAppleIDCredential : ICredential
    {
        byte[] AuthorizationCode { get; }
        string Email { get; }
        RealUserStatus RealUserStatus { get; }
    }

    public interface IPasswordCredential : ICredential
    {
    }

    public interface IAppleError
    {
        int Code { get; }
        string LocalizedDescription { get; }
        string LocalizedFailureReason { get; }
    }
}
