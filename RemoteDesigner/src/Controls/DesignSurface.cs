/*
 * Hosts a design canvas on which mobile controls are added, selected, dragged, nudged with the
 * arrow keys and moved between the surface and panel canvases. Mouse-down hit-tests the point,
 * takes the owner of the nearest enclosing canvas as the selection and shows its ResizingAdorner.
 * Mouse-move shifts the selection by the pointer delta since the last point. Mouse-up runs a
 * visual hit test whose callback re-parents the control into the canvas under the pointer, then
 * converts its offset and writes Xlocation and Ylocation. Toolbox drops create a control and place
 * it through a second hit-test callback. The handlers share adornerList, the selection and the
 * drag origin.
 */
namespace RemoteDesigner.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Vectir.ControlLib.Controls;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Collections.ObjectModel;
    using System.Windows.Documents;
    using System.Windows.Input;
    using Vectir.ControlLib.Utility;
    using RemoteDesigner.Controls.Layout;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// The surface is itself a MobileControl; top-level controls sit on its controlSurface canvas,
    /// and panels carry their own canvases that can receive dragged or dropped controls.
    /// </summary>
    [Serializable]
    public class DesignSurface : MobileControl
    {
        #region Private vars

        /// <summary>
        /// Set only when a drag may begin, which is a mouse-down on a control with no alignment and
        /// not on the bare surface. Cleared on mouse-up, or when a move event finds the left button
        /// released.
        /// </summary>
        private Boolean mouseLeftDown = false;
        /// <summary>
        /// Pointer position relative to controlSurface from which the next move delta is measured.
        /// It advances on every accepted move, so deltas never accumulate twice.
        /// </summary>
        private Point mouseDownPoint;
        /// <summary>
        /// Most recent move position; a move event that reports this same point again is ignored.
        /// </summary>
        private Point mouseMovePt;
        /// <summary>
        /// Adorner layer of controlSurface, fetched again before each adorner is added.
        /// </summary>
        private AdornerLayer adornerLayer;
        /// <summary>
        /// Every adorner made by AdornControl. Selection, deselection and deletion walk this list
        /// to match an adorner to its control.
        /// </summary>
        private List<ResizingAdorner> adornerList;
        private ResizingAdorner selectedAdorner;
        private Canvas selectedCanvas;
        /// <summary>
        /// Set for the length of one move-handler run, so a nested move event does not run the drag
        /// body again.
        /// </summary>
        private Boolean controlMoveActive = false;
        /// <summary>
        /// Running Canvas.Left of the dragged control. It is seeded at mouse-down and grown by each
        /// move delta, and canvasY does the same for Canvas.Top.
        /// </summary>
        private Double canvasX;
        private Double canvasY;
        private ItemSelectedDelegate itemSelectedDelegate;
        private ControlAddedDelegate controlAddedDelegate;
        /// <summary>
        /// Control built from the dropped toolbox item. HitTestToolboxCallback reads it while the
        /// drop hit test runs.
        /// </summary>
        private MobileControl draggedToolboxControl;
        /// <summary>
        /// Drop position relative to controlSurface, which is the same frame in which Xlocation and
        /// Ylocation are set for top-level controls.
        /// </summary>
        private Point toolBoxDropPoint;
        /// <summary>
        /// Current selection. It is null when nothing is selected or after a failed mouse-down.
        /// </summary>
        private MobileControl selectedMobileControl;
        #endregion

        #region Constructor

        /// <summary>
        /// Sets a default 200 by 200 size and a zoom of 100.
        /// </summary>
        public DesignSurface()        
        {
            this.Width = 200;
            this.Height = 200;
            Zoom = 100;
            this.SetBackgroundColor(0xFFFFFFFF);
            BackgroundColor.Value = 0xFFFFFFFFL;
            this.TransparentBackground.Value = 1;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Removes the alignment, location and transparency properties from the surface's own
        /// property collection, each only if present. It then wires the mouse, key and drop
        /// handlers and enables dropping. adornerList is created here, and AdornControl needs it,
        /// so this must run before any control is added.
        /// </summary>
        public override void InitialiseControl()
        {
            ControlName.Value = "DesignSurface";
            this.Name = "DesignSurface";                        
            this.SnapsToDevicePixels = true;

            if (properties.Contains(AlignmentHorizontal))
                properties.Remove(AlignmentHorizontal);
            if (properties.Contains(AlignmentVertical))
                properties.Remove(AlignmentVertical);
            if (properties.Contains(Xlocation))
                properties.Remove(Xlocation);
            if (properties.Contains(Ylocation))
                properties.Remove(Ylocation);
            if (properties.Contains(TransparentBackground))
                properties.Remove(TransparentBackground);
            this.MouseMove += new MouseEventHandler(DesignSurface_MouseMove);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(DesignSurface_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(DesignSurface_MouseLeftButtonUp);
            this.MouseLeave += new MouseEventHandler(DesignSurface_MouseLeave);
            this.Drop += new DragEventHandler(DesignSurface_Drop);
            this.KeyDown += new KeyEventHandler(DesignSurface_KeyDown);
            this.AllowDrop = true;

            if (adornerList == null)
                adornerList = new List<ResizingAdorner>();
        }

        /// <summary>
        /// The property-collection overload does nothing for the surface.
        /// </summary>
        public override void InitialiseControl(ObservableCollection<MobilePropertyDescriptor> controlProperties)
        {
        }

        public int Zoom { get; set; }

        /// <summary>
        /// Arrow keys move the selection by one unit through its Xlocation or Ylocation value; for
        /// example, Up from a Ylocation of 10 gives 9. Only arrow keys are marked handled, so other
        /// keys pass on, and nothing happens when no control is selected.
        /// </summary>
        void DesignSurface_KeyDown(object sender, KeyEventArgs e)
        {
            if (selectedMobileControl != null)
            {
                switch (e.Key)
                {
                    case Key.Up:
                        selectedMobileControl.Ylocation.Value = (int)selectedMobileControl.Ylocation.Value - 1;
                        e.Handled = true;
                        break;
                    case Key.Down:
                        selectedMobileControl.Ylocation.Value = (int)selectedMobileControl.Ylocation.Value + 1;
                        e.Handled = true;
                        break;
                    case Key.Left:
                        selectedMobileControl.Xlocation.Value = (int)selectedMobileControl.Xlocation.Value - 1;
                        e.Handled = true;
                        break;
                    case Key.Right:
                        selectedMobileControl.Xlocation.Value = (int)selectedMobileControl.Xlocation.Value + 1;
                        e.Handled = true;
                        break;
                }
            }
        }

        public MobileControl SelectedMobileControl
        {
            get
            {
                return this.selectedMobileControl;
            }
        }

        public override string GetTypeName()
        {
            return "designSurface";
        }

        // Indicates what data types the control can send
        public override Boolean SupportsDataSink
        {
            get
            {
                return false;
            }
        }

        public override Type DataSinkDataType
        {
            get
            {
                return null;
            }
        }

        // Indicates what data types the control can receive
        public override Boolean SupportsDataSource
        {
            get
            {
                return false;
            }
        }

        public override Type DataSourceDataType
        {
            get
            {
                return null;
            }
        }
       
        // Gets the control type
        public override Type ControlType { get { return typeof(DesignSurface); } }
        public override bool DialogControl { get { return false; } }
        
        #endregion

        #region Delegates

        public delegate void ItemSelectedDelegate(Border item);
        public delegate void ControlAddedDelegate(MobileControl mc);

        /// <summary>
        /// Holds a single handler; binding again replaces the earlier one.
        /// </summary>
        public void BindItemSelectedDelegate(ItemSelectedDelegate itemDelegate)
        {
            this.itemSelectedDelegate = itemDelegate;
        }

        /// <summary>
        /// Holds a single handler; binding again replaces the earlier one.
        /// </summary>
        public void BindControlAddedDelegate(ControlAddedDelegate dlgt)
        {
            this.controlAddedDelegate = dlgt;
        }
        #endregion

        #region Utility

        /// <summary>
        /// Places a non-dialog control directly on controlSurface at its stored location and
        /// subscribes it to the surface's SizeChanged. It then adorns the control and shows that
        /// adorner as the selected one. Dialog controls skip all of this and only reach the
        /// added-control callback.
        /// </summary>
        public void AddItem(MobileControl mc)
        {
            if (!mc.DialogControl)
            {
                this.controlSurface.Children.Add(mc);

                // Register the new control for resizing events of the design surface
                this.SizeChanged += new SizeChangedEventHandler(mc.OnParentSizeChanged);

                // Set position of new item on the Canvas
                Canvas.SetLeft(mc, (int)mc.Xlocation.Value);
                Canvas.SetTop(mc, (int)mc.Ylocation.Value);

                // Get the adorner layer
                adornerLayer = AdornerLayer.GetAdornerLayer(this.controlSurface);

                // Get an adorner to surround the mobile control that has just been added
                ResizingAdorner adorner = this.AdornControl(mc);

                // Add the adorner to the ajorner layer
                adornerLayer.Add(adorner);

                selectedAdorner = adorner;

                // Set the just added components adorned controller to be the selected controller to
                // allow the user to then set the properties for it in the property grid
                SetSelectedAdorner(adorner);
            }
            // The added-control callback runs for dialog and non-dialog controls alike.
            controlAddedDelegate.Invoke(mc);
        }

        /// <summary>
        /// Creates a ResizingAdorner sized to the control and records it in adornerList. The caller
        /// adds the adorner to the adorner layer.
        /// </summary>
        public ResizingAdorner AdornControl(MobileControl mc)
        {
            // Get the control to be surrounded by TheAdorner
            UIElement adornedElement = mc;

            // Create the Adorner and associate it with the UIElement
            ResizingAdorner ad = new ResizingAdorner(adornedElement);

            ad.Height = mc.Height;
            ad.Width = mc.Width;
            ad.HorizontalAlignment = HorizontalAlignment.Stretch;
            ad.VerticalAlignment = VerticalAlignment.Stretch;
            this.adornerList.Add(ad);
            return ad;
        }

        // Sets the selected adorned border to be visible and any other adorned borders to be invisible
        private void SetSelectedAdorner(ResizingAdorner adorner)
        {
            this.DeselectAdorners();

            // The adorned element is always a MobileControl here, because AdornControl only wraps
            // MobileControls.
            MobileControl mc = adorner.AdornedElement as MobileControl;

            // Put the selected component at the top of the canvas space
            Canvas parent = (mc.Parent as Canvas);
            // Removing the control and adding it again moves it to the end of its parent's
            // Children, so it draws above its siblings. This requires the control to sit in a
            // Canvas.
            parent.Children.Remove(mc);
            parent.Children.Add(mc);
            this.selectedAdorner = adorner;
            mc.ControlSelected();
            this.selectedAdorner.Visibility = Visibility.Visible;
        }

        // Iterate through the list of active adorners, make them hidden and flag them as deselected
        public void DeselectAdorners()
        {
            foreach (Adorner ad in this.adornerList)
            {
                // Every listed control gets ControlDeselected, whether or not it was selected.
                // Hidden adorners keep their place in the adorner layer.
                MobileControl mc = ad.AdornedElement as MobileControl;
                mc.ControlDeselected();
                ad.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Clears only the selection reference; adorners keep their current visibility.
        /// </summary>
        public void DeselectLastControl()
        {
            this.selectedMobileControl = null;
        }

        // Remove the selected mobile control from the designsurface
        public void DeleteSelection()
        {
            if (selectedMobileControl != null)
            {
                ResizingAdorner ra = null;

                // Finds the adorner that wraps the selection so that later selection walks no
                // longer see it. If several match, the last one wins.
                foreach (ResizingAdorner ad in this.adornerList)
                {
                    if (ad.AdornedElement == selectedMobileControl)
                    {
                        ra = ad;
                    }
                }

                if (ra != null)
                    adornerList.Remove(ra);
                ra = null;


                // The canvas's owning MobileControl is the one whose SizeChanged was wired to this
                // control. The handler is detached there before the control is removed. A new
                // delegate for the same target and method compares equal, so -= removes the one
                // added earlier. A control with no Canvas parent is only deselected.
                Canvas parent = (this.selectedMobileControl.Parent as Canvas);

                if (parent != null)
                {
                    MobileControl mc = parent.Parent as MobileControl;
                    mc.SizeChanged -= new SizeChangedEventHandler(this.selectedMobileControl.OnParentSizeChanged);
                    parent.Children.Remove(this.selectedMobileControl);
                }
                selectedMobileControl = null;
            }
        }

        /// <summary>
        /// Selects a control from code: it records the control and shows its adorner. The adorner
        /// is disabled when neither ControlHeight nor ControlWidth is enabled, and enabled
        /// otherwise. A control with no adorner becomes the selection with no adorner change.
        /// </summary>
        public void SelectControl(MobileControl mc)
        {
            selectedMobileControl = mc;
            foreach(Adorner adorner in this.adornerList)
            {
                if (adorner.AdornedElement == mc)
                {
                    SetSelectedAdorner((ResizingAdorner)adorner);
                    if (!mc.ControlHeight.Enabled && !mc.ControlWidth.Enabled)
                    {
                        adorner.IsEnabled = false;
                    }
                    else
                    {
                        adorner.IsEnabled = true;
                    }
                }
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Drags the selection by the pointer delta. For example, a control at canvasX 50 with the
        /// button pressed at x 100 and the pointer moved to 130 gives diffx 30, canvasX 80, and a
        /// new origin of 130. On controlSurface the position is clamped inside the surface: a
        /// control 40 wide on a 200-wide surface is capped at canvasX 160, and negative values
        /// become 0.
        /// </summary>
        void DesignSurface_MouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            // Some lame code to get around the fact that when a control is dropped from the 
            // toolbox onto thwe design surface that it doesnt move with the mouse
            if (e.MouseDevice.LeftButton == MouseButtonState.Released)
                mouseLeftDown = false;
            // controlMoveActive keeps a nested move event from re-entering this block.
            if (mouseLeftDown == true && this.selectedMobileControl != null && !controlMoveActive)
            {
                controlMoveActive = true;
                Point p = e.GetPosition(controlSurface);
                if (p.X != mouseMovePt.X || p.Y != mouseMovePt.Y)
                {
                    mouseMovePt = p;

                    double diffx = mouseMovePt.X - mouseDownPoint.X;
                    double diffy = mouseMovePt.Y - mouseDownPoint.Y;

                    mouseDownPoint = p;

                    canvasX = canvasX + diffx;
                    canvasY = canvasY + diffy;

                    // Stop the component from moving off the canvas
                    if (selectedMobileControl.Parent == controlSurface)
                    {
                        if ((canvasX + selectedMobileControl.Width) > controlSurface.Width)
                        {
                            canvasX = controlSurface.Width - selectedMobileControl.Width;
                        }
                        if ((canvasY + selectedMobileControl.Height) > controlSurface.Height)
                        {
                            canvasY = controlSurface.Height - selectedMobileControl.Height;
                        }
                        if (canvasX < 0)
                        {
                            canvasX = 0;
                        }
                        if (canvasY < 0)
                        {
                            canvasY = 0;
                        }
                    }
                    // During a drag only the Canvas position changes. Xlocation and Ylocation are
                    // written on mouse-up.
                    Canvas.SetLeft(this.selectedMobileControl, canvasX);
                    Canvas.SetTop(this.selectedMobileControl, canvasY);
                }
                controlMoveActive = false;
            }
        }

        void DesignSurface_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        void DesignSurface_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Taking focus lets the arrow keys reach DesignSurface_KeyDown.
            this.Focus();
            if (!mouseLeftDown)
            {
                Point p = e.GetPosition(controlSurface);

                // The hit element is walked up to its nearest Canvas, and that canvas's Parent is
                // taken as the clicked MobileControl. A click on bare surface finds controlSurface
                // and hides every adorner first.
                DependencyObject obj = this.controlSurface.InputHitTest(p) as DependencyObject;
                try
                {
                    this.selectedCanvas = Vectir.ControlLib.Utility.UI.GetDependencyObjectFromVisualTree(obj, typeof(System.Windows.Controls.Canvas)) as System.Windows.Controls.Canvas;

                    bool isCanvasAndSurface = false;

                    if(this.selectedCanvas == controlSurface)
                    {
                        isCanvasAndSurface = true;
                        DeselectAdorners();
                    }

                    this.selectedMobileControl = this.selectedCanvas.Parent as MobileControl;

                    foreach(ResizingAdorner ad in this.adornerList)
                    {
                        if (ad.AdornedElement == this.selectedMobileControl)
                        {
                            SetSelectedAdorner(ad);
                        }
                    }
                    if(this.itemSelectedDelegate != null)
                    {
                        itemSelectedDelegate.Invoke(this.selectedMobileControl as Border);
                    }

                    // Controls with any alignment set, and the bare surface, are selected but
                    // never start a drag.
                    VerticalAlignmentOption vOption = (VerticalAlignmentOption)this.selectedMobileControl.AlignmentVertical.Value;
                    HorizontalAlignmentOption hOption = (HorizontalAlignmentOption)this.selectedMobileControl.AlignmentHorizontal.Value;

                    // only flag up internal movement in the provided area
                    if (vOption == VerticalAlignmentOption.None && hOption == HorizontalAlignmentOption.None && !isCanvasAndSurface)
                    {
                        // Seeds the drag origin from the control's current Canvas.Left and
                        // Canvas.Top and from the pointer position.
                        this.canvasX = Canvas.GetLeft(this.selectedMobileControl);
                        this.canvasY = Canvas.GetTop(this.selectedMobileControl);
                        this.mouseDownPoint = e.GetPosition(controlSurface);
                        this.mouseMovePt = mouseDownPoint;
                        mouseLeftDown = true;
                    }

                }
                catch (Exception)
                {
                    // A hit that finds no canvas, or no MobileControl, throws on dereference and
                    // lands here, leaving nothing selected.
                    this.selectedCanvas = null;
                    this.selectedMobileControl = null;
                    this.DeselectAdorners();
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Finishes a press. With a selection, HitTestCallback moves the control into the canvas
        /// under the pointer, and its offset is then converted to the new parent.
        /// </summary>
        void DesignSurface_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            if (this.selectedMobileControl != null)
            {
                Point p = e.GetPosition(controlSurface);

                Canvas currentCanvas = this.selectedMobileControl.Parent as Canvas;

                // Offsets are read before the hit test because they are relative to the canvas
                // that holds the control before any re-parenting.
                int cLeft = (int)Canvas.GetLeft(this.selectedMobileControl);
                int cTop = (int)Canvas.GetTop(this.selectedMobileControl);

                try
                {
                    // find the canvas under the mouse and move the selected control into it
                    VisualTreeHelper.HitTest
                    (
                        this,
                        null,
                        new HitTestResultCallback(HitTestCallback),
                        new PointHitTestParameters(p)
                    );
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + " from HitTest()");
                }

                MobileControl mc = this.selectedMobileControl;

                if (mc != null)
                {
                    Canvas newCanvas = mc.Parent as Canvas;

                    if (newCanvas != null)
                    {
                        // Converting between canvases uses the panel border's Canvas position plus
                        // its border width. For example, with cLeft 120 and a panel at Left 100
                        // with a 2-pixel border, moving in gives 120 − 100 − 2 = 18. Moving back
                        // out adds the old parent's values instead: 18 + 100 + 2 = 120.
                        if (newCanvas != currentCanvas)
                        {
                            if (newCanvas != this.controlSurface)
                            {
                                Border parentBorderControl = newCanvas.Parent as Border;
                                int newLeft = cLeft - (int)Canvas.GetLeft(parentBorderControl) - (int)parentBorderControl.BorderThickness.Left;
                                int newTop = cTop - (int)Canvas.GetTop(parentBorderControl) - (int)parentBorderControl.BorderThickness.Top;
                                Canvas.SetLeft(mc, newLeft);
                                Canvas.SetTop(mc, newTop);
                            }
                            else
                            {
                                Border currentParent = currentCanvas.Parent as Border;
                                int newLeft = cLeft + (int)Canvas.GetLeft(currentParent) + (int)currentParent.BorderThickness.Left;
                                int newTop = cTop + (int)Canvas.GetTop(currentParent) + (int)currentParent.BorderThickness.Top;
                                Canvas.SetLeft(mc, newLeft);
                                Canvas.SetTop(mc, newTop);
                            }
                        }
                    }
                    // Stored location values follow the final Canvas position, in the frame of
                    // whichever canvas now holds the control.
                    mc.Ylocation.Value = (int)Canvas.GetTop(mc);
                    mc.Xlocation.Value = (int)Canvas.GetLeft(mc);
                }
            }

            this.mouseLeftDown = false;
        }

        /// <summary>
        /// Called for each visual under the pointer, topmost first, until it returns Stop. A hit on
        /// controlSurface moves a control that sits in a panel back onto the surface. A hit on
        /// another exact Canvas that belongs to a MobilePanel moves the control into that canvas.
        /// Canvases of other controls, and other visuals, let the walk continue.
        /// </summary>
        public HitTestResultBehavior HitTestCallback(HitTestResult result)
        {
            HitTestResultBehavior response = HitTestResultBehavior.Continue;

            try
            {
                // If hit test returns an element on the surface then need to add the selected control
                // to the surface to allow removal from a panel
                if (result.VisualHit == controlSurface)
                {
                    // don't allow the design surface to be sliced in half!
                    if (this.selectedMobileControl != null && this.selectedMobileControl != this && this.selectedMobileControl.Parent != null && this.selectedMobileControl.Parent != this.controlSurface)
                    {
                        Canvas parent = (this.selectedMobileControl.Parent as Canvas);

                        if (parent != null)
                        {
                            MobileControl parentControl = parent.Parent as MobileControl;

                            // The SizeChanged subscription follows the canvas owner: it is
                            // detached from the old panel and attached to the surface.
                            parentControl.SizeChanged -= new SizeChangedEventHandler(this.selectedMobileControl.OnParentSizeChanged);
                            parent.Children.Remove(this.selectedMobileControl);

                            // Register for resizing events
                            this.SizeChanged += new SizeChangedEventHandler(this.selectedMobileControl.OnParentSizeChanged);

                            this.controlSurface.Children.Add(this.selectedMobileControl);
                        }
                    }
                    response = HitTestResultBehavior.Stop;

                }
                else if (this.selectedMobileControl != null && this.selectedMobileControl.Child != result.VisualHit && result.VisualHit.GetType() == typeof(Canvas))
                {
                    if (this.selectedMobileControl.Parent != null)
                    {
                        Canvas Hit = result.VisualHit as Canvas;
                        Canvas parent = (this.selectedMobileControl.Parent as Canvas);

                        if (Hit != null && parent != null)
                        {
                            // A control already in the hit canvas just ends the walk, with no
                            // move.
                            if (!Hit.Children.Contains(this.selectedMobileControl))
                            {
                                MobileControl mc = Hit.Parent as MobileControl;

                                if (mc.ControlType == typeof(MobilePanel))
                                {
                                    MobileControl parentControl = parent.Parent as MobileControl;

                                    parentControl.SizeChanged -= new SizeChangedEventHandler(this.selectedMobileControl.OnParentSizeChanged);
                                    parent.Children.Remove(this.selectedMobileControl);

                                    // Register for resizing events
                                    mc.SizeChanged += new SizeChangedEventHandler(this.selectedMobileControl.OnParentSizeChanged);

                                    Hit.Children.Add(this.selectedMobileControl);
                                    response = HitTestResultBehavior.Stop;
                                }
                            }
                            else
                            {
                                response = HitTestResultBehavior.Stop;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error is shown and the walk's response keeps its value.
                MessageBox.Show(ex.Message + " from internal HitTest()");
            }

            return response;
        }


        /// <summary>
        /// Builds a control from a dropped ToolboxItem. Another payload type, or a failed GetData,
        /// leaves tbi null and the drop is ignored. The surface's size is passed to CreateControl.
        /// </summary>
        void DesignSurface_Drop(object sender, DragEventArgs e)
        {
            draggedToolboxControl = null;

            ToolboxItem tbi = null;

            try{
                tbi = (ToolboxItem)e.Data.GetData(typeof(ToolboxItem));
                }catch(Exception){}
            if (tbi != null)
            {
                Size unusedSize = new Size(this.Width, this.Height);
                draggedToolboxControl = tbi.CreateControl(unusedSize);

                if (draggedToolboxControl != null)
                {
                    toolBoxDropPoint = e.GetPosition(controlSurface);
                    try
                    {
                        // find the element under the drop point and add the new control to it
                        VisualTreeHelper.HitTest
                        (
                            this,
                            null,
                            new HitTestResultCallback(HitTestToolboxCallback),
                            new PointHitTestParameters(toolBoxDropPoint)
                        );
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message + " from HitTest2()");
                    }
                }
            }
        }

        /// <summary>
        /// Places the new control at the first acceptable hit. On the surface it goes through
        /// AddItem at the drop point. On a MobilePanel canvas it is added directly, adorned, and
        /// given an offset converted to the panel. Images are passed over so the walk reaches what
        /// lies beneath, and any other visual ends the walk without adding.
        /// </summary>
        public HitTestResultBehavior HitTestToolboxCallback(HitTestResult result)
        {
            HitTestResultBehavior response = HitTestResultBehavior.Continue;

            if (result.VisualHit != null)
            {
                if (result.VisualHit == controlSurface)
                {
                    if (draggedToolboxControl != null)
                    {
                        draggedToolboxControl.Xlocation.Value = (int)toolBoxDropPoint.X;
                        draggedToolboxControl.Ylocation.Value = (int)toolBoxDropPoint.Y;
                        AddItem(draggedToolboxControl);
                    }
                    response = HitTestResultBehavior.Stop;
                }
                else if (result.VisualHit.GetType() == typeof(Canvas))
                {

                    Canvas Hit = result.VisualHit as Canvas;
                    if (Hit != null)
                    {
                        MobileControl mc = Hit.Parent as MobileControl;

                        if (mc != null && draggedToolboxControl != null && mc.ControlType == typeof(MobilePanel))
                        {
                            // Register for resizing events
                            mc.SizeChanged += new SizeChangedEventHandler(this.draggedToolboxControl.OnParentSizeChanged);

                            Hit.Children.Add(draggedToolboxControl);
                            adornerLayer = AdornerLayer.GetAdornerLayer(this.controlSurface);
                            ResizingAdorner adorner = this.AdornControl(draggedToolboxControl);
                            adornerLayer.Add(adorner);
                            selectedAdorner = adorner;
                            SetSelectedAdorner(adorner);
                            // Panels bypass AddItem, so the added-control callback is invoked
                            // here.
                            controlAddedDelegate.Invoke(draggedToolboxControl);

                            // On adding the control to the visual tree a margin value is added around the control to because of "default control     		
                            // styles" the margin value is then hard to get at, humpf!
                            Border parentBorderControl = Hit.Parent as Border;
                            // Converts the surface drop point into panel coordinates. For example,
                            // a drop at x 150 on a panel at Left 100 with a 2-pixel border gives
                            // 48.
                            int newLeft = (int)toolBoxDropPoint.X - (int)Canvas.GetLeft(parentBorderControl) - (int)parentBorderControl.BorderThickness.Left;
                            int newTop = (int)toolBoxDropPoint.Y - (int)Canvas.GetTop(parentBorderControl) - (int)parentBorderControl.BorderThickness.Top;
                            Canvas.SetLeft(draggedToolboxControl, newLeft);
                            Canvas.SetTop(draggedToolboxControl, newTop);
                            draggedToolboxControl.Xlocation.Value = newLeft;
                            draggedToolboxControl.Ylocation.Value = newTop;
                            response = HitTestResultBehavior.Stop;
                        }
                    }
                }
                else if (result.VisualHit.GetType() == typeof(Image))
                {
                    response = HitTestResultBehavior.Continue;
                }
                else
                {
                    response = HitTestResultBehavior.Stop;
                }
            }
            else
            {
                response = HitTestResultBehavior.Stop;
            }
            return response;
        }

        #endregion
    }
}
