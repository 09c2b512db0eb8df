using System;
using System.Globalization;
using System.Windows.Data;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Slider拖动条转换器--把传入的值转换成可视化的便宜量
    /// 使得Slider拖动条最左边时，拖动条仍然是圆角的
    /// </summary>
    public class SliderValue2OffsetConverter : IValueConverter
    {
        /// <summary>
        /// 把传入值转换成可视化偏移量
        /// </summary>
        /// <param name="value">传入值</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">文化信息</param>
        /// <returns>偏移量</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //当value为数值
            double offset = 0.0d;
            // A null value yields offset 0.
            if (value != null)
            {
                try
                {
                    // Unboxing needs an exact double: an int or a string throws here, and the
                    // catch leaves offset at 0.
                    double usedValue = (double)value;

                    // The value is read as a 0 to 100 percentage. For example, 25 gives 0.75 and
                    // 100 gives 0; values outside that range give offsets outside 0 to 1.
                    offset = 1.0d - usedValue / 100.0d;
                }
                catch (Exception)
                {
                }
            }

            return offset;
        }

        /// <summary>
        /// 转换返回
        /// </summary>
        /// <param name="value">传入值</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">文化信息</param>
        /// <returns>可视化偏移量</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a binding that writes back through this converter throws.
            throw new NotImplementedException();
        }
    }
}
