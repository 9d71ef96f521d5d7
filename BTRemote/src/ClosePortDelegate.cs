/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace BTRemote
{
    public delegate void ClosePortDelegate();

}
