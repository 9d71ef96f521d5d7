/*
 * Holds the saved form of a designed control. It records the control's type and whether, and with
 * what data type, it can act as a data sink or data source. It also keeps the property
 * descriptors, nested child controls, profile dialogs and an identifying GUID. The copy
 * constructor clones the whole tree recursively, and static helpers walk the tree depth-first to
 * collect controls that can take or supply data. Dispose walks the same tree to dispose the images
 * held by icons and image-valued properties. The render cache and load flag are marked
 * NonSerialized, so they last only for the current session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Vectir.ControlLib.Utility;

namespace RemoteDesigner.Controls
{
    [Serializable]
    public class SerializableMobileControl : IDisposable
    {
        private Type controlType;
        bool supportsDataSink;
        Type dataSinkDataType;
        bool supportsDataSource;
        Type dataSourceDataType;

        private ObservableCollection<MobilePropertyDescriptor> properties;
        private List<SerializableMobileControl> children;
        private List<SerializableMobileControl> profileDialogs;
        private Guid controlGUID;
        /// <summary>
        /// Fields marked NonSerialized come back with default values after deserialization: null
        /// for the cache and false for the flag.
        /// </summary>
        [NonSerialized]
        private RemoteDesigner.Controls.Layout.ProfileRenderCache profileRenderCache;
        [NonSerialized]
        private bool appOpeningLastLoad;

        /// <summary>
        /// Leaves every list null; GetDataSinkControls iterates Children and ProfileDialogs without
        /// a null check, so both must be assigned before it is called.
        /// </summary>
        public SerializableMobileControl() { }

        //Copy constructor for cloning objects
        public SerializableMobileControl(SerializableMobileControl obj)
        {
            // Type objects and flags are copied as they are; Type references are shared, not
            // cloned.
            this.ControlType = obj.ControlType;
            
            this.supportsDataSink = obj.SupportsDataSink;
            this.dataSinkDataType = obj.dataSinkDataType;
            
            this.supportsDataSource = obj.SupportsDataSource;
            this.dataSourceDataType = obj.DataSourceDataType;

            this.Zoom = obj.Zoom;

            this.LandscapeProfile = obj.LandscapeProfile;

            // Each descriptor is rebuilt through MobilePropertyDescriptor's copy constructor, so
            // the clone gets its own list; a null Properties stays null.
            if (obj.Properties != null)
            {
                this.properties = new ObservableCollection<MobilePropertyDescriptor>();
                foreach (MobilePropertyDescriptor prop in obj.Properties)
                {
                    this.properties.Add(new MobilePropertyDescriptor(prop));
                }
            }

            // Recursing through this same constructor clones the whole nested subtree; a null
            // Children stays null.
            if (obj.Children != null)
            {
                this.children = new List<SerializableMobileControl>();
                foreach (SerializableMobileControl childObj in obj.Children)
                {
                    this.children.Add(new SerializableMobileControl(childObj));
                }
            }

            if (obj.ProfileDialogs != null)
            {
                this.ProfileDialogs = new List<SerializableMobileControl>();
                foreach (SerializableMobileControl childObj in obj.ProfileDialogs)
                {
                    this.ProfileDialogs.Add(new SerializableMobileControl(childObj));
                }
            }

            // The icon goes through DeepCopyImage rather than being assigned by reference; because
            // Dispose disposes IconImage, one Image shared by original and clone would let either
            // one's disposal affect the other.
            if (obj.IconImage != null)
            {
                this.IconImage = Vectir.ControlLib.Utility.Graphics.DeepCopyImage(obj.IconImage);
            }

            // The GUID is kept, so the clone has the same ControlGUID as its source; the render
            // cache and AppOpeningLastLoad are not copied and start at their defaults.
            this.controlGUID = obj.ControlGUID;
            this.LastChange = obj.LastChange;
        }

        public int Zoom { get; set; }

        public DateTime LastChange { get; set; }

        public Image IconImage { get; set; }

        public Boolean LandscapeProfile { get; set; }

        public Type ControlType
        {
            get { return controlType; }
            set { controlType = value; }
        }

        public bool SupportsDataSink
        {
            get { return supportsDataSink; }
            set { supportsDataSink = value; }
        }

        public Type DataSinkDataType
        {
            get { return dataSinkDataType; }
            set { dataSinkDataType = value; }
        }

        public bool SupportsDataSource
        {
            get { return supportsDataSource; }
            set { supportsDataSource = value; }
        }

        public Type DataSourceDataType
        {
            get { return dataSourceDataType; }
            set { dataSourceDataType = value; }
        }

        public ObservableCollection<MobilePropertyDescriptor> Properties
        {
            get { return properties; }
            set { properties = value; }
        }

        public List<SerializableMobileControl> Children
        {
            get { return children; }
            set { children = value; }
        }

        public List<SerializableMobileControl> ProfileDialogs
        {
            get { return profileDialogs; }
            set { profileDialogs = value; }
        }

        public Guid ControlGUID
        {
            get { return controlGUID; }
            set { controlGUID = value; }
        }


        #region "Static members"
            /// <summary>
            /// Collects data-sink controls from the design's children first, then from its profile
            /// dialogs; the design control itself is never tested, and foreach over a null list
            /// throws NullReferenceException.
            /// </summary>
            public static List<SerializableMobileControl> GetDataSinkControls(SerializableMobileControl design)
            {
                List<SerializableMobileControl> dataSinkControls = new List<SerializableMobileControl>();

                FindDataSinkControls(design.children, dataSinkControls);
                FindDataSinkControls(design.ProfileDialogs, dataSinkControls);

                return dataSinkControls;
            }
        
            /// <summary>
            /// Unlike GetDataSinkControls, this takes a list directly, so profile dialogs are
            /// searched only if the caller includes them.
            /// </summary>
            public static List<SerializableMobileControl> GetDataSourceControls(List<SerializableMobileControl> controls)
            {
                List<SerializableMobileControl> dataSourceControls = new List<SerializableMobileControl>();
                FindDataSourceControls(controls, dataSourceControls);
                return dataSourceControls;
            }

            /// <summary>
            /// Searches depth-first in list order. A matching control is added and its children are
            /// not searched; only non-matching controls are descended into. Example: a panel
            /// without sink support that holds a sink button yields just the button, and anything
            /// nested in that button is skipped.
            /// </summary>
            private static void FindDataSinkControls(List<SerializableMobileControl> sourceControls, List<SerializableMobileControl> dataSinkControls)
            {
                foreach (SerializableMobileControl ctrl in sourceControls)
                {
                    if (ctrl.SupportsDataSink)
                    {
                        dataSinkControls.Add(ctrl);
                    }
                    else
                    {
                        if (ctrl.Children != null)
                        {
                            FindDataSinkControls(ctrl.Children, dataSinkControls);
                        }
                    }
                }
            }

            /// <summary>
            /// Same walk as FindDataSinkControls but testing SupportsDataSource: the search down
            /// each branch stops at the first matching control.
            /// </summary>
            private static void FindDataSourceControls(List<SerializableMobileControl> controls, List<SerializableMobileControl> dataSourceControls)
            {
                foreach (SerializableMobileControl ctrl in controls)
                {
                    if (ctrl.SupportsDataSource)
                    {
                        dataSourceControls.Add(ctrl);
                    }
                    else
                    {
                        if (ctrl.Children != null)
                        {
                            FindDataSourceControls(ctrl.Children, dataSourceControls);
                        }
                    }
                }
            }
        #endregion

            /// <summary>
            /// Session-only cache: it is not serialized and not copied by the copy constructor.
            /// </summary>
            public RemoteDesigner.Controls.Layout.ProfileRenderCache ProfileRenderCache
            {
                get { return this.profileRenderCache; }
                set { this.profileRenderCache = value;}
            }

            public Boolean AppOpeningLastLoad
            {
                get { return appOpeningLastLoad; }
                set { appOpeningLastLoad = value; }
            }
        #region IDispose implementation

        /// <summary>
        /// Frees the images held by this control tree and suppresses finalization, since the
        /// cleanup has already run.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, which does nothing, so FreeImages runs only through an
        /// explicit Dispose() call.
        /// </summary>
        ~SerializableMobileControl()
        {
            this.Dispose(false);
        }

        
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                FreeImages(this);
            }
        }
        
        /// <summary>
        /// Disposes the icon, image-valued properties and every image in image-list properties,
        /// then recurses into Children and ProfileDialogs.
        /// </summary>
        private void FreeImages(SerializableMobileControl obj)
        {
            if (obj.IconImage != null)
            {
                obj.IconImage.Dispose();
            }

            if (obj.Properties != null)
            {
                foreach (MobilePropertyDescriptor prop in obj.Properties)
                {
                    if (prop.PropertyType == typeof(System.Windows.Controls.Image) && prop.Value != null)
                    {
                        Image img = (Image)prop.Value;
                        img.Dispose();
                        // Clearing Value keeps a second pass from disposing the same image again.
                        prop.Value = null;
                    }

                    if (prop.PropertyType == typeof(List<Image>) && prop.Value != null)
                    {
                        List<Image> imgList = prop.Value as List<Image>;

                        if (imgList != null)
                        {
                            foreach(Image img in imgList)
                            {
                                // Each image is disposed in its own try, so one failure does not
                                // stop the rest; the list itself stays in Value.
                                try
                                {
                                    img.Dispose();
                                }
                                catch (Exception)
                                {

                                }

                            }
                        }
                    }
                }
            }

            if (obj.Children != null)
            {
                foreach (SerializableMobileControl childObj in obj.Children)
                {
                    FreeImages(childObj);
                }
            }

            if (obj.ProfileDialogs != null)
            {
                foreach (SerializableMobileControl dialogObj in obj.ProfileDialogs)
                {
                    FreeImages(dialogObj);
                }
            }
        }
        #endregion
    }
}
