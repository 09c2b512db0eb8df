using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Shows the selected one of its pages, zoomed and panned so that Viewbox (a fraction of the
    /// page, (0,0,1,1) being the whole page) fits the viewer and sits in its centre. Scale is the
    /// resulting size of one page unit on screen. Two touches pinch: they zoom and pan the page
    /// and are kept from the page below; one touch, the pen and the mouse are left to the page.
    /// </summary>
    public class TOPageViewer : Selector
    {
        private const string PART_Page = "PART_Page";

        public static readonly DependencyProperty ViewboxProperty =
            DependencyProperty.Register("Viewbox", typeof(Rect), typeof(TOPageViewer),
                new FrameworkPropertyMetadata(new Rect(0, 0, 1, 1), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnViewboxChanged));

        public static readonly DependencyProperty FreezePaneProperty =
            DependencyProperty.Register("FreezePane", typeof(Rect), typeof(TOPageViewer), new PropertyMetadata(new Rect(0, 0, 0, 0)));

        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(TOPageViewer),
                new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly MatrixTransform pageTransform = new MatrixTransform();
        private readonly Dictionary<TouchDevice, Point> touchPoints = new Dictionary<TouchDevice, Point>();
        private ContentPresenter page;
        private bool pinching;

        static TOPageViewer()
        {
            // The page is measured at its own size on a canvas and placed by pageTransform alone.
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter), PART_Page);
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding("SelectedItem") { RelativeSource = RelativeSource.TemplatedParent });
            presenter.SetValue(ContentPresenter.ContentTemplateProperty, new TemplateBindingExtension(ItemTemplateProperty));
            presenter.SetValue(ContentPresenter.ContentTemplateSelectorProperty, new TemplateBindingExtension(ItemTemplateSelectorProperty));
            var canvas = new FrameworkElementFactory(typeof(Canvas));
            canvas.SetValue(Panel.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            canvas.AppendChild(presenter);
            TemplateProperty.OverrideMetadata(typeof(TOPageViewer),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(TOPageViewer)) { VisualTree = canvas }));
        }

        public TOPageViewer()
        {
            ClipToBounds = true;
            SizeChanged += (sender, e) => UpdatePageTransform();
        }

        /// <summary>
        /// The part of the page to show, as fractions of its width and height.
        /// </summary>
        public Rect Viewbox
        {
            get { return (Rect)GetValue(ViewboxProperty); }
            set { SetValue(ViewboxProperty, value); }
        }

        /// <summary>
        /// The frozen pane as fractions of the page; (0,0,0,0) when there is none.
        /// </summary>
        public Rect FreezePane
        {
            get { return (Rect)GetValue(FreezePaneProperty); }
            set { SetValue(FreezePaneProperty, value); }
        }

        /// <summary>
        /// Screen units per page unit, set by the viewer whenever the page is placed.
        /// </summary>
        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        /// <summary>
        /// True from the moment a second touch comes down until the next gesture starts, so the
        /// touch and mouse ups that end a pinch can tell it from a tap.
        /// </summary>
        public bool IsPinchZoom { get; private set; }

        /// <summary>
        /// Called with true when a pinch starts and with false when it ends.
        /// </summary>
        public Action<bool> IsMultiTouch { get; set; }

        /// <summary>
        /// Called after each step of a pinch has moved the page.
        /// </summary>
        public Action IsPanning { get; set; }

        public Rect GetViewbox()
        {
            return Viewbox;
        }

        public Rect GetFreezePane()
        {
            return FreezePane;
        }

        /// <summary>
        /// Zooms by factor (above 1 in, below 1 out) around the centre of the viewer. Zooming
        /// out stops at the whole page.
        /// </summary>
        public void ChangeScale(double factor)
        {
            var centre = new Point(ActualWidth / 2, ActualHeight / 2);
            ZoomAndPan(centre, centre, factor);
        }

        public bool TryNavigateForward()
        {
            if (SelectedIndex + 1 >= Items.Count)
            {
                return false;
            }
            CloseCurrentOperation();
            SetCurrentValue(SelectedIndexProperty, SelectedIndex + 1);
            return true;
        }

        public bool TryNavigateBackward()
        {
            if (SelectedIndex <= 0)
            {
                return false;
            }
            CloseCurrentOperation();
            SetCurrentValue(SelectedIndexProperty, SelectedIndex - 1);
            return true;
        }

        /// <summary>
        /// Ends the touch gesture in progress: its touches are let go and a pinch is ended.
        /// </summary>
        public void CloseCurrentOperation()
        {
            foreach (var touch in touchPoints.Keys.ToList())
            {
                EndTouch(touch);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (page != null)
            {
                page.SizeChanged -= Page_SizeChanged;
            }
            page = GetTemplateChild(PART_Page) as ContentPresenter;
            if (page != null)
            {
                page.RenderTransform = pageTransform;
                page.SizeChanged += Page_SizeChanged;
            }
            UpdatePageTransform();
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (!pinching)
            {
                IsPinchZoom = false;
            }
        }

        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            base.OnPreviewTouchDown(e);
            if (touchPoints.Count == 0)
            {
                IsPinchZoom = false;
            }
            touchPoints[e.TouchDevice] = e.GetTouchPoint(this).Position;
            if (!pinching && touchPoints.Count == 2)
            {
                pinching = true;
                IsPinchZoom = true;
                foreach (var touch in touchPoints.Keys)
                {
                    CaptureTouch(touch);
                }
                IsMultiTouch?.Invoke(true);
            }
            if (pinching)
            {
                e.Handled = true;
            }
        }

        protected override void OnPreviewTouchMove(TouchEventArgs e)
        {
            base.OnPreviewTouchMove(e);
            Point last;
            if (!touchPoints.TryGetValue(e.TouchDevice, out last))
            {
                return;
            }
            var position = e.GetTouchPoint(this).Position;
            touchPoints[e.TouchDevice] = position;
            if (!pinching)
            {
                return;
            }
            // The other finger holds still for this step: the page zooms by the change of the
            // distance between the two and follows the point halfway between them.
            var other = touchPoints.First(p => p.Key != e.TouchDevice).Value;
            var lastDistance = (last - other).Length;
            if (lastDistance > 0)
            {
                ZoomAndPan(Halfway(last, other), Halfway(position, other), (position - other).Length / lastDistance);
                IsPanning?.Invoke();
            }
            e.Handled = true;
        }

        protected override void OnPreviewTouchUp(TouchEventArgs e)
        {
            base.OnPreviewTouchUp(e);
            if (EndTouch(e.TouchDevice))
            {
                e.Handled = true;
            }
        }

        protected override void OnLostTouchCapture(TouchEventArgs e)
        {
            base.OnLostTouchCapture(e);
            EndTouch(e.TouchDevice);
        }

        /// <summary>
        /// Forgets a touch; returns whether it was part of a pinch.
        /// </summary>
        private bool EndTouch(TouchDevice touch)
        {
            if (!touchPoints.Remove(touch))
            {
                return false;
            }
            var wasPinching = pinching;
            if (pinching && touchPoints.Count < 2)
            {
                pinching = false;
                IsMultiTouch?.Invoke(false);
            }
            ReleaseTouchCapture(touch);
            return wasPinching;
        }

        private static Point Halfway(Point a, Point b)
        {
            return new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        }

        private static void OnViewboxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TOPageViewer)d).UpdatePageTransform();
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePageTransform();
        }

        private bool HasLayout
        {
            get { return page != null && page.ActualWidth > 0 && page.ActualHeight > 0 && ActualWidth > 0 && ActualHeight > 0; }
        }

        /// <summary>
        /// Places the page so the viewbox fits the viewer and its centre is the viewer's centre.
        /// </summary>
        private void UpdatePageTransform()
        {
            var viewbox = Viewbox;
            if (!HasLayout || viewbox.IsEmpty || viewbox.Width <= 0 || viewbox.Height <= 0)
            {
                return;
            }
            var scale = Math.Min(ActualWidth / (viewbox.Width * page.ActualWidth), ActualHeight / (viewbox.Height * page.ActualHeight));
            pageTransform.Matrix = new Matrix(scale, 0, 0, scale,
                ActualWidth / 2 - (viewbox.X + viewbox.Width / 2) * page.ActualWidth * scale,
                ActualHeight / 2 - (viewbox.Y + viewbox.Height / 2) * page.ActualHeight * scale);
            SetCurrentValue(ScaleProperty, scale);
        }

        /// <summary>
        /// Zooms by factor and moves the page so the page point that was under from (a viewer
        /// point) comes under to. The new viewbox is kept inside the page.
        /// </summary>
        private void ZoomAndPan(Point from, Point to, double factor)
        {
            var viewbox = Viewbox;
            if (!HasLayout || !pageTransform.Matrix.HasInverse)
            {
                return;
            }
            var anchor = pageTransform.Inverse.Transform(from);
            var scale = pageTransform.Matrix.M11 * factor;
            var width = viewbox.Width / factor;
            var height = viewbox.Height / factor;
            var largest = Math.Max(width, height);
            if (largest > 1)
            {
                width /= largest;
                height /= largest;
            }
            var centreX = (anchor.X - (to.X - ActualWidth / 2) / scale) / page.ActualWidth;
            var centreY = (anchor.Y - (to.Y - ActualHeight / 2) / scale) / page.ActualHeight;
            SetCurrentValue(ViewboxProperty, new Rect(
                Math.Max(0, Math.Min(1 - width, centreX - width / 2)),
                Math.Max(0, Math.Min(1 - height, centreY - height / 2)),
                width, height));
        }
    }
}
