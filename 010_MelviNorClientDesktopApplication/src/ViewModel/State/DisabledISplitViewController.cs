using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls.Primitives;
using System.Security.Cryptography.X509Certificates;

namespace MelviNor.Client.Desktop.Application.ViewModel.State
{
    public class DisabledISplitViewController : ISplitViewController
    {
        /// <summary>
        /// Stays false even when IsSplitViewOn is set to true.
        /// </summary>
        public bool CanDisplaySplitView => false;
        public bool IsSplitViewOn { get; set; }
        public bool IsBookReaderMode { get; set; }
        /// <summary>
        /// Any index, including negative or out-of-range values, is accepted and ignored.
        /// </summary>
        public void ChangeRightSideViewPage(int pageIndex)
        {}
        public void ChangeLeftSideViewPage(int pageIndex)
        {}
        public Action SplitViewTurnOff { get; set; }
        public FileChapterMode FileChapterMode { get; set; }
    }
}
