/*
 * Declares a callback type that receives a port name as its only argument.
 */
namespace BTRemote
{
    public delegate void PortChangedDelegate(string PortName);

}
