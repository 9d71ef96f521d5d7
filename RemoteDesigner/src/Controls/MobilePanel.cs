/*
 * Defines the plain panel control, which adds no descriptors of its own: both InitialiseControl
 * overloads do nothing, it reports no data sink or source, is not a dialog, and names itself
 * "Panel".
 */
using System;

using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Vectir.ControlLib.Utility;


namespace RemoteDesigner.Controls
{
    #region MobilePanel
    /// <summary>
    /// A mobile panel
    /// </summary>
    [Serializable]
    public class MobilePanel : MobileControl
    {
        public override void InitialiseControl()
        {
        }

        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
        }

        public override string GetTypeName()
        {
            return "Panel";
        }

        public override bool SupportsDataSink
        {
            get { return false; }
        }
        public override Type DataSinkDataType
        {
            get { return null; }
        }

        /// <summary>
        /// Neither data direction is supported, so both data type overrides return null.
        /// </summary>
        public override bool SupportsDataSource
        {
            get { return false; }
        }
        public override Type DataSourceDataType
        {
            get { return null; }
        }

        public override Type ControlType
        {
            get { return typeof(MobilePanel); }
        }


        public override bool DialogControl
        {
            get { return false; }
        }
    }
    #endregion
}
