/*
 * Describes a progress bar control whose value comes from a data source through SetData;
 * RemoteProfile.SetDataSink calls SetData while holding the control's ControlDataAccess lock.
 * Integer data and all other data are stored in separate properties. A reader therefore checks
 * DoublePrecisionValueAvailable to know whether the double value has been set.
 */
using System;
using System.Windows.Media;

namespace VectirInterface.RemoteProfiles
{
    public class ProgressBarDescriptor : ControlDescriptor
    {
        private Int32 dataSourceID;
        private Int32 thumbImageIndex;
        private Boolean supportsThumbImage;

        private Boolean verticalOrientation;
        private Color barColor;
        private Int32 progressValue;        

        /// <summary>
        /// Defaults to a horizontal black bar at 0 with no thumb image; DataSourceID and
        /// ThumbImageIndex stay at 0 until set.
        /// </summary>
        public ProgressBarDescriptor()
            : base()
        {
            progressValue = 0; 
            verticalOrientation = false;
            barColor = Colors.Black;
            supportsThumbImage = false;
        }

        public Int32 DataSourceID
        {
            get
            {
                return dataSourceID;
            }
            set
            {
                dataSourceID = value;
            }
        }

        public Int32 ThumbImageIndex
        {
            get
            {
                return thumbImageIndex;
            }
            set
            {
                thumbImageIndex = value;
            }
        }

        public Boolean SupportsThumbImage
        {
            get
            {
                return supportsThumbImage;
            }
            set
            {
                supportsThumbImage = value;
            }
        }

        public Boolean VerticalOrientation
        {
            get
            {
                return verticalOrientation;
            }
            set
            {
                verticalOrientation = value;
            }
        }

        public Color BarColor
        {
            get
            {
                return barColor;
            }
            set
            {
                barColor = value;
            }
        }

        public Int32 ProgressValue
        {
            get
            {
                return progressValue;
            }
            set
            {
                progressValue = value;
            }
        }

        /// <summary>
        /// Only SetData sets these two, and only for data that is not int. Once the flag is true it
        /// stays true, since a later int update leaves both of them unchanged.
        /// </summary>
        public double DoublePrecisionProgressValue { get; set; }
        public bool DoublePrecisionValueAvailable { get; set; }

        public override void SetData(DataSourceDataWrapper data)
        {
            // Example: an int wrapper holding 40 sets ProgressValue to 40; a double wrapper
            // holding 40.5 sets DoublePrecisionProgressValue to 40.5 and the flag. Any type other
            // than int, a string included, takes the double path and reads DoubleData.
            if (data.DataType == typeof(int))
                progressValue = data.IntegerData;
            else
            {
                DoublePrecisionProgressValue = data.DoubleData;
                DoublePrecisionValueAvailable = true;
            }
        }

        /// <summary>
        /// Returns the concrete descriptor type, so code holding a ControlDescriptor can tell that
        /// it is dealing with a progress bar.
        /// </summary>
        public override Type GetControlType()
        {
            return typeof(ProgressBarDescriptor);
        }
    }
}
