// Stand-in for the Apple sign-in plugin (AppleAuth): the login options enum.
using System;

namespace AppleAuth.Enums
{
    [Flags]
    public enum LoginOptions
    {
        IncludeEmail = 1 << 1
    }
}
