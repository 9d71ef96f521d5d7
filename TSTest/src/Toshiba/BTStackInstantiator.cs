/*
 * Supplies BTStack instances through IStackLib by creating a new ToshibaControl bound to each
 * supplied controller.
 */
using NetworkLib;

namespace Toshiba
{
    public class BTStackInstantiator : IStackLib
    {
        public BTStackInstantiator()
        {
        }
 
        public virtual BTStack GetBtStack(IBTController pBtController)
        {
            return new TSTest.Toshiba.ToshibaControl(pBtController);
        }
    }
}
