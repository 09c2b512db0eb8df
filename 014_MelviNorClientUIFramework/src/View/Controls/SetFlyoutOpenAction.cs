/*
 * Trigger action that sets IsOpen on a Flyout target to this action's Value when its trigger
 * fires. One action with Value true can open a flyout and another with false can close it. The
 * target is declared as FrameworkElement, but Invoke casts it to Flyout, so the target must be a
 * Flyout or the cast throws.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Flyout设置打开关闭动作
    /// </summary>
    public class SetFlyoutOpenAction : TargetedTriggerAction<FrameworkElement>
    {
        /// <summary>
        /// 值依赖项属性
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
          DependencyProperty.Register(nameof(Value), typeof(bool), typeof(SetFlyoutOpenAction), new PropertyMetadata(false));

        /// <summary>
        /// 值
        /// </summary>
        public bool Value
        {
            get
            {
                return (bool)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// 动作调用
        /// </summary>
        /// <param name="parameter">接收的参数</param>
        protected override void Invoke(object parameter)
        {
            ((Flyout)TargetObject).IsOpen = Value;
        }
    }
}
