/*
 * Lays children out in lines of equal slots, each a quarter of the panel's width, and wraps to a
 * new line when the next slot would pass the available extent. MeasureOverride and ArrangeOverride
 * both recompute the slot width through CalculateItemSize. Each then adds slots to the current
 * line until the next one overflows, and starts the following line offset by the tallest child of
 * the previous one. Only the slot width is forced; each child keeps its own desired height.
 * ArrangeLine places one finished line side by side, using the orientation cached during measure.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.Controls
{
    /// <summary>
    /// A WrapPanel like panel that balances Arrangement of items. 
    /// </summary>
    public class TagListBalancedWrapPanel : Panel
    {
        #region Member Variables
        /// <summary>
        /// Width given to every child slot. CalculateItemSize sets it before each measure or
        /// arrange pass, and all layout code reads it, so it reflects the latest pass.
        /// </summary>
        private double itemWidth;
        /// <summary>
        /// Copy of Orientation captured at the start of MeasureOverride. ArrangeOverride and
        /// ArrangeLine read this copy, relying on WPF running measure before arrange.
        /// </summary>
        Orientation orientation;
        #endregion

        #region Public Properties
        public Orientation Orientation
        {
            get { return (Orientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(TagListBalancedWrapPanel),
            new PropertyMetadata(Orientation.Horizontal, OnOrientationPropertyChanged));

        /// <summary>
        /// Set just before the callback writes back an invalid value. The re-entrant callback
        /// caused by that write then returns at once and clears the flag instead of validating
        /// again.
        /// </summary>
        private bool _ignorePropertyChange;

        /// <summary>
        /// Accepts only Horizontal or Vertical. Any other value is replaced by the old value and
        /// then reported as an ArgumentException; a valid change requests a new measure pass.
        /// </summary>
        private static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TagListBalancedWrapPanel panel = (TagListBalancedWrapPanel)d;
            Orientation newValue = (Orientation)e.NewValue;

            if (panel._ignorePropertyChange)
            {
                panel._ignorePropertyChange = false;
                return;
            }

            if (newValue != Orientation.Horizontal && newValue != Orientation.Vertical)
            {
                panel._ignorePropertyChange = true;

                // This SetValue re-enters the callback, which sees the flag and returns without
                // throwing a second time.
                panel.SetValue(OrientationProperty, e.OldValue);

                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid Orientation value '{0}'.", newValue), "value");
            }

            // Line breaking depends on orientation, so the panel must be measured again.
            panel.InvalidateMeasure();
        }
        #endregion


        #region Methods
        /// <summary>
        /// Measure the children.
        /// </summary>
        /// <param name="constraint">Constraint size is an "upper limit" that the wrap panel should not exceed.</param>
        /// <returns>
        /// The size that it should use given the constraints.
        /// </returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Refresh the cached orientation so this pass and the following arrange agree.
            orientation = Orientation;
            OrientedSize curLineSize = new OrientedSize(orientation);
            OrientedSize panelSize = new OrientedSize(orientation);

            OrientedSize orientConstraint = new OrientedSize(orientation, constraint.Width, constraint.Height);
            Size childConstraint = new Size(constraint.Width, constraint.Height);

            double availableWidth = constraint.Width;
            if (double.IsInfinity(availableWidth))
            {
                // With no width limit, size the panel so each of the four slots fits the widest child.
                availableWidth = 0;
                foreach (UIElement measuredChild in this.Children)
                {
                    measuredChild.Measure(childConstraint);
                    // Example: children 30 and 50 wide give availableWidth max(120, 200) = 200, so
                    // each slot becomes 50.
                    availableWidth = Math.Max(availableWidth, measuredChild.DesiredSize.Width * 4);
                }
                orientConstraint = new OrientedSize(orientation, availableWidth, constraint.Height);
            }

            // Every later size check uses this slot width, not the child's own desired width.
            CalculateItemSize(availableWidth);

            UIElementCollection children = this.Children;
            int count = children.Count;
            for (int i = 0; i < count; i++)
            {
                UIElement child = children[i];

                // Flow passes its own constrint to children
                child.Measure(childConstraint);

                // This is the size of the child in UV space
                OrientedSize sz = new OrientedSize(orientation,
                    itemWidth,
                    child.DesiredSize.Height);

                // Close the current line when this slot would pass the constraint: the line's
                // extent joins the panel total, and the child starts the next line.
                if (NumericExtensions.IsGreaterThan(curLineSize.Direct + sz.Direct, orientConstraint.Direct))
                {
                    panelSize.Direct = Math.Max(curLineSize.Direct, panelSize.Direct);
                    panelSize.Indirect += curLineSize.Indirect;
                    curLineSize = sz;

                    if (NumericExtensions.IsGreaterThan(sz.Direct, orientConstraint.Direct)) //The element is wider then the constraint - give it a separate line						
                    {
                        panelSize.Direct = Math.Max(sz.Direct, panelSize.Direct);
                        panelSize.Indirect += sz.Indirect;
                        // Leave an empty line so the next child starts fresh instead of sharing
                        // the oversized child's line.
                        curLineSize = new OrientedSize(orientation);
                    }
                }
                else
                {
                    // Otherwise the slot joins the line, which grows by one slot and becomes as
                    // tall as its tallest child.
                    curLineSize.Direct += sz.Direct;
                    curLineSize.Indirect = Math.Max(curLineSize.Indirect, sz.Indirect);
                }
            }

            // Account for the last, still open line, which the loop never closes.
            panelSize.Direct = Math.Max(curLineSize.Direct, panelSize.Direct);
            panelSize.Indirect += curLineSize.Indirect;

            return new Size(panelSize.Width, panelSize.Height);
        }

        /// <summary>
        /// Arrange content.
        /// </summary>
        /// <param name="finalSize">Size used to arrange content. This represents the total size that was made available by the parent.</param>
        /// <returns>
        /// Returns a Size object. 
        /// This contains information about the area that was used.
        /// </returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Running offset of the next line across the panel. It grows by each finished line's
            // Indirect extent and is passed to ArrangeLine as indirectOffset.
            double currentDirectChildSize = 0.0;

            UIElementCollection children = Children;
            int count = children.Count;
            UIElement child = new UIElement();

            // Slot width is recomputed from the final width, which can differ from the measure
            // constraint, for example when measure saw infinite width.
            CalculateItemSize(finalSize.Width);

            OrientedSize curLineSize = new OrientedSize(orientation);
            OrientedSize uvFinalSize = new OrientedSize(orientation, finalSize.Width, finalSize.Height);

            // [Initial setting]
            curLineSize = new OrientedSize(orientation);
            currentDirectChildSize = 0;
            int lineStart = 0;

            #region Pass 1: Layout each line
            child = new UIElement();

            // Accumulate child width
            for (int i = 0; i < count; i++)
            {
                child = children[i];

                OrientedSize sz = new OrientedSize(orientation,
                    itemWidth,
                    child.DesiredSize.Height);

                // Same wrap rule as MeasureOverride. Children from lineStart up to, but not
                // including, i are placed, the offset moves past that line, and child i opens the
                // next one. Example: a final width of 400 gives 100-wide slots, so where Direct
                // follows width the fifth child wraps.
                if (NumericExtensions.IsGreaterThan(curLineSize.Direct + sz.Direct, uvFinalSize.Direct)) //need to switch to another line
                {

                    ArrangeLine(lineStart, i, uvFinalSize.Direct, currentDirectChildSize);

                    currentDirectChildSize += curLineSize.Indirect;
                    curLineSize = sz;


                    lineStart = i;

                }
                else
                {
                    curLineSize.Direct += sz.Direct;
                    curLineSize.Indirect = Math.Max(curLineSize.Indirect, sz.Indirect);
                }
            }

            //Output remaining items
            if (lineStart < count)
            {
                ArrangeLine(lineStart, count, uvFinalSize.Direct, currentDirectChildSize);
            }

            #endregion Pass 1

            // The full final size is reported, whatever space the lines actually take.
            return finalSize;
        }

        /// <summary>
        /// Places children lineStart up to lineEnd (exclusive) one slot apart from the left edge,
        /// at vertical offset indirectOffset. Each child gets itemWidth in width and its own
        /// desired height.
        /// </summary>
        private void ArrangeLine(int lineStart, int lineEnd, double directMaximum, double indirectOffset)
        {
            UIElementCollection children = Children;

            double directChildSize = 0;

            UIElement temp = new UIElement();

            for (int i = lineStart; i < lineEnd; i++)
            {
                temp = children[i];

                OrientedSize sz = new OrientedSize(orientation,
                    itemWidth,
                    temp.DesiredSize.Height);

                directChildSize += sz.Direct;
            }

            double directOffset;
            directOffset = 0.0;

            for (int i = lineStart; i < lineEnd; i++)
            {
                UIElement child = children[i];

                Rect rc = new Rect(
                    directOffset,
                    indirectOffset,
                    itemWidth,
                    child.DesiredSize.Height
                    );

                child.Arrange(rc);

                // Every slot advances by the same width, so items in different lines line up in
                // columns.
                directOffset += itemWidth;
            }
        }


        /// <summary>
        /// Divides the width into four slots, e.g. 400 gives 100. A zero width gives zero-width
        /// slots.
        /// </summary>
        private void CalculateItemSize(double panelWidth)
        {
            itemWidth = panelWidth / 4;
        }


        #endregion Methods
    }
}
