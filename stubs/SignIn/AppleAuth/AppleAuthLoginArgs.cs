// Stand-in for the Apple sign-in plugin (AppleAuth): the arguments of a login with Apple ID.
using AppleAuth.Enums;

namespace AppleAuth
{
    public struct AppleAuthLoginArgs
    {
        public readonly LoginOptions Options;

        public AppleAuthLoginArgs(LoginOptions options)
        {
            Options = options;
        }
    }
}
