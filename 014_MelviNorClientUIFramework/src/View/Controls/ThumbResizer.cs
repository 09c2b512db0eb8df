/*
 * Lets a Thumb resize the Control held in its DataContext while the user drags it. ThumbDirection
 * picks which edges move. A corner calls one vertical helper and one horizontal helper. Left and
 * top drags move the Canvas position by the clamped delta and change the size by the opposite
 * amount. Right and bottom drags change only the size. Each helper clamps the change using
 * ActualWidth or ActualHeight against the Min and Max limits and consults CanvasHelper before
 * applying it. The DragDelta handler is attached in the constructor, removed on Unloaded and
 * attached again on Loaded.
 */
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Resizes a Control based upon the direction of the drag
    /// </summary>
    public class ThumbResizer : Thumb
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Constructors
        /// <summary>
        /// Static constructor
        /// </summary>
        static ThumbResizer()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ThumbResizer), new FrameworkPropertyMetadata(typeof(ThumbResizer)));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ThumbResizer()
        {
            this.DragDelta += new DragDeltaEventHandler(this.ThumbResizer_DragDelta);
            this.Unloaded += new RoutedEventHandler(this.ThumbResizer_Unloaded);
            this.Loaded += new RoutedEventHandler(this.ThumbResizer_Loaded);
        }

        private void ThumbResizer_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one subscription, whether or not Unloaded ran
            // before this Loaded.
            this.DragDelta -= new DragDeltaEventHandler(this.ThumbResizer_DragDelta);
            this.DragDelta += new DragDeltaEventHandler(this.ThumbResizer_DragDelta);
            this.Unloaded -= new RoutedEventHandler(this.ThumbResizer_Unloaded);
            this.Unloaded += new RoutedEventHandler(this.ThumbResizer_Unloaded);
        }

        private void ThumbResizer_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches both handlers on unload; Loaded attaches them again.
            this.DragDelta -= new DragDeltaEventHandler(this.ThumbResizer_DragDelta);
            this.Unloaded -= new RoutedEventHandler(this.ThumbResizer_Unloaded);
        }

        #endregion

        #region DependencyProperties

        public ResizeDirections ThumbDirection
        {
            get { return (ResizeDirections)GetValue(ThumbDirectionProperty); }
            set { SetValue(ThumbDirectionProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so an unset direction is the enum's zero value.
        /// </summary>
        public static DependencyProperty ThumbDirectionProperty = DependencyProperty.Register("ThumbDirection", typeof(ResizeDirections), typeof(ThumbResizer));

        #endregion

        #region Resizing

        /// <summary>
        /// Handles the Drag of the Thumb.  Checks for minimum size, then sets
        /// the value of the Control being resized
        /// </summary>
        private void ThumbResizer_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The Control being resized must be the DataContext itself; any other DataContext
            // leaves the size unchanged, but the drag is still marked handled.
            Control designerItem = DataContext as Control;

            if (designerItem != null)
            {
                // The adjustments returned by the helpers are not used here; each helper writes
                // its result to the control directly.
                switch (this.ThumbDirection)
                {
                    case ResizeDirections.TopLeft:
                        ResizeTop(e, designerItem);
                        ResizeLeft(e, designerItem);
                        break;
                    case ResizeDirections.Left:                        
                        ResizeLeft(e, designerItem);
                        break;
                    case ResizeDirections.BottomLeft:
                        ResizeBottom(e, designerItem);
                        ResizeLeft(e, designerItem);
                        break;
                    case ResizeDirections.Bottom:             
                        ResizeBottom(e, designerItem);
                        break;
                    case ResizeDirections.BottomRight:
                        ResizeBottom(e, designerItem);
                        ResizeRight(e, designerItem);
                        break;
                    case ResizeDirections.Right:
                        ResizeRight(e, designerItem);
                        break;
                    case ResizeDirections.TopRight:
                        ResizeTop(e, designerItem);
                        ResizeRight(e, designerItem);
                        break;
                    case ResizeDirections.Top:
                        ResizeTop(e, designerItem);
                        break;
                }                
            }
            e.Handled = true;
        }

        /// <summary>
        /// Resizes the right of the DesignerItem
        /// </summary>
        private static double ResizeRight(DragDeltaEventArgs e, Control designerItem)
        {
            // Room left to shrink: with ActualWidth 200 and MinWidth 50, at most 150.
            double xadjust = designerItem.ActualWidth - designerItem.MinWidth;
            // The horizontal change is negated because a drag to the right should grow the width.
            // A change of +30 gives -30, so the width grows by 30. A change of -180 is capped at
            // 150, which shrinks the control to MinWidth.
            double widthAdjust = System.Math.Min(-e.HorizontalChange, xadjust);

            double newWidth = designerItem.Width - widthAdjust;
            // When CanvasHelper reports that the new size is outside the canvas, the width is left
            // as it was.
            if (UIFramework.Helper.CanvasHelper.IsNewSizeOutsideCanvas(designerItem, new Size(newWidth, designerItem.Height)))
                return widthAdjust;
            
            if (newWidth > designerItem.MaxWidth)
            {
                designerItem.Width = designerItem.MaxWidth;
            }
            else 
                designerItem.Width = newWidth;
            return widthAdjust;
        }

        /// <summary>
        /// Resizes the top of the DesignerItem
        /// </summary>
        private static double ResizeTop(DragDeltaEventArgs e, Control designerItem)
        {

            // ResizeTop clamps the delta on both sides. With ActualHeight 100, MinHeight 40 and
            // MaxHeight 150, a drag of +80 becomes min(80, 60) = 60, so the top moves down 60 and
            // the height drops to 40. A drag of -80 becomes max(-80, -50) = -50, so the top moves
            // up 50 and the height reaches 150.
            double yadjust = designerItem.ActualHeight - designerItem.MinHeight;
            yadjust = System.Math.Min(e.VerticalChange, yadjust);
            yadjust = System.Math.Max(yadjust, designerItem.ActualHeight - designerItem.MaxHeight);

            // The top edge moves only while the object-outside-canvas check is false; the height
            // below changes in either case.
            if (!UIFramework.Helper.CanvasHelper.IsObjectOutsideCanvas(designerItem))
                Canvas.SetTop(designerItem, Canvas.GetTop(designerItem) + yadjust);

            double newHeight = designerItem.Height - yadjust;
            if (newHeight > designerItem.MaxHeight)
            {
                designerItem.Height = designerItem.MaxHeight;
            }
            else
                designerItem.Height = newHeight;
            return yadjust;
        }
  
        /// <summary>
        /// Resizes the left of the DesignerItem
        /// </summary>
        private static double ResizeLeft(DragDeltaEventArgs e, Control designerItem)
        {            
            // ResizeLeft follows the same clamping as ResizeTop, using widths and the horizontal
            // change, so a positive drag moves the left edge right and narrows the control.
            double xadjust = designerItem.ActualWidth - designerItem.MinWidth;
            xadjust = System.Math.Min(e.HorizontalChange, xadjust);
            xadjust = System.Math.Max(xadjust, designerItem.ActualWidth - designerItem.MaxWidth);

            // The Left position is shifted only when the canvas check passes; the width changes
            // regardless.
            if (!UIFramework.Helper.CanvasHelper.IsObjectOutsideCanvas(designerItem))
            {
                logger.InfoFormat("ThumbResizer: ResizeLeft not outside canvas");
                Canvas.SetLeft(designerItem, Canvas.GetLeft(designerItem) + xadjust);
            }
            

            double newWidth = designerItem.Width = designerItem.Width - xadjust;
            if (newWidth > designerItem.MaxWidth)
            {
                designerItem.Width = designerItem.MaxWidth;
            }
            else
                designerItem.Width = newWidth;
            return xadjust;
        }

         /// <summary>
        /// Resizes the bottom of the DesignerItem
        /// </summary>
        private static double ResizeBottom(DragDeltaEventArgs e, Control designerItem)
        {
             
            double yadjust = designerItem.ActualHeight - designerItem.MinHeight;
            // The vertical change is negated, so dragging down by 20 gives -20 and the height
            // grows by 20; shrinking stops at MinHeight.
            yadjust = System.Math.Min(-e.VerticalChange, yadjust);

            double newHeight = designerItem.Height - yadjust;

            // A height that would fall outside the canvas is rejected, and the control keeps its
            // current height.
            if (UIFramework.Helper.CanvasHelper.IsNewSizeOutsideCanvas(designerItem, new Size(designerItem.Width, newHeight)))
                return yadjust;

            if (newHeight > designerItem.MaxHeight)
            {
                designerItem.Height = designerItem.MaxHeight;
            }
            else
            designerItem.Height = newHeight;

            return yadjust;
        }

        #endregion
    }

   
}
