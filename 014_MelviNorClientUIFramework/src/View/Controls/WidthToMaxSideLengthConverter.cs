using System;
using System.Globalization;
using System.Windows.Data;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// 宽度转换为最大边长的转换器
    /// </summary>
    internal class WidthToMaxSideLengthConverter : IValueConverter
    {
        #region IValueConverter 成员

        /// <summary>
        /// 宽度值转换为最大边长值 宽度小于最小20宽度则为20
        /// </summary>
        /// <param name="value">参数</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">文化信息</param>
        /// <returns>对应值</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed double is handled; an int, any other type or a null binding value
            // returns null.
            if (value is double width)
            {
                // Widths of 20 or less, including zero and negatives, become 20. For example, 12
                // gives 20 and 35 stays 35.
                return width <= 20 ? 20d : width;
            }
            return null;
        }

        /// <summary>
        /// 反转
        /// </summary>
        /// <param name="value">参数</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">文化信息</param>
        /// <returns>对应值</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a binding that writes back through this converter throws.
            throw new NotImplementedException();
        }

        #endregion IValueConverter 成员
    }
}
