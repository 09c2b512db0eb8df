/*
 * Code-behind for the people view, whose constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using SystemTimerForPointerInertia = System.Timers.Timer;

namespace MelviNor.Client.Desktop.Application.View
{
    public partial class People : UserControl
    {
        public People()
        {
            InitializeComponent();
        }

    }
}
