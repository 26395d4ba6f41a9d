/*
 * Adds no fields, events or methods of its own to BaseWindow.
 */
namespace BackOfficeSDK
{
    internal class LoadingScreenWindow : BaseWindow
    {
    }
}
