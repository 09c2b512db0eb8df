/*
 * Grid whose measure pass caps the height of one flagged row, so that row takes only the space its
 * siblings leave free. MeasureOverride measures every child. It sums the heights of the visible
 * children that are not in a RowDefinitionAutoWithMaxHeight with IsAutoWithMaxHeight set. It then
 * gives the rest of the available height to the flagged row and its child as MaxHeight, before the
 * normal Grid measure runs.
 */
using log4net;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class GridWithRowSetMaxHeight : System.Windows.Controls.Grid
    {
        #region "Private fields"
        static readonly ILog logger = LogManager.GetLogger(
            MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region "Constructors"
        public GridWithRowSetMaxHeight()
        {

        }
        #endregion
        protected override Size MeasureOverride(Size constraint)
        {
            int defRowIndex;
            double heightChildChainsFinal = 0;
            RowDefinitionAutoWithMaxHeight tempAutoWithMaxHeight = null;
            FrameworkElement tempAutoChild = null;

            // If several children sit in flagged rows, only the last one seen is kept and capped.
            foreach (FrameworkElement child in this.Children)
            {
                child.Measure(constraint);

                defRowIndex = Grid.GetRow(child); 
                RowDefinitionAutoWithMaxHeight rowDef = RowDefinitions[defRowIndex] as RowDefinitionAutoWithMaxHeight;
                if (rowDef != null && rowDef.IsAutoWithMaxHeight)
                {
                    tempAutoWithMaxHeight = rowDef;
                    tempAutoChild = child;
                }
                else
                {
                    if (child.Visibility.Equals(System.Windows.Visibility.Visible))
                    {
                        // A child's height comes from MinHeight if it is non-zero, else from
                        // ActualHeight of the previous layout, else from the DesiredSize just
                        // measured, and each choice adds the top and bottom margins.
                        if (child.MinHeight != 0)
                        {
                            heightChildChainsFinal += child.MinHeight + child.Margin.Top + child.Margin.Bottom;
                        }
                        else if (child.MinHeight == 0 && child.ActualHeight > 0)
                        {
                            heightChildChainsFinal += child.ActualHeight + child.Margin.Top + child.Margin.Bottom;
                        }
                        else if (child.MinHeight == 0)
                        {
                            if (child.DesiredSize.Height > 0)
                            {
                                heightChildChainsFinal += child.DesiredSize.Height + child.Margin.Top + child.Margin.Bottom;
                            }
                        }
                    }
                }
            }

            // Example: a constraint of 500 and two visible children, each with MinHeight 100 and
            // margins of 5 and 5, add up to 220, which leaves 280 for the flagged row.
            double heightAutoWithChildFinal = constraint.Height - heightChildChainsFinal;//实际高度

            if (tempAutoWithMaxHeight != null)
            {
                // The cap is set only when the rest exceeds the row's MinHeight; otherwise the
                // MaxHeight values from an earlier pass stay as they are.
                if (heightAutoWithChildFinal > tempAutoWithMaxHeight.MinHeight)
                {
                    tempAutoChild.MaxHeight = heightAutoWithChildFinal;
                    tempAutoWithMaxHeight.MaxHeight = heightAutoWithChildFinal;
                }
            }

            return base.MeasureOverride(constraint);
        }
    }
}
