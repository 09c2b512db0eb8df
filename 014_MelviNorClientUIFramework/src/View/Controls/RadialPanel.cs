/*
 * Lays its children out evenly around an ellipse centred in the panel. MeasureOverride lets every
 * child report its natural size, and ArrangeOverride uses that DesiredSize to centre each child on
 * its point of the ellipse. The first child sits at the Angle value, which Math.Cos and Math.Sin
 * read as radians, and each further child moves on by an equal share of the full circle.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// 唯一标识菜单容器类
    /// </summary>
    public class RadialPanel : Panel
    {
        #region 依赖属性

        /// <summary>
        /// 角度依赖属性
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.Register(nameof(Angle), typeof(double), typeof(RadialPanel), new PropertyMetadata(0.0));

        #endregion 依赖属性

        #region Public Propertys

        /// <summary>
        /// 角度
        /// </summary>
        public double Angle
        {
            get
            {
                return (double)GetValue(AngleProperty);
            }
            set
            {
                SetValue(AngleProperty, value);
            }
        }

        #endregion Public Propertys

        #region Protected Methods

        /// <summary>
        /// 重写测量方法
        /// </summary>
        /// <param name="availableSize">可用空间</param>
        /// <returns>大小</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement element in Children)
            {
                // Infinite space makes each child report its natural size, and ArrangeOverride
                // later reads that size as DesiredSize to centre the child.
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            // The panel's own requested size comes from the base implementation, not from the
            // sizes of its children.
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// 重写排列方法
        /// </summary>
        /// <param name="finalSize">最终大小</param>
        /// <returns>大小</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            #region 边界条件

            // Without children there is nothing to place, and the step below would divide 360 by
            // zero.
            if (Children.Count == 0)
            {
                return finalSize;
            }

            #endregion 边界条件

            #region 局部变量

            double angle = Angle;
            // The circle is split evenly and turned into radians. For 4 children the step is 90
            // degrees, which is about 1.571 radians.
            double angleStep = 360.0 / Children.Count * (Math.PI / 180.0);
            // The horizontal and vertical radii are taken separately, so a panel that is not
            // square gives an ellipse. A 240-wide panel gives a horizontal radius of 100, which
            // leaves a margin of 20 on each side for half a child's width.
            double size = finalSize.Width / 2.4;
            double size2 = finalSize.Height / 2.4;

            #endregion 局部变量

            foreach (UIElement element in Children)
            {
                // Y is negated because screen Y grows downward, so a growing angle moves the
                // children counterclockwise. An angle of 0 puts the child straight to the right of
                // the centre.
                Point point = new Point(Math.Cos(angle) * size, -(Math.Sin(angle) * size2));
                // Half of the child's desired size is subtracted so the child's centre, not its
                // top-left corner, lands on the point of the ellipse.
                Point point2 = new Point((finalSize.Width / 2.0) + point.X - (element.DesiredSize.Width / 2.0),
                    (finalSize.Height / 2.0) + point.Y - (element.DesiredSize.Height / 2.0));
                element.Arrange(new Rect(point2.X, point2.Y, element.DesiredSize.Width, element.DesiredSize.Height));
                angle += angleStep;
            }
            return finalSize;
        }

        #endregion Protected Methods
    }
}
