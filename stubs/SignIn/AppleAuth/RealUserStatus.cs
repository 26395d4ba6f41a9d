// Stand-in for the Apple sign-in plugin (AppleAuth): the real-user status enum of an Apple ID credential.
namespace AppleAuth.Enums
{
    public enum RealUserStatus
    {
        LikelyReal = 2
    }
}
