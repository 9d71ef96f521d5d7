/*
 * Describes a touch pad control whose SetData ignores the value it receives.
 */
using System;

namespace VectirInterface.RemoteProfiles
{
    public class TouchPadDescriptor:ControlDescriptor
    {
        public override Type GetControlType()
        {
            return typeof(TouchPadDescriptor);
        }

        public override void SetData(DataSourceDataWrapper data)
        {
        }
    }
}
