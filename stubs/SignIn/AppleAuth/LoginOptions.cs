// Stand-in for the Apple sign-in plugin (AppleAuth): the login options enum.
using System;

namespace AppleAuth.Enums
{
    [Flags]
    public enum LoginOptions
    {
        None = 0,
        IncludeFullName = 1 << 0,
        IncludeEmail = 1 << 1
    }
}
