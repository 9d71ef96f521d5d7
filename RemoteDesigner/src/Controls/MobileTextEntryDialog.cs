using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Vectir.ControlLib.Controls;
using RemoteDesigner.Controls.Layout;

namespace RemoteDesigner.Controls
{
    [Serializable()]
    public class MobileTextEntryDialog : MobileControl
    {
        private MobilePropertyDescriptor title;

        public MobileTextEntryDialog() : base()
        {
            // Default background color to solid white 
            BackgroundColor.Value = 0xFFFFFFFFL;

            // No border
            BorderWidth.Value = 0;

            Title = new MobilePropertyDescriptor();
            Title.Name = "Dialog Title";
            Title.ID = "dialogTitle";
            Title.PropertyType = typeof(string);
            Title.Description = "The title to display on the dialog";
            Title.Enabled = true;
            Title.Value = "Send text";
            properties.Add(Title);
            Title.PropertyChanged += OnTitleTextPropertyChanged;
        }

        public override void InitialiseControl()
        {
            RemoveRedundantProperties();
        }

        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
            foreach (MobilePropertyDescriptor property in controlProperties)
            {
                if (property.ID == "dialogTitle")
                {
                    Title.Value = property.Value;
                }
            }

            RemoveRedundantProperties();
        }

        public override string GetTypeName()
        {
            return "KeyboardDialog";
        }

        private void RemoveRedundantProperties()
        {
            if (properties.Contains(AlignmentHorizontal))
                properties.Remove(AlignmentHorizontal);

            if (properties.Contains(AlignmentVertical))
                properties.Remove(AlignmentVertical);

            if (properties.Contains(Xlocation))
                properties.Remove(Xlocation);

            if (properties.Contains(Ylocation))
                properties.Remove(Ylocation);

            if (properties.Contains(ControlWidth))
                properties.Remove(ControlWidth);

            if (properties.Contains(ControlHeight))
                properties.Remove(ControlHeight);

            if (properties.Contains(BackgroundImage))
                properties.Remove(BackgroundImage);

            if (properties.Contains(BackgroundRepeat))
                properties.Remove(BackgroundRepeat);

            if (properties.Contains(BorderColor))
                properties.Remove(BorderColor);

            if (properties.Contains(BorderWidth))
                properties.Remove(BorderWidth);

            if (properties.Contains(BackgroundColor))
                properties.Remove(BackgroundColor);

            if (properties.Contains(TransparentBackground))
                properties.Remove(TransparentBackground);
        }

        /// <summary>
        /// Determines if a control has the ability to accept data. When the condition is true,
        /// the object acts as a data sink and can accept and display incoming data.
        /// </summary>
        public override Boolean SupportsDataSink
        {
            get { return false; }
        }

        /// <summary>
        /// The type of data that can be received by a class object for field values.
        /// </summary>
        public override Type DataSinkDataType
        {
            get { return null; }
        }

        /// <summary>
        /// Determines if a control has the ability to send data. When the condition is true,
        /// the object acts as a data source and can send data.
        /// </summary>
        public override Boolean SupportsDataSource
        {
            get { return false; }
        }

        /// <summary>
        /// The type of data that can be exported by a class object for field values.
        /// </summary>
        public override Type DataSourceDataType
        {
            get { return null; }
        }

        public override Type ControlType
        {
            get
            {
                return typeof(MobileTextEntryDialog);
            }
        }

        public override Boolean DialogControl
        {
            get { return true; }
        }

        public MobilePropertyDescriptor Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }

        private void OnTitleTextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {              
        }
    }
}
