// Stand-in for the Apple sign-in plugin (AppleAuth): the native message payload deserializer the manager is built with.
namespace AppleAuth.IOS.NativeMessages
{
    /// <summary>
    /// There are no native messages in the stand-in; the manager only keeps this object.
    /// </summary>
    public class PayloadDeserializer
    {
    }
}
