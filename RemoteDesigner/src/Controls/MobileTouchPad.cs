/*
 * Defines the touch pad control, a fixed-size bordered area. It is neither a data sink nor a data
 * source and is not a dialog. The constructor sets its defaults over the inherited ones and
 * removes the background image and repeat entries so the grid does not offer them. Both
 * InitialiseControl overloads leave the control as constructed.
 */
using System;
using System.Collections.ObjectModel;
using RemoteDesigner.Controls;

namespace RemoteDesigner.Controls
{
    [Serializable]
    public class MobileTouchPad : MobileControl
    {
        /// <summary>
        /// Overrides inherited defaults: 60 by 60 with a one-unit border. The background colour is
        /// stored as a long, like every colour descriptor.
        /// </summary>
        public MobileTouchPad()
        {
            ControlWidth.Value = 60;
            ControlHeight.Value = 60;
            BackgroundColor.Value = 16777215L;
            BorderWidth.Value = 1;

            // Guarded by Contains, so a removal happens only when the base class listed the entry.
            if (properties.Contains(BackgroundImage))
            {
                properties.Remove(BackgroundImage);
            }
            if (properties.Contains(BackgroundRepeat))
            {
                properties.Remove(BackgroundRepeat);
            }
        }

        public override void InitialiseControl()
        {
        }

        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
        }

        public override string GetTypeName()
        {
            return "TouchPad";
        }

        public override bool SupportsDataSink
        {
            get
            {
                // The MobileTouchPad can NOT be controlled dynamically
                return false;
            }
        }

        public override Type DataSinkDataType
        {
            get
            {
                // The type of data that the control can process input data from
                // Touchpad cannot be source nor sink
                return null;
            }
        }

        public override bool SupportsDataSource
        {
            get
            {
                // The MobileTouchPad does not notify other controls of its status
                return false;
            }
        }

        public override Type DataSourceDataType
        {
            get
            {
                // The type of data that the MobileTouchPad will produce
                // Touchpad cannot be source nor sink
                return null;
            }
        }

        public override Type ControlType
        {
            get { return typeof(MobileTouchPad); }
        }

        public override bool DialogControl
        {
            get { return false; }
        }
    }
}
