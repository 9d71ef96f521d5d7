/*
 * Callback type reporting whether the device is currently connected.
 */
namespace USBUIRT
{
    public delegate void USBStateChangeDelegate(bool Connected);
}
