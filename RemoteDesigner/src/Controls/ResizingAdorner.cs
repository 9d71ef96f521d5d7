/*
 * Draws eight drag handles around an element placed on a Canvas, and resizes or moves the element
 * as the handles are dragged. The constructor creates four small visible corner thumbs and four
 * invisible edge thumbs. It adds them to a private visual collection so WPF renders and hit-tests
 * them, and wires each thumb's DragDelta to its own handler. Each handler first pins an auto-sized
 * element to its measured size, then changes width or height by the drag. For left or top edges it
 * also shifts Canvas.Left or Canvas.Top by the same amount so the opposite edge stays put.
 * ArrangeOverride places the thumbs on the element's corners and edges after each layout pass.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;

using Vectir.ControlLib.Utility;

namespace RemoteDesigner.Controls
{
    [Serializable]
    public class ResizingAdorner : Adorner
    {
        public ResizingAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            visualChildren = new VisualCollection(this);
            sizeCornerThumb = new Size(6, 6);
        
            adornedElement.Focus();
            // Snapping to device pixels keeps the 6-pixel thumbs' edges sharp instead of blurred
            // across pixel boundaries.
            this.SnapsToDevicePixels = true;

            // The order of these calls is the order of visualChildren, so the corners are drawn
            // first and the edge thumbs over them; the edges are inset in ArrangeOverride so they
            // leave the corners clear.
            BuildAdornerCorner(ref topLeft, Cursors.SizeNWSE);
            BuildAdornerCorner(ref topRight, Cursors.SizeNESW);
            BuildAdornerCorner(ref bottomLeft, Cursors.SizeNESW);
            BuildAdornerCorner(ref bottomRight, Cursors.SizeNWSE);
            BuildVerticalSide(ref thumbRight, Cursors.SizeWE);
            BuildVerticalSide(ref thumbLeft, Cursors.SizeWE);
            BuildHorizontalSide(ref thumbTop, Cursors.SizeNS);
            BuildHorizontalSide(ref thumbBottom, Cursors.SizeNS);

            // Corner handlers change both axes and side handlers change one; every handler reads
            // AdornedElement afresh, so no size is cached between drag events.
            bottomLeft.DragDelta += new DragDeltaEventHandler(HandleBottomLeft);
            bottomRight.DragDelta += new DragDeltaEventHandler(HandleBottomRight);
            topLeft.DragDelta += new DragDeltaEventHandler(HandleTopLeft);
            topRight.DragDelta += new DragDeltaEventHandler(HandleTopRight);

            thumbRight.DragDelta += new DragDeltaEventHandler(HandleRight);
            thumbLeft.DragDelta += new DragDeltaEventHandler(HandleLeft);
            thumbTop.DragDelta += new DragDeltaEventHandler(HandleTop);
            thumbBottom.DragDelta += new DragDeltaEventHandler(HandleBottom);
        }

        /// <summary>
        /// The right and bottom edges follow the pointer while Canvas.Left and Canvas.Top stay, so
        /// only Width and Height change; each is floored at the thumb's desired size, e.g. width 50
        /// dragged by -60 gives Math.Max(-10, 6) = 6 for the 6-pixel corner thumb.
        /// </summary>
        private void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null)
            {
                return;
            }

            // Must run before the arithmetic: an auto-sized element has a NaN Width, and NaN plus
            // any change stays NaN.
            EnforceSize(adornedElement);

            adornedElement.Width = Math.Max(adornedElement.Width + args.HorizontalChange, hitThumb.DesiredSize.Width);
            adornedElement.Height = Math.Max(args.VerticalChange + adornedElement.Height, hitThumb.DesiredSize.Height);
        }

        /// <summary>
        /// The right edge must stay fixed, so the width shrinks by the horizontal change while
        /// Canvas.Left grows by it: a drag of +10 on width 100 at left 20 gives width 90 at left
        /// 30; the height follows the bottom edge as in HandleBottomRight.
        /// </summary>
        private void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null)
            {
                return;
            }

            EnforceSize(adornedElement);

            // Needs Canvas.Left set on the element; Canvas.GetLeft returns NaN when it is unset,
            // and the new Left would then be NaN too.
            double adornedLeft = Canvas.GetLeft(AdornedElement);
            double desiredWidth = Math.Max(adornedElement.Width - args.HorizontalChange, hitThumb.DesiredSize.Width);

            Canvas.SetLeft(AdornedElement, adornedLeft + adornedElement.Width - desiredWidth);
            adornedElement.Width = desiredWidth;
            adornedElement.Height = Math.Max(args.VerticalChange + adornedElement.Height, hitThumb.DesiredSize.Height);
        }

        /// <summary>
        /// Vertical mirror of HandleBottomLeft: the bottom edge stays fixed, so the height shrinks
        /// by the vertical change while Canvas.Top shifts by it; the width follows the right edge.
        /// </summary>
        private void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null)
            {
                return;
            }

            EnforceSize(adornedElement);

            double adornedTop = Canvas.GetTop(AdornedElement);
            // Computed from the pre-drag height and top; Top is written before Height so it still
            // reads the pre-drag height.
            double desiredHeight = Math.Max(adornedElement.Height - args.VerticalChange, hitThumb.DesiredSize.Height);

            adornedElement.Width = Math.Max(adornedElement.Width + args.HorizontalChange, hitThumb.DesiredSize.Width);
            Canvas.SetTop(AdornedElement, adornedTop + adornedElement.Height - desiredHeight);
            adornedElement.Height = desiredHeight;
        }

        /// <summary>
        /// Both the left and top edges follow the pointer while the bottom-right corner stays
        /// fixed; all four values are read before any write, so each uses the pre-drag geometry.
        /// </summary>
        private void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null)
            {
                return;
            }

            EnforceSize(adornedElement);

            double adornedLeft = Canvas.GetLeft(AdornedElement);
            double desiredWidth = Math.Max(adornedElement.Width - args.HorizontalChange, hitThumb.DesiredSize.Width);
            double adornedTop = Canvas.GetTop(AdornedElement);
            double desiredHeight = Math.Max(adornedElement.Height - args.VerticalChange, hitThumb.DesiredSize.Height);

            Canvas.SetLeft(AdornedElement, adornedLeft + adornedElement.Width - desiredWidth);
            Canvas.SetTop(AdornedElement, adornedTop + adornedElement.Height - desiredHeight);

            adornedElement.Width = desiredWidth;
            adornedElement.Height = desiredHeight;
        }

        /// <summary>
        /// Only the width changes; Canvas.Left is untouched, so the left edge stays put.
        /// </summary>
        private void HandleRight(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null)
            {
                return;
            }

            EnforceSize(adornedElement);
            adornedElement.Width = Math.Max(adornedElement.Width + args.HorizontalChange, hitThumb.DesiredSize.Width);
        }

        /// <summary>
        /// Same rule as the left half of HandleBottomLeft: the width becomes width minus the change
        /// and Left becomes Left plus the change, which keeps the right edge fixed.
        /// </summary>
        private void HandleLeft(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null)
            {
                return;
            }

            EnforceSize(adornedElement);

            double adornedLeft = Canvas.GetLeft(AdornedElement);
            double desiredWidth = Math.Max(adornedElement.Width - args.HorizontalChange, hitThumb.DesiredSize.Width);

            Canvas.SetLeft(AdornedElement, adornedLeft + adornedElement.Width - desiredWidth);
            adornedElement.Width = desiredWidth;
        }

        /// <summary>
        /// Vertical counterpart of HandleLeft: the height becomes height minus the change and Top
        /// becomes Top plus the change, which keeps the bottom edge fixed.
        /// </summary>
        private void HandleTop(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null)
            {
                return;
            }

            EnforceSize(adornedElement);

            double adornedTop = Canvas.GetTop(AdornedElement);
            double desiredHeight = Math.Max(adornedElement.Height - args.VerticalChange, hitThumb.DesiredSize.Height);

            Canvas.SetTop(AdornedElement, adornedTop + adornedElement.Height - desiredHeight);
            adornedElement.Height = desiredHeight;
        }

        /// <summary>
        /// Only Height changes, floored at the thumb's desired height; the top edge stays put.
        /// </summary>
        private void HandleBottom(object sender, DragDeltaEventArgs args)
        {
            var adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null)
            {
                return;
            }

            EnforceSize(adornedElement);
            adornedElement.Height = Math.Max(args.VerticalChange + adornedElement.Height, hitThumb.DesiredSize.Height);
        }

        /// <summary>
        /// Lays out all eight thumbs in the element's coordinate space from its DesiredSize and
        /// returns finalSize unchanged; the corner rectangles are offset by half the adorner's own
        /// desired size so they centre on the element's corners.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double desiredWidth = AdornedElement.DesiredSize.Width;
            double desiredHeight = AdornedElement.DesiredSize.Height;
            double adornerWidth = this.DesiredSize.Width;
            double adornerHeight = this.DesiredSize.Height;

            // The cast binds to Width before the division, so with 6-pixel corners this is 6 / 2 +
            // 1 = 4; edge thumbs start and end 4 pixels in from each corner.
            int extraMargin = (int)sizeCornerThumb.Width / 2 + 1;
            // On an element 8 pixels or less across in either direction, an inset of 4 at both
            // ends would leave no edge length or a negative one, so the edge thumbs span the whole
            // side instead. Example: at width 100, thumbTop starts at x = 4 and is 92 wide.
            if (desiredWidth <= extraMargin * 2 || desiredHeight <= extraMargin * 2)
            {
                extraMargin = 0;
            }

            topLeft.Arrange(new Rect(-adornerWidth / 2, -adornerHeight / 2, adornerWidth, adornerHeight));
            topRight.Arrange(new Rect(desiredWidth - adornerWidth / 2, -adornerHeight / 2, adornerWidth, adornerHeight));
            bottomLeft.Arrange(new Rect(-adornerWidth / 2, desiredHeight - adornerHeight / 2, adornerWidth, adornerHeight));
            bottomRight.Arrange(new Rect(desiredWidth - adornerWidth / 2, desiredHeight - adornerHeight / 2, adornerWidth, adornerHeight));
            thumbRight.Arrange(new Rect(desiredWidth - adornerWidth / 2, extraMargin, adornerWidth, desiredHeight - extraMargin * 2));
            thumbLeft.Arrange(new Rect(-adornerWidth / 2, extraMargin, adornerWidth, desiredHeight - extraMargin * 2));
            thumbTop.Arrange(new Rect(extraMargin, -adornerHeight / 2, desiredWidth - extraMargin * 2, adornerHeight));
            thumbBottom.Arrange(new Rect(extraMargin, desiredHeight - adornerHeight / 2, desiredWidth - extraMargin * 2, adornerHeight));

            return finalSize;
        }

        /// <summary>
        /// Creates one corner thumb in the referenced field and registers it as a visual child; the
        /// null check makes a second call for the same field a no-op, so a thumb is never added
        /// twice.
        /// </summary>
        private void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor)
        {
            if (cornerThumb != null)
            {
                return;
            }
            cornerThumb = new Thumb();
            cornerThumb.Cursor = customizedCursor;
            cornerThumb.Width = sizeCornerThumb.Width;
            cornerThumb.Height = sizeCornerThumb.Height;
            // The corner thumbs are the only visible handles: a fixed 6 by 6, mostly opaque blue.
            cornerThumb.Opacity = 0.8;
            cornerThumb.Background = new SolidColorBrush(Colors.MediumBlue);

            visualChildren.Add(cornerThumb);
        }

        /// <summary>
        /// Builds a 4-pixel-wide edge grip whose Height is left as NaN (auto), so the rectangle
        /// given in ArrangeOverride sets its length.
        /// </summary>
        private void BuildVerticalSide(ref Thumb sideThumb, Cursor customizedCursor)
        {
            if (sideThumb != null)
            {
                return;
            }
            sideThumb = new Thumb();
            sideThumb.Cursor = customizedCursor;
            sideThumb.Height = Double.NaN;
            sideThumb.Width = 4;
            // Opacity 0 hides the grip, but WPF still hit-tests it, so the whole edge shows the
            // resize cursor and can be dragged.
            sideThumb.Opacity = 0.0;
            sideThumb.Background = new SolidColorBrush(Colors.MediumBlue);

            visualChildren.Add(sideThumb);
        }

        /// <summary>
        /// Horizontal counterpart: 4 pixels tall, with an auto width, and likewise invisible but
        /// draggable.
        /// </summary>
        private void BuildHorizontalSide(ref Thumb sideThumb, Cursor customizedCursor)
        {
            if (sideThumb != null)
            {
                return;
            }
            sideThumb = new Thumb();
            sideThumb.Cursor = customizedCursor;
            sideThumb.Height = 4;
            sideThumb.Width = Double.NaN;
            sideThumb.Opacity = 0.0;
            sideThumb.Background = new SolidColorBrush(Colors.MediumBlue);

            visualChildren.Add(sideThumb);
        }

        /// <summary>
        /// Pins an auto-sized element to its last measured size so the handlers' arithmetic works
        /// on real numbers; Double.Equals is used because it reports NaN as equal to NaN, whereas
        /// == never does.
        /// </summary>
        private void EnforceSize(FrameworkElement adornedElement)
        {
            if (adornedElement.Width.Equals(Double.NaN))
                adornedElement.Width = adornedElement.DesiredSize.Width;
            if (adornedElement.Height.Equals(Double.NaN))
                adornedElement.Height = adornedElement.DesiredSize.Height;
        }

        /// <summary>
        /// Corner thumbs, each dragging two edges; they are built once in the constructor and never
        /// replaced.
        /// </summary>
        private Thumb topLeft, topRight, bottomLeft, bottomRight;
        /// <summary>
        /// Edge thumbs, each dragging one edge.
        /// </summary>
        private Thumb thumbRight, thumbLeft, thumbTop, thumbBottom;

        /// <summary>
        /// Corner thumb size, set to 6 by 6 in the constructor; ArrangeOverride also uses it to
        /// derive the edge inset.
        /// </summary>
        private Size sizeCornerThumb;
        /// <summary>
        /// Owns the eight thumbs as this adorner's visual children; its order is the drawing order.
        /// </summary>
        private VisualCollection visualChildren;


        /// <summary>
        /// Registered with AffectsRender, so setting RenderType invalidates the adorner's
        /// rendering; the default is AdornerType.BlueRed.
        /// </summary>
        public static readonly DependencyProperty RenderTypeProperty = DependencyProperty.Register("RenderType", typeof(AdornerType), typeof(ResizingAdorner), new FrameworkPropertyMetadata(AdornerType.BlueRed, FrameworkPropertyMetadataOptions.AffectsRender));

        public AdornerType RenderType
        {
            get
            {
                return (AdornerType)GetValue(RenderTypeProperty);
            }
            set
            {
                SetValue(RenderTypeProperty, value);
            }
        }


        /// <summary>
        /// These two overrides expose visualChildren to WPF; without them the thumbs would be
        /// neither drawn nor hit-tested.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return visualChildren.Count; }
        }
        protected override Visual GetVisualChild(int index)
        {
            return visualChildren[index];
        }
    }
}
