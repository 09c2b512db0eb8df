/*
 * Page change targets from First to Last, with Current at two in the middle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    internal enum PageChange
    {
        First,
        Previous,
        Current,
        Next,
        Last,        
    }

}
