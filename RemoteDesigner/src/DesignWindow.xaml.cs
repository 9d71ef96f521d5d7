/*
 * Hosts the WPF window for editing a remote profile layout: a design surface scaled by a zoom
 * transform inside a scroll viewer, plus a toolbox, a property grid, a strip of dialog icons and
 * an icon picker. Every control in the design, with the surface first, is kept in the static
 * mobileControls list. That list's order matches the entries of the controls combo box, so a combo
 * index is used directly as a list index, and the static name and button-code helpers read the
 * same list. A new design is set up entirely in the first constructor, while an existing one is
 * rebuilt in two steps: the second constructor creates the surface and WindowLoaded loads the
 * rest, once the adorner layer can be obtained. Selection on the surface, in the combo box and on
 * the dialog icons is kept in step through callbacks, and Save and Close walks the control trees
 * back into a SerializableMobileControl, which RemoteDesign then returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RemoteDesigner.Controls;
using VectirInterface;
using System.Windows.Documents;
using Vectir.ControlLib.Controls;
using System.Xml.Serialization;
using System.IO;
using RemoteDesigner.Controls.Layout;
using Vectir.ControlLib.Utility;
using VectirInterface.RemoteProfiles;

namespace RemoteDesigner
{
    /// <summary>
    /// Interaction logic for DesignWindow.xaml
    /// </summary>
    public partial class DesignWindow : VectirWindow
    {
        # region Fields

        /// <summary>
        /// Obtained only in WindowLoaded, so it stays null during construction; anything that
        /// adorns a loaded control has to run after that handler has set it.
        /// </summary>
        AdornerLayer adornerLayer;
        MobileControl selectedControl;
        DesignSurface designSurface;

        /// <summary>
        /// Set by the constructor that takes an existing design, so that WindowLoaded rebuilds its
        /// child controls once the adorner layer exists; it is cleared there so the load happens
        /// just once.
        /// </summary>
        bool delayDesignLoad;
        /// <summary>
        /// The design passed to the loading constructor, kept until WindowLoaded walks it to
        /// recreate the controls and the profile dialogs.
        /// </summary>
        SerializableMobileControl delayedDesignToLoad;
        ObservableCollection<MobilePropertyDescriptor> activeProperties = new ObservableCollection<MobilePropertyDescriptor>();
        /// <summary>
        /// Static, so every window instance and the static helpers share one list; the
        /// constructors, Cancel and Save and Close clear it. Index 0 holds the design surface, and
        /// the controls combo box binds to this list, so its SelectedIndex addresses this list
        /// directly.
        /// </summary>
        static ObservableCollection<MobileControl> mobileControls = new ObservableCollection<MobileControl>();
        /// <summary>
        /// True only while a left press that began on a toolbox item is still held, so that
        /// listViewToolbox_MouseMove starts a drag only from the toolbox and not from a press made
        /// elsewhere.
        /// </summary>
        bool mouseDownOnSetupItem;
        /// <summary>
        /// Remembers whether the caller asked for a maximised window; InitialiseDesignWindow
        /// applies it.
        /// </summary>
        bool windowMaxRequest;

        /// <summary>
        /// Applied as a LayoutTransform on scrollGrid, so zooming changes the measured size and the
        /// scroll viewer's scroll range, not just the rendering.
        /// </summary>
        System.Windows.Media.ScaleTransform scaleTransform;
        Grid scrollGrid;
        /// <summary>
        /// The icon that Save and Close copies into the design; the load and default icon buttons
        /// replace it.
        /// </summary>
        System.Drawing.Image profileIcon;

        Func<string, string> getUiMessage;

        RemoteMetadata remoteMetadata;
        /// <summary>
        /// Stays null until Save and Close builds it, so RemoteDesign is null after a cancel.
        /// </summary>
        SerializableMobileControl serializableDesign;

        #endregion Fields

        #region ctor

        /// <summary>
        /// Builds a fresh design: a surface at the given default size becomes entry 0 of the shared
        /// control list before InitializeComponent, so that the combo box already has it when
        /// InitialiseDesignWindow selects index 0.
        /// </summary>
        public DesignWindow(RemoteMetadata metadata, Size windowSize, 
            bool maximised, Func<string, string> getUiMessageMethod, 
            string lastFileDialogDirectory, Size designSurfaceDefaultSize, int defaultZoom)
        {
            remoteMetadata = metadata;

            getUiMessage = getUiMessageMethod;
            LastFileDialogDirectory = lastFileDialogDirectory;

            scrollGrid = new Grid();
            this.MaximiseButtonVisible = true;
            this.MinimiseButtonVisible = true;
            // Clearing first drops controls left over from an earlier window, because the list is
            // static.
            mobileControls.Clear();

            delayDesignLoad = false;

            designSurface = new DesignSurface();
            designSurface.Width = designSurfaceDefaultSize.Width;
            designSurface.Height = designSurfaceDefaultSize.Height;
            designSurface.InitialiseControl();
            mobileControls.Add(designSurface);

            //Initialise UI 
            InitializeComponent();

            //Initialise text
            InitUiText();

            // Created after InitializeComponent, so any zoom event raised while the XAML loads
            // finds it still null, and SetDesignZoom skips the scaling.
            scaleTransform = new System.Windows.Media.ScaleTransform(1, 1);
            scrollGrid.LayoutTransform = scaleTransform;

            scrollViewer.Content = scrollGrid;
            scrollGrid.Children.Add(designSurface);

            // Stored before InitialiseDesignWindow, which reads it to maximise the window.
            windowMaxRequest = maximised;

            InitialiseDesignWindow();
            
            this.Width = windowSize.Width;
            this.Height = windowSize.Height;

            profileIcon = Renderer.GetDefaultProfileIcon();
            imgProfielIcon.Source = profileIcon.GetWPFImageSource();
            
            // Setting Zoom directly does not move the slider; SetDesignZoom applies the scale and
            // updates the percentage label.
            designSurface.Zoom = defaultZoom;
            SetDesignZoom(designSurface.Zoom);
        }

        /// <summary>
        /// Reopens a saved design. Only the surface and its own properties are restored here,
        /// because loading child controls needs the adorner layer, which exists only after the
        /// window has loaded. WindowLoaded therefore finishes the job and also calls
        /// InitialiseDesignWindow, which this constructor does not call.
        /// </summary>
        public DesignWindow(SerializableMobileControl remoteDesign, RemoteMetadata metadata, Size windowSize, bool maximised, Func<string, string> getUiMessageMethod, string lastFileDialogDirectory)
        {
            getUiMessage = getUiMessageMethod;
            LastFileDialogDirectory = lastFileDialogDirectory;

            scrollGrid = new Grid();
            this.MaximiseButtonVisible = true;
            this.MinimiseButtonVisible = true;
            mobileControls.Clear();

            remoteMetadata = metadata;
            delayedDesignToLoad = remoteDesign;
            delayDesignLoad = true;
            // Sets designSurface to a new instance of the saved root control type when that type
            // is a DesignSurface.
            LoadExistingDesignSurface(remoteDesign);

            if (designSurface != null)
            {
                scaleTransform = new System.Windows.Media.ScaleTransform(1, 1);
                scrollGrid.LayoutTransform = scaleTransform;

                // The surface's saved properties, including its size and zoom, are applied before
                // it is initialised and added as entry 0 of the control list.
                designSurface.LoadExistingProperties(remoteDesign.Properties, true);
                designSurface.InitialiseControl();
                mobileControls.Add(designSurface);
            }

            //Initialise UI 
            InitializeComponent();
            InitUiText();

            scrollViewer.Content = scrollGrid;
            scrollGrid.Children.Add(designSurface);

            this.Width = windowSize.Width;
            this.Height = windowSize.Height;

            windowMaxRequest = maximised;

            // A saved zoom outside the slider's range would leave the slider and the surface out
            // of step, so it falls back to 100 percent, for example when a saved value of 400
            // exceeds the slider's maximum.
            if ((designSurface.Zoom < zoomSlider.Minimum) || (designSurface.Zoom > zoomSlider.Maximum))
            {
                designSurface.Zoom = 100;
            }

            // Moving the slider may raise its ValueChanged handler, and SetDesignZoom is called
            // explicitly at the end anyway.
            zoomSlider.Value = designSurface.Zoom;
            chkBxLandscape.IsChecked = remoteDesign.LandscapeProfile;

            // A design saved without an icon is given the default one, which also fills in the
            // caller's design object.
            if (remoteDesign.IconImage == null)
            {
                remoteDesign.IconImage = Renderer.GetDefaultProfileIcon();
            }
            imgProfielIcon.Source = remoteDesign.IconImage.GetWPFImageSource();
            // a copy of its own, which the default button may dispose while the caller's design keeps its icon
            profileIcon = remoteDesign.IconImage.DeepCopyImage();

            SetDesignZoom(designSurface.Zoom);
        }

        public RemoteMetadata GetRemoteMetaData()
        {
            return remoteMetadata;
        }

        /// <summary>
        /// Fills every visible caption from the localised message lookup passed to the constructor,
        /// keyed by fixed message names.
        /// </summary>
        private void InitUiText()
        {
            this.Title = getUiMessage("RemoteProfileDesigner");
            btnCancel.Content = getUiMessage("CancelButton");
            btnSaveAndClose.Content = getUiMessage("SaveAndCloseButton");
            btnDelete.Content = getUiMessage("DeleteItemButton");
            btnClearIcon.Content = getUiMessage("DefaultButton");
            btnLoadIcon.Content = getUiMessage("ChangeButton");
            lblLandscape.Content = getUiMessage("Landscape");
            lblLandscape.ToolTip = getUiMessage("LandscapeTooltip");
            lblZoomPreview.Content = getUiMessage("ZoomPreview");
            lblIconRecommendation.Content = getUiMessage("ProfileIconSizeRecommendation");

            grpBxDialogs.Header = getUiMessage("Dialogs");
            grpBxIcon.Header = getUiMessage("Icon");
            grpBxProperties.Header = getUiMessage("Properties");
            grpBxToolBox.Header = getUiMessage("Toolbox");

        }

        /// <summary>
        /// Starts from the folder passed in and follows the last folder used by any of the file or
        /// image dialogs, so the caller can read it back after the window closes.
        /// </summary>
        public string LastFileDialogDirectory { get; private set; }

        /// <summary>
        /// Wires the surface callbacks for selection and for newly added controls, binds the combo
        /// box to the shared list and the property grid to ActiveProperties, and starts with the
        /// surface itself selected and its properties shown. It runs once for a new design and, for
        /// a loaded one, from WindowLoaded after all controls exist.
        /// </summary>
        private void InitialiseDesignWindow()
        {
            designSurface.BindItemSelectedDelegate(OnDesignSurfaceItemSelected);

            designSurface.BindControlAddedDelegate(OnMobileControlAdded);
            comboBoxControls.DataContext = mobileControls;
            comboBoxControls.SelectedIndex = 0;

            // ActiveProperties is the collection object bound here; LoadControlProperties clears
            // and refills that same object instead of replacing it, so the binding keeps working.
            listViewProperties.DataContext = ActiveProperties;
            LoadControlProperties(designSurface);

            designSurface.DeselectAdorners();

            if (windowMaxRequest)
            {
                this.WindowState = WindowState.Maximized;
            }
        }
        
        #endregion ctor

        #region Properties

        /// <summary>
        /// The built design after Save and Close, otherwise null.
        /// </summary>
        public SerializableMobileControl RemoteDesign
        {
            get { return serializableDesign; }
        }

        /// <summary>
        /// The property rows shown in the properties list view for the currently selected control.
        /// </summary>
        public ObservableCollection<MobilePropertyDescriptor> ActiveProperties
        {
            get { return activeProperties; }
            set { activeProperties = value; }
        }

        #endregion Properties

        #region Even Handlers

        /// <summary>
        /// The shared list is cleared so that no discarded controls remain visible to the static
        /// name and code helpers once this window is closed.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {          
            mobileControls.Clear();
            this.DialogResult = false;            
            this.Close();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelection();
        }

        private void DesignSurfaceKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                DeleteSelection();
            }        
        }

        /// <summary>
        /// Chooses what to delete in priority order: first a control selected on the surface, but
        /// never the surface itself and only if it is in the shared list; otherwise the combo box
        /// entry, if that entry is a dialog.
        /// </summary>
        private void DeleteSelection()
        {
            MobileControl mcToDelete = null;

            //First check if the user has a control selected
            if ((designSurface.SelectedMobileControl != null) &&
                (designSurface.SelectedMobileControl != designSurface) &&
                (mobileControls.Contains(designSurface.SelectedMobileControl)))
            {
                mcToDelete = designSurface.SelectedMobileControl;
                // The surface removes the visual element itself; DeleteControl then removes the
                // bookkeeping around it.
                designSurface.DeleteSelection();
            }

            //Otherwise see if there is a dialog entity selected
            if (mcToDelete == null)
            {
                // Index 0 is the surface, whose DialogControl flag decides whether anything is
                // deleted here.
                MobileControl dialogControl = mobileControls[comboBoxControls.SelectedIndex];
                if (dialogControl.DialogControl)
                {
                    mcToDelete = dialogControl;
                }
            }

            if (mcToDelete != null)
            {
                DeleteControl(mcToDelete);
            }

        }

        /// <summary>
        /// Removes a control and, recursively, every MobileControl nested in its canvas from the
        /// shared list. For a dialog, its icon is found by matching the label text to the control's
        /// name; for a surface control, its alignment links to neighbouring controls are released
        /// first.
        /// </summary>
        private void DeleteControl(MobileControl mcToDelete)
        {
            if (mcToDelete.DialogControl)
            {
                LabeledImage dlgToDelete = null;
                // Every label with a matching name is visited, and the last match is the one
                // removed.
                foreach (LabeledImage li in wrapPanelDialogs.Children)
                {
                    if (li.LabelText == mcToDelete.Name)
                    {
                        dlgToDelete = li;
                    }
                }

                if (dlgToDelete != null)
                {
                    wrapPanelDialogs.Children.Remove(dlgToDelete);
                }
            }
            else
            {
                mcToDelete.DeselectRightControl();
                mcToDelete.DeselectLeftControl();
                mcToDelete.DeselectTopControl();
                mcToDelete.DeselectBottomControl();
            }

            if (mcToDelete.Child != null)
            {
                Canvas canvas = mcToDelete.Child as Canvas;
                if ((canvas != null)&&(canvas.Children.Count > 0))
                {
                    // Nested controls are removed from the shared list, not from the canvas, so
                    // the canvas collection being enumerated is not modified during the loop.
                    foreach (var element in canvas.Children)
                    {
                        MobileControl mc = element as MobileControl;
                        if (mc != null)
                        {
                            DeleteControl(mc);
                        }
                    }
                }
            }

            // The selection moves to the surface before removal, so the combo box does not keep
            // pointing at an index that is about to vanish or shift.
            comboBoxControls.SelectedIndex = 0;
            mobileControls.Remove(mcToDelete);
        }

        /// <summary>
        /// Builds the result that the caller reads through RemoteDesign: the surface tree with the
        /// zoom, landscape flag, time of change and a copy of the current icon, plus every dialog
        /// in the shared list serialised separately. The list is cleared only after Close.
        /// </summary>
        private void btnSaveAndCloseClick(object sender, RoutedEventArgs e)
        {
            serializableDesign = BuildSerializableDesign(designSurface);
            serializableDesign.LastChange = DateTime.Now;
            serializableDesign.Zoom = designSurface.Zoom;
            serializableDesign.LandscapeProfile = chkBxLandscape.IsChecked.Value;

            if (profileIcon != null)
            {
                // A deep copy, so the window's own icon object can be disposed later without
                // affecting the saved design.
                serializableDesign.IconImage = profileIcon.DeepCopyImage();
            }          

            serializableDesign.ProfileDialogs = new List<SerializableMobileControl>();
            foreach (MobileControl md in mobileControls)
            {
                if (md.DialogControl)
                {
                    serializableDesign.ProfileDialogs.Add(BuildSerializableDesign(md));
                }
            }
            
            this.DialogResult = true;            
            this.Close();
            mobileControls.Clear();
        }

        /// <summary>
        /// Converts a control and, recursively, every MobileControl on its child canvas into a
        /// serialisable tree that keeps the type, properties, data sink and source settings and
        /// GUID. Controls without a Canvas child get an empty Children list.
        /// </summary>
        public static SerializableMobileControl BuildSerializableDesign(MobileControl mobileControl)
        {
            SerializableMobileControl serializableDesign = new SerializableMobileControl();  
            serializableDesign.ControlType = mobileControl.ControlType;
            serializableDesign.Properties = mobileControl.ControlProperties;
            foreach (MobilePropertyDescriptor propDesc in serializableDesign.Properties)
            {
                // For a string[] property the value holds the selected index as text. The item
                // list is dropped and only the index is kept as an int, so "2" becomes 2; text
                // that is not a number makes int.Parse throw.
                if (propDesc.PropertyType == typeof(string[]))
                {
                    int selectedIndex = int.Parse(propDesc.Value.ToString());
                    propDesc.ItemsSource = null;
                    propDesc.Value = selectedIndex;
                }
            }

            serializableDesign.SupportsDataSink = mobileControl.SupportsDataSink;
            serializableDesign.DataSinkDataType = mobileControl.DataSinkDataType;
            serializableDesign.SupportsDataSource = mobileControl.SupportsDataSource;
            serializableDesign.DataSourceDataType = mobileControl.DataSourceDataType;
            serializableDesign.ControlGUID = mobileControl.ControlGUID;
            serializableDesign.Children = new List<SerializableMobileControl>();
            
            Canvas childContainer = null;
            if (mobileControl.Child != null)
            {
                childContainer = mobileControl.Child as Canvas;
            }

            if ((childContainer != null) && (childContainer.Children != null))
            {
                //Retreive all the child controls
                foreach (var element in childContainer.Children)
                {
                    MobileControl childMobileControl = element as MobileControl;

                    if (childMobileControl != null)
                    {
                        serializableDesign.Children.Add(BuildSerializableDesign(childMobileControl));
                    }
                }
            }

            return serializableDesign;
        }

        /// <summary>
        /// Creates an instance of the saved root type through its parameterless constructor and
        /// makes it the window's surface when it is a DesignSurface; only the saved zoom is taken
        /// from the design here.
        /// </summary>
        private void LoadExistingDesignSurface(SerializableMobileControl serializableDesign)
        {
            MobileControl mc = (MobileControl)Activator.CreateInstance(serializableDesign.ControlType);

            DesignSurface ds = mc as DesignSurface;
            ds.Zoom = serializableDesign.Zoom;

            if (ds != null)
            {
                designSurface = ds;
            }         
        }

        /// <summary>
        /// Turns alignment back on for a control and everything under it after a load. Grid line
        /// rendering is switched off on each child while its subtree is updated and switched back
        /// on before a single redraw.
        /// </summary>
        public static void EnableControlAlignment(MobileControl mobileControl)
        {
            mobileControl.IgnoreAlignment = false;

            Canvas childContainer = null;
            if (mobileControl.Child != null)
            {
                childContainer = mobileControl.Child as Canvas;
            }

            if ((childContainer != null) && (childContainer.Children != null))
            {
                //Retreive all the child controls
                foreach (var element in childContainer.Children)
                {
                    MobileControl childMobileControl = element as MobileControl;

                    if (childMobileControl != null)
                    {
                        childMobileControl.AllowGridLineRendering = false;
                        EnableControlAlignment(childMobileControl);
                        childMobileControl.AllowGridLineRendering = true;
                        childMobileControl.InvalidateVisual();
                    }
                }
            }            
        }

        /// <summary>
        /// Recreates one saved control and its subtree under parentCanvas and returns it. A saved
        /// DesignSurface is not recreated, because the window already has one; its children are
        /// loaded into the existing surface's canvas. Dialog controls are only registered in the
        /// shared list, so parentCanvas may be null for them.
        /// </summary>
        private MobileControl LoadSerializableDesign(SerializableMobileControl serializableDesign, Canvas parentCanvas)
        { 
            MobileControl rootControl = (MobileControl)Activator.CreateInstance(serializableDesign.ControlType);

            bool designSurfaceControl = false;
            
            //Don't add a new mobileControl because we have already created a design surface with the same mc.ControlType in the calling method.
            if (rootControl.ControlType != typeof(DesignSurface))
            {
                if (!rootControl.DialogControl)
                {
                    // This assumes the canvas is hosted directly by a MobileControl; the new
                    // control then follows its parent's size changes.
                    MobileControl parentMobileControl = parentCanvas.Parent as MobileControl;
                    parentMobileControl.SizeChanged += new SizeChangedEventHandler(rootControl.OnParentSizeChanged);
                                       
                    parentCanvas.Children.Add(rootControl);

                    // Uses adornerLayer, which is why the load waits for WindowLoaded.
                    ResizingAdorner ra = (ResizingAdorner)designSurface.AdornControl(rootControl);
                    adornerLayer.Add(ra);

                }

                MobileControl.ControlNameChangedDelegate cb = OnControlNameChanged;
                rootControl.BindCntrlNameChangedDelegate(cb);


                mobileControls.Add(rootControl);

                // Alignment is held off while the saved properties are applied, so the loaded
                // position and size stand as saved; EnableControlAlignment turns it back on once
                // the whole tree exists.
                rootControl.IgnoreAlignment = true;
                rootControl.LoadExistingProperties(serializableDesign.Properties, true);
                rootControl.ControlGUID = serializableDesign.ControlGUID;
            }
            else
            {
                designSurfaceControl = true;
            }

            if (serializableDesign.Children != null)
            {
                Canvas canvas = null;
                
                if (designSurfaceControl)
                {
                    canvas = designSurface.Child as Canvas;
                }
                else
                {
                    canvas = rootControl.Child as Canvas;
                }

                foreach (SerializableMobileControl child in serializableDesign.Children)
                {
                    LoadSerializableDesign(child, canvas);
                }
            
            }
            
            return rootControl;
        }

        /// <summary>
        /// Completes the two-step load for an existing design: it obtains the adorner layer above
        /// the scroll viewer, adorns the surface, rebuilds the saved controls and dialogs, and only
        /// then wires up the window and re-enables alignment.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            //Obtain reference to the design surface adorner.
            adornerLayer = AdornerLayer.GetAdornerLayer(scrollViewer);
            adornerLayer.Add(new ResizingAdorner(designSurface));

            if (delayDesignLoad)
            {
                delayDesignLoad = false;

                LoadSerializableDesign(delayedDesignToLoad, designSurface.Child as Canvas);

                if (delayedDesignToLoad.ProfileDialogs != null)
                {
                    foreach (SerializableMobileControl scDialog in delayedDesignToLoad.ProfileDialogs)
                    {
                        // Dialogs are recreated without a parent canvas and given icons without
                        // taking focus.
                        AddProfileDialogToView(LoadSerializableDesign(scDialog, null), false);
                    }
                }

                InitialiseDesignWindow();
                EnableControlAlignment(designSurface);
            }
        }

        /// <summary>
        /// Hovering selects a toolbox item and leaving deselects it; both reset the drag flag so
        /// that a press begun outside the item cannot start a drag.
        /// </summary>
        private void listViewToolbox_MouseEnter(object sender, MouseEventArgs e)
        {
            ListViewItem item = (ListViewItem)e.Source;
            if (item != null)
            {
                item.IsSelected = true;
            }
            mouseDownOnSetupItem = false;
        }

        private void listViewToolbox_MouseLeave(object sender, MouseEventArgs e)
        {
            ListViewItem item = (ListViewItem)e.Source;
            if (item != null)
            {
                item.IsSelected = false;
            }

            mouseDownOnSetupItem = false;
        }

        /// <summary>
        /// Called by the surface, and by a drop on the dialog strip, for each new control: it
        /// registers the control, shows its properties, tracks renames, selects it in the combo box
        /// and, for a dialog, adds its icon with focus.
        /// </summary>
        private void OnMobileControlAdded(MobileControl mc)
        {
            //Add control to active collection
            mobileControls.Add(mc);

            //Load properties
            LoadControlProperties(mc);

            //Hookup for control name changed events

            MobileControl.ControlNameChangedDelegate del = OnControlNameChanged;
            mc.BindCntrlNameChangedDelegate(del);

            //Select the new control in the controls combo box
            comboBoxControls.SelectedIndex = mobileControls.IndexOf(mc);


            if (mc.DialogControl)
            {
                AddProfileDialogToView(mc, true);
            }

        }

        /// <summary>
        /// Picks the icon image by dialog type; only the help, text entry and text view dialogs get
        /// an icon, and any other type is skipped. The label shows the control's name, which is how
        /// deletion, renaming and selection find the icon again.
        /// </summary>
        private void AddProfileDialogToView(MobileControl mc, bool focus)
        {
            LabeledImage li = null;
            if (mc.ControlType == typeof(MobileHelpDialog))
            {
                li = new LabeledImage("/RemoteDesigner;component/Controls/Images/HelpIcon16x16.png", mc.Name);
            }
            else if (mc.ControlType == typeof(MobileTextEntryDialog))
            {
                li = new LabeledImage("/RemoteDesigner;component/Controls/Images/TextDialog.png", mc.Name);
            }
            else if (mc.ControlType == typeof(MobileTextViewDialog))
            {
                li = new LabeledImage("/RemoteDesigner;component/Controls/Images/TextViewDialog.png", mc.Name);
            }

            if (li != null)
            {
                wrapPanelDialogs.Children.Add(li);

                if (focus)
                {
                    li.Focus();
                }

                li.GotFocus += new RoutedEventHandler(labeledImage_GotFocus);
            }

        }

        /// <summary>
        /// Runs for the icon that gained focus, finds the focused icon in the strip and selects the
        /// control whose name matches its label.
        /// </summary>
        void labeledImage_GotFocus(object sender, RoutedEventArgs e)
        {
            foreach (LabeledImage li in wrapPanelDialogs.Children)
            {
                if (li.IsFocused)
                {
                    foreach (MobileControl mc in mobileControls)
                    {
                        if (mc.Name == li.LabelText)
                        {
                            comboBoxControls.SelectedIndex = mobileControls.IndexOf(mc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A double click on a toolbox item creates that control, sized against the current
        /// surface, and hands it to the surface, which reports it back through
        /// OnMobileControlAdded.
        /// </summary>
        private void listViewToolbox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                //Handel the double click events from the toolbox
                ListViewItem item = (ListViewItem)e.Source;
                if (item != null)
                {
                    ToolboxItem selectedItem = (ToolboxItem)item.Content;
                    if (selectedItem != null)
                    {
                        MobileControl newMobileControl = selectedItem.CreateControl(GetDesignSurfaceSize());
                        designSurface.AddItem(newMobileControl);
                    }
                }
            }
        }

        private Size GetDesignSurfaceSize()
        {
            Size controlSize = new Size(designSurface.Width, designSurface.Height);
            return controlSize;
        }

        private void listViewToolbox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseDownOnSetupItem = true;
        }
        
        #region Control Name Generator

        /// <summary>
        /// Appends a number to the base name, starting at the count of existing controls of that
        /// type and stepping up until the name is free. For example, with Button0 and Button2
        /// present, the count is 2, Button2 is taken, and Button3 is returned.
        /// </summary>
        public static string GenerateControlName(string baseName, Type controlType)
        {
            List<string> existingNames = GetControlNames(controlType);

            int autoNameIDCounter = existingNames.Count;

            while (existingNames.Contains(baseName + autoNameIDCounter.ToString()))
            {
                autoNameIDCounter++;
            }

            return baseName + autoNameIDCounter.ToString();
        }

        /// <summary>
        /// Names are matched by exact control type, so a name shared by controls of different types
        /// is not found here.
        /// </summary>
        public static List<string> GetControlNames(Type controlType)
        {
            List<string> names = new List<string>();

            if (mobileControls != null)
            {
                foreach (MobileControl mobileControl in mobileControls)
                {
                    if (mobileControl.ControlType == controlType)
                    {
                        names.Add(mobileControl.Name);
                    }
                }
            }

            return names;
        }

        /// <summary>
        /// Returns one more than the highest command code among all buttons, but never less than
        /// 100; codes 100 and 105 give 106, and no buttons give 100.
        /// </summary>
        public static int GenerateUniqueButtonCode()
        {
            int buttonCode = 100;

            if (mobileControls != null)
            {
                foreach (MobileControl mobileControl in mobileControls)
                {
                    if (mobileControl.ControlType == typeof(MobileButton))
                    {
                        MobileButton mb = mobileControl as MobileButton;
                        int cntrlBtnCode = (int)mb.CommandCode.Value;
                        if (cntrlBtnCode >= buttonCode)
                        {
                            buttonCode = cntrlBtnCode + 1;
                        }
                    }
                }
            }

            return buttonCode;
        }

        /// <summary>
        /// Rejects a name containing any character other than ASCII letters, digits and underscore,
        /// or one already used by a control of the same type, and warns the user in either case. An
        /// empty name passes the character test.
        /// </summary>
        public static bool CheckControlName(string oldName, string name, Type controlType)
        {
            bool success = true;

            if (Regex.IsMatch(name, @"[^a-zA-Z_0-9]"))
            {
                string message = "Invalid character in control name";
                VectirMessageBoxes.ShowWarning(message);
                success = false;
            }
            else
            {
                List<string> names = GetControlNames(controlType);
                if (names.Contains(name))
                {
                    success = false;
                    string message = "A control called '" + name + "' already exists.";
                    VectirMessageBoxes.ShowWarning(message);
                }
            }

            return success;
        }

        #endregion Control Name Generator

        /// <summary>
        /// Sizes the value column to fill the list width left over after the name column and a
        /// 3-pixel margin, and subtracts 17 more when the list can scroll vertically. This assumes
        /// the list view's template has a Border holding a ScrollViewer as its first visual child.
        /// </summary>
        private void OnListViewPropertiesLayout(object sender, EventArgs e)
        {
            if (IsVisible)
            {
                Border border = VisualTreeHelper.GetChild(listViewProperties, 0) as Border;
                ScrollViewer scrollViewer = border.Child as ScrollViewer;
                if (scrollViewer.ScrollableHeight > 0)
                {
                    colValue.Width = listViewProperties.ActualWidth - colName.Width - 3 - 17;
                }
                else
                {
                    colValue.Width = listViewProperties.ActualWidth - colName.Width - 3;
                }
            }
        }

        /// <summary>
        /// Pressing Return in a bound text box pushes its text to the property at once, without
        /// waiting for focus to leave.
        /// </summary>
        private void textBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox tb = sender as TextBox;
                System.Windows.Data.BindingExpression be = tb.GetBindingExpression(TextBox.TextProperty);
                if (be != null)
                {
                    be.UpdateSource();
                }
            }
        }

       
        /// <summary>
        /// Selects the control whose name matches the clicked combo item, closes the drop-down and
        /// marks the event handled.
        /// </summary>
        private void OnControlsComboMouseUp(object sender, MouseButtonEventArgs e)
        {
            ComboBoxItem selectedComboItem = sender as ComboBoxItem;
            foreach (MobileControl mc in mobileControls)
            {
                if (mc.Name == selectedComboItem.Content.ToString())
                {
                    comboBoxControls.SelectedIndex = mobileControls.IndexOf(mc);
                }
            }
            comboBoxControls.IsDropDownOpen = false;

            e.Handled = true;
        }

        /// <summary>
        /// The index guard skips the -1 that a cleared selection reports, since Count is then above
        /// it and the list is not empty; in that case indexing would throw.
        /// </summary>
        private void ComboBoxControlsIndexChanged(object sender, SelectionChangedEventArgs args)
        {
            if ((mobileControls.Count > 0)&&(comboBoxControls.SelectedIndex < mobileControls.Count))
            {
                MobileControl selectedControl = mobileControls[comboBoxControls.SelectedIndex];
                LoadControlProperties(selectedControl);

                // A dialog has no place on the surface, so its icon takes focus and the surface
                // loses its selection; any other control is selected on the surface.
                if (selectedControl.DialogControl)
                {
                    foreach (LabeledImage li in wrapPanelDialogs.Children)
                    {
                        if (li.LabelText == selectedControl.Name)
                        {
                            li.Focus();
                        }
                    }

                    designSurface.DeselectLastControl();
                }
                else
                {
                    designSurface.SelectControl(selectedControl);
                }
            }
        }

        /// <summary>
        /// Refills the shared ActiveProperties collection instead of replacing it, so the list view
        /// bound to it shows the rows of the given control.
        /// </summary>
        private void LoadControlProperties(MobileControl mc)
        {
            ActiveProperties.Clear();

            foreach (MobilePropertyDescriptor propDesc in mc.ControlProperties)
            {
                ActiveProperties.Add(propDesc);
            }
        }

        /// <summary>
        /// Called by the surface when an item is selected; only controls that are in the shared
        /// list move the combo box and the property grid.
        /// </summary>
        private void OnDesignSurfaceItemSelected(Border item)
        {
            MobileControl mobileControl = item as MobileControl;

            if (mobileControl != null)
            {
                selectedControl = mobileControl;

                if (mobileControls.Contains(mobileControl))
                {
                    comboBoxControls.SelectedIndex = mobileControls.IndexOf(mobileControl);
                    LoadControlProperties(mobileControl);
                }
            }
        }

        /// <summary>
        /// Opens the image editor that fits the selected control and property row. Image boxes and
        /// buttons get a multi-image dialog, a progress bar's thumb row gets a single-image dialog,
        /// and other types edit their background image. Each dialog is seeded with deep copies, so
        /// a cancel leaves the current images untouched.
        /// </summary>
        private void OnSelectImageClick(object sender, RoutedEventArgs e)
        {
            int selectedControlIndex   = comboBoxControls.SelectedIndex;
            MobileControl selectedDesignerControl = mobileControls[selectedControlIndex];
            LoadImageDialog lId = new LoadImageDialog(LastFileDialogDirectory);
            var btnSender = sender as Button;
            MobilePropertyDescriptor propDesc = FindPropertyDescriptorFromButton(btnSender);

            if (selectedDesignerControl.ControlType == typeof(MobileImageBox))
            {
                MobileImageBox selectedImageBoxControl = selectedDesignerControl as MobileImageBox;
                LoadImageStatesDialog lImageStatesDialog = new LoadImageStatesDialog(LastFileDialogDirectory);
                if (selectedImageBoxControl.Images.Value != null)
                {
                    var imageList = selectedImageBoxControl.Images.Value as List<System.Drawing.Image>;
                    var imageListCopy = imageList.DeepCopyImages();
                    lImageStatesDialog = new LoadImageStatesDialog(imageListCopy, LastFileDialogDirectory);
                }

                if (lImageStatesDialog.ShowDialog().Value)
                {
                    // The old images are disposed only after OK, since the dialog worked on copies
                    // of them.
                    ClearImageList(selectedImageBoxControl.Images);
                    var imagesToSet = new List<System.Drawing.Image>();
                    foreach (var image in lImageStatesDialog.GetImages())
                    {
                        imagesToSet.Add(image);
                    }
                    selectedImageBoxControl.Images.Value = imagesToSet;
                    LastFileDialogDirectory = lImageStatesDialog.LastFileDialogDirectory;
                }
                designSurface.SelectControl(selectedDesignerControl);
            }
            else if (selectedDesignerControl.ControlType == typeof(MobileButton))
            {
                MobileButton selectedButtonControl = selectedDesignerControl as MobileButton;
                LoadImageStatesDialog lImageStatesDialog = new LoadImageStatesDialog(LastFileDialogDirectory);

                // Only the default and pressed image rows are handled; any other row on a button
                // just reselects the control.
                if (propDesc.ID == "defaultBtnImages" || propDesc.ID == "pressedBtnImages")
				{
                    var imageList = propDesc.ID == "defaultBtnImages" ?  selectedButtonControl.DefaultImages : selectedButtonControl.PressedImages;

                    if (imageList.Value != null)
                    {
                        var images = imageList.Value as List<System.Drawing.Image>;
                        var imageListCopy = images.DeepCopyImages();
                        lImageStatesDialog = new LoadImageStatesDialog(imageListCopy, LastFileDialogDirectory);
                    }
                    else
                    {
                        lImageStatesDialog = new LoadImageStatesDialog(LastFileDialogDirectory);
                    }

                    if (lImageStatesDialog.ShowDialog().Value)
                    {
                        ClearImageList(imageList);
                        var imagesToSet = new List<System.Drawing.Image>();
                        foreach (var image in lImageStatesDialog.GetImages())
                        {
                            imagesToSet.Add(image);
                        }

                        if (propDesc.ID == "defaultBtnImages")
                        {
                            selectedButtonControl.DefaultImages.Value = imagesToSet;
                        }
                        else if (propDesc.ID == "pressedBtnImages")
                        {
                            selectedButtonControl.PressedImages.Value = imagesToSet;
                        }

                        LastFileDialogDirectory = lImageStatesDialog.LastFileDialogDirectory;
                    }
                }

                designSurface.SelectControl(selectedDesignerControl);
            }
            else if (selectedDesignerControl.ControlType == typeof(MobileProgressBar))
            {
                var pbControl = selectedDesignerControl as MobileProgressBar;

                // The single-image dialog is used only for the thumb image row; other rows on a
                // progress bar do nothing.
                if (propDesc.ID == "thumbImage")
                {
                    if (pbControl.ThumbImage.Value != null)
                    {
                        var image = (System.Drawing.Image)pbControl.ThumbImage.Value;
                        lId.LoadedImage = image.DeepCopyImage();
                    }

                    if (lId.ShowDialog().Value)
                    {
                        pbControl.ThumbImage.Value = lId.LoadedImage;
                        pbControl.SetThumbImage();
                        LastFileDialogDirectory = lId.LastFileDialogDirectory;
                    }
                }
            }
            else
            {
                if (selectedDesignerControl.BackgroundImage.Value != null)
                {
                    var image = (System.Drawing.Image)selectedDesignerControl.BackgroundImage.Value;
                    lId.LoadedImage = image.DeepCopyImage();
                }

                if (lId.ShowDialog().Value)
                {
                    selectedDesignerControl.BackgroundImage.Value = lId.LoadedImage;
                    // Each control is passed to SelectControl in turn, then the adorners are
                    // cleared and only the edited control is selected again.
                    foreach (MobileControl mobileControl in mobileControls)
                    {
                        designSurface.SelectControl(mobileControl);
                    }
                    designSurface.DeselectAdorners();
                    designSurface.SelectControl(selectedDesignerControl);
                    LastFileDialogDirectory = lId.LastFileDialogDirectory;
                }
            }
        }

        /// <summary>
        /// Disposes every image in the list, ignoring any failure, and then empties the same list
        /// object so that the descriptor no longer refers to disposed images.
        /// </summary>
        private void ClearImageList(MobilePropertyDescriptor imageListDescriptor)
        {
            if (imageListDescriptor.Value != null)
            {
                var images = imageListDescriptor.Value as List<System.Drawing.Image>;
                foreach (var image in images)
                {
                    try
                    {
                        // Dispose of previously loaded assests
                        image.Dispose();
                    }
                    catch (Exception) { }
                }

                // Remove refs to them
                images.Clear();
            }
        }

        /// <summary>
        /// The clicked button sits inside a property row, so the walk up the visual tree to its
        /// ListViewItem yields the row's descriptor as the item content.
        /// </summary>
        private MobilePropertyDescriptor FindPropertyDescriptorFromButton(Button btnSender)
        {
            DependencyObject obj2 = VisualTreeWalker.FindVisualTreeRoot<ListViewItem>(btnSender);
            ListViewItem item = obj2 as ListViewItem;
            MobilePropertyDescriptor propDesc = null;

            propDesc = item.Content as MobilePropertyDescriptor;

            return propDesc;
        }

        /// <summary>
        /// Opens the text editor for a help or text view dialog, sized from the surface's control
        /// width and height. A null text is replaced with an empty string first, and title, text
        /// and close message are written back only on OK.
        /// </summary>
        private void OnEditHelpDialogClick(object sender, RoutedEventArgs e)
        {
            int selectedControlIndex = comboBoxControls.SelectedIndex;
            MobileControl selectedDesignerControl = mobileControls[selectedControlIndex];

            
            if (selectedDesignerControl is MobileHelpDialog)
            {
                MobileHelpDialog helpControl = selectedDesignerControl as MobileHelpDialog;

                if (helpControl.Text.Value == null)
                {
                    helpControl.Text.Value = "";
                }
                HelpTextDialog helpDia = new HelpTextDialog(helpControl, (int)designSurface.ControlWidth.Value, (int)designSurface.ControlHeight.Value);
                
                if (helpDia.ShowDialog() == true)
                {
                    helpControl.Text.Value = helpDia.DialogText;
                    helpControl.Title.Value = helpDia.TitleText;
                    helpControl.CloseDialogMessage.Value = helpDia.CloseText;
                }
            }
            else if (selectedDesignerControl is MobileTextViewDialog)
            {
                MobileTextViewDialog viewControl = selectedDesignerControl as MobileTextViewDialog;

                if (viewControl.Text.Value == null)
                {
                    viewControl.Text.Value = "";
                }
                HelpTextDialog helpDia = new HelpTextDialog(viewControl, (int)designSurface.ControlWidth.Value, (int)designSurface.ControlHeight.Value);

                if (helpDia.ShowDialog() == true)
                {
                    viewControl.Text.Value = helpDia.DialogText;
                    viewControl.Title.Value = helpDia.TitleText;
                    viewControl.CloseDialogMessage.Value = helpDia.CloseText;
                }
            }
        }

        /// <summary>
        /// Edits a colour stored as a 64-bit value with alpha in bits 24 to 31, then red, green and
        /// blue in the lower bytes. The picker result is stored fully opaque, so red 0x12, green
        /// 0x34 and blue 0x56 become 0xFF123456.
        /// </summary>
        private void OnSelectColourClick(object sender, RoutedEventArgs e)
        {
            MobilePropertyDescriptor propDesc = FindPropertyDescriptorFromButton(sender as Button);
            
            System.Windows.Forms.ColorDialog colorPicker = new System.Windows.Forms.ColorDialog();
            colorPicker.SolidColorOnly = false;

            // The cast unboxes the value, so it only works when the descriptor holds an Int64.
            Int64 colorAsLong = (Int64)propDesc.Value;

            colorPicker.Color = System.Drawing.Color.FromArgb(
                (int)((byte)(colorAsLong >> 24)),
                (int)((byte)(colorAsLong >> 16)),
                (int)((byte)(colorAsLong >> 8)),
                (int)((byte)(colorAsLong >> 0)));
            colorPicker.FullOpen = true;
            colorPicker.AnyColor = true;

            if (colorPicker.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Int64 newColorLong = 0xFF000000;
                newColorLong |= (((Int64)colorPicker.Color.R) << 16) & 0x00FF0000;
                newColorLong |= (((Int64)colorPicker.Color.G) << 8) & 0x0000FF00;
                newColorLong |= ((Int64)colorPicker.Color.B) & 0x000000FF;

                propDesc.Value = newColorLong;

                int selectedControlIndex = comboBoxControls.SelectedIndex;

                // Choosing a background colour also sets the selected control's
                // TransparentBackground property to 1.
                if (propDesc.ID == "backgroundColor")
                {
                    MobileControl selectedDesignerControl = mobileControls[selectedControlIndex];
                    selectedDesignerControl.TransparentBackground.Value = (int)1;
                }
            }
        }

        /// <summary>
        /// Ending any left click in the window stops a pending toolbox drag and clears the
        /// surface's adorners and last selection.
        /// </summary>
        private void DesignWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mouseDownOnSetupItem = false;
            if (designSurface != null)
            {
                designSurface.DeselectAdorners();
                designSurface.DeselectLastControl();
            }
        }

        /// <summary>
        /// Starts a move drag of the toolbox item while the button is still held after a press on
        /// the toolbox; the drop targets read it back as a ToolboxItem.
        /// </summary>
        private void listViewToolbox_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) &&
               (mouseDownOnSetupItem) &&
               (listViewToolbox.SelectedItem != null))
            {
                ToolboxItem selectedItem = (ToolboxItem)listViewToolbox.SelectedItem;
                if (selectedItem != null)
                {
                    DragDrop.DoDragDrop(this, selectedItem, DragDropEffects.Move);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Only dialogs have icons, so only their labels need the new name to keep name-based
        /// lookup working.
        /// </summary>
        private void OnControlNameChanged(MobileControl mc, string oldName, string newName)
        {
            if (mc.DialogControl)
            {
                //Update the labelled images
                foreach (LabeledImage pnlXChild in wrapPanelDialogs.Children)
                {
                    if (pnlXChild.LabelText == oldName)
                    {
                        pnlXChild.LabelText = newName;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts toolbox drops on the dialog strip, but only dialog controls are added; data that
        /// cannot be read as a ToolboxItem is ignored.
        /// </summary>
        private void wrapPanelDialogs_Drop(object sender, DragEventArgs e)
        {
            ToolboxItem selectedItem = null;

            // Try to get the selected item (if none was, do nothing).
            try
            {
                selectedItem = (ToolboxItem)e.Data.GetData(typeof(ToolboxItem));
            }
            catch (Exception) { }

            // If we still have an item
            if (selectedItem != null)
            {
                MobileControl newMobileControl = selectedItem.CreateControl(GetDesignSurfaceSize());
                if (newMobileControl.DialogControl)
                {
                    OnMobileControlAdded(newMobileControl);
                }
            }
        }

        /// <summary>
        /// Grid lines are hidden across the whole tree while the surface canvas is written to the
        /// chosen PNG, then shown again.
        /// </summary>
        private void btnExportAsImage_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "PNG Files (*.png)|*.png";
            dlg.FileName = "exportedDesign.png";
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            ShowHideGridLines(designSurface, false);
            Renderer.ExportToPng(new Uri(dlg.FileName), designSurface.Child as Canvas);
            ShowHideGridLines(designSurface, true);
        }

        /// <summary>
        /// Sets grid line visibility on a control and all controls nested under it; the layout
        /// update makes the change take effect before returning, which the export depends on.
        /// </summary>
        public static void ShowHideGridLines(MobileControl mobileControl, bool visible)
        {
            mobileControl.ShowGridLines = visible;
            mobileControl.InvalidateVisual();
            mobileControl.ShowGridLines = visible;
            mobileControl.UpdateLayout();

            Canvas childContainer = null;
            if (mobileControl.Child != null)
            {
                childContainer = mobileControl.Child as Canvas;
            }

            if ((childContainer != null) && (childContainer.Children != null))
            {
                //Retreive all the child controls
                foreach (var element in childContainer.Children)
                {
                    MobileControl childMobileControl = element as MobileControl;

                    if (childMobileControl != null)
                    {
                        ShowHideGridLines(childMobileControl, visible);
                    }
                }
            }
        }

        private void zoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SetDesignZoom(e.NewValue);
        }

        /// <summary>
        /// Turns a percentage into a uniform scale, so 150 gives 1.5, and shows it truncated in the
        /// label, so 99.7 shows as 99%. The null checks let it run before the named elements and
        /// the transform exist. CenterX is half the viewport width minus half the surface width, so
        /// an 800-wide viewport and a 400-wide surface give 200.
        /// </summary>
        private void SetDesignZoom(double zoomPercent)
        {
            if(lblZoomValue != null)
                lblZoomValue.Content = ((int)zoomPercent).ToString() + "%";

            if ((scaleTransform != null) && (scrollViewer != null))
            {
                scaleTransform.ScaleX = (zoomPercent / 100);
                scaleTransform.ScaleY = (zoomPercent / 100);

                scrollViewer.InvalidateArrange();
                scrollViewer.InvalidateMeasure();

                double viewPortMid  = scrollViewer.ActualWidth / 2;
                double surfaceMid = designSurface.Width / 2;

                scaleTransform.CenterX = viewPortMid  - surfaceMid ;

                designSurface.Zoom =(int) zoomPercent;
            }
        }

        /// <summary>
        /// Lets the user pick an icon file, re-encodes it as PNG into memory and accepts it only if
        /// it is at most 256 pixels in each direction; an oversized image only triggers a warning
        /// and leaves the current icon unchanged. The last folder is remembered whenever the user
        /// confirms a file, even if loading fails.
        /// </summary>
        private void BtnLoadIconClick(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog();
            Stream fs = null;

            System.Drawing.Image newImage = null;

            if (LastFileDialogDirectory != null && Directory.Exists(LastFileDialogDirectory))
            {
                dlg.InitialDirectory = LastFileDialogDirectory;
            }
            
			dlg.Filter = "Image Files (*.png, *.jpg, *.jpeg)|*.png;*.jpg;*.jpeg";

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if ((fs = dlg.OpenFile()) != null)
                {
                    try
                    {
                        //Convert to png and deep copy
                        var tmpSrcImage = System.Drawing.Image.FromStream(fs);
                        // The memory stream is not disposed, because an image created from a
                        // stream needs that stream for as long as the image is used.
                        MemoryStream ms = new MemoryStream();
                        tmpSrcImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        newImage = System.Drawing.Image.FromStream(ms);
                        tmpSrcImage.Dispose();
                        tmpSrcImage = null;
                        //ms stays open for the life of newImage
                    }
                    catch (Exception ex)
                    {
                        VectirMessageBoxes.ShowError("Error loading image - " + ex.Message);
                    }
                    finally
                    {
                        fs.Dispose();
                    }
                }

                LastFileDialogDirectory = Path.GetDirectoryName(dlg.FileName);
            }

            if (newImage != null)
            {
                if (newImage.Width > 256 || newImage.Height > 256)
                {
                    VectirMessageBoxes.ShowWarning("The maximum icon size is 256x256 pixels. Please resize or choose a smaller image.");
                    return;
                }

                profileIcon = newImage;
                imgProfielIcon.Source = newImage.GetWPFImageSource();
            }
        }

        /// <summary>
        /// Disposes the current icon and shows the default one in its place; nothing happens when
        /// no icon is set.
        /// </summary>
        private void BtnClearIconClick(object sender, RoutedEventArgs e)
        {
            if (profileIcon != null)
            {
                try
                {
                    // Dispose of previously loaded assests
                    profileIcon.Dispose();
                }
                catch (Exception) { }

                profileIcon = Renderer.GetDefaultProfileIcon();

                imgProfielIcon.Source = profileIcon.GetWPFImageSource();
            }
        }

        /// <summary>
        /// The metadata is replaced only when the metadata dialog is confirmed with OK.
        /// </summary>
        private void btnMetadata_Click(object sender, RoutedEventArgs e)
        {
            var mdDlg = new MetadataDialog(remoteMetadata);

            if (mdDlg.ShowDialog().Value)
            {
                remoteMetadata = mdDlg.GetRemoteMetadata();
            }
        }

        /// <summary>
        /// Edits the font of the selected control, which is cast to MobileButton, through the
        /// Windows Forms font dialog. Its MIDP weight and style are mapped to bold, italic and
        /// underline flags and back again.
        /// </summary>
        private void OnSelectFontClick(object sender, RoutedEventArgs e)
        {
            int selectedControlIndex = comboBoxControls.SelectedIndex;
            MobileButton selectedDesignerControl = mobileControls[selectedControlIndex] as MobileButton;
            MobilePropertyDescriptor propDesc = FindPropertyDescriptorFromButton(sender as Button);


            System.Windows.Forms.FontDialog fontDlg = new System.Windows.Forms.FontDialog();

            string fontName = propDesc.Value as string;
            int fontSize = (int)selectedDesignerControl.FontSize.Value;

            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;

            MIDPFontWeight fontWeight = (MIDPFontWeight)(int)selectedDesignerControl.MIDPFontWeight.Value;
            MIDPFontStyle fontStyle = (MIDPFontStyle)(int)selectedDesignerControl.MIDPFontStyle.Value;

            if (fontWeight == MIDPFontWeight.Bold)
            {
                fs |= System.Drawing.FontStyle.Bold;
            }
            if ((fontStyle == MIDPFontStyle.Italic) || (fontStyle == MIDPFontStyle.ItalicUnderlined))
            {
                fs |= System.Drawing.FontStyle.Italic;
            }
            if ((fontStyle == MIDPFontStyle.Underlined) || (fontStyle == MIDPFontStyle.ItalicUnderlined))
            {
                fs |= System.Drawing.FontStyle.Underline;
            }

            fontDlg.Font = new System.Drawing.Font(fontName, fontSize, fs);


            if (fontDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                propDesc.Value = fontDlg.Font.Name;
                // Convert.ToInt32 rounds halves to the nearest even number, so a size of 10.5
                // becomes 10 and 11.5 becomes 12.
                selectedDesignerControl.FontSize.Value = Convert.ToInt32(fontDlg.Font.Size);
                if (fontDlg.Font.Bold)
                {
                    selectedDesignerControl.MIDPFontWeight.Value = (int)MIDPFontWeight.Bold;
                }
                else
                {
                    selectedDesignerControl.MIDPFontWeight.Value = (int)MIDPFontWeight.Normal;
                }

                if (fontDlg.Font.Italic)
                {
                    // Italic and underline together map to ItalicUnderlined; underline alone maps
                    // to Underlined, and neither maps to Plain.
                    selectedDesignerControl.MIDPFontStyle.Value = (int)(fontDlg.Font.Underline ? MIDPFontStyle.ItalicUnderlined : MIDPFontStyle.Italic);
                }
                else
                {
                    selectedDesignerControl.MIDPFontStyle.Value = (int)(fontDlg.Font.Underline ? MIDPFontStyle.Underlined : MIDPFontStyle.Plain);
                }
            }
        }

        #endregion Event Handlers


    }
}
