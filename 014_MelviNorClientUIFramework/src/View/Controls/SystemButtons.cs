/*
 * Control with no logic of its own. All of its look, including the minimize, maximize and close
 * buttons, comes from the default style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// 自定义的dialog控制的显示样式，含系统按钮（最小、最大、关闭）
    /// </summary>
    public class SystemButtons : Control
    {
        /// <summary>
        /// 初始化构造函数
        /// </summary>
        static SystemButtons()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SystemButtons), new FrameworkPropertyMetadata(typeof(SystemButtons)));
        }
    }
}
