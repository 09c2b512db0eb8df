/*
 * Row definition with an IsAutoWithMaxHeight flag, false by default, that GridWithRowSetMaxHeight
 * reads to choose the row whose height it caps to the space the other rows leave.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public class RowDefinitionAutoWithMaxHeight : RowDefinition
    {
        public bool IsAutoWithMaxHeight
        {
            get { return (bool)GetValue(IsAutoWithMaxHeightProperty); }
            set { SetValue(IsAutoWithMaxHeightProperty, value); }
        }

        public static readonly DependencyProperty IsAutoWithMaxHeightProperty =
            DependencyProperty.Register("IsAutoWithMaxHeight", typeof(bool), typeof(RowDefinitionAutoWithMaxHeight), new FrameworkPropertyMetadata(false));

        public RowDefinitionAutoWithMaxHeight()
        {

        }


    }
}
