using System;
using System.Windows.Input;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Interface for controlling split view in meetings
    /// Provides functionality to toggle between single and split view modes
    /// </summary>
    public interface ISplitViewInMeetingController
    {
        /// <summary>
        /// Setting this switches split view on or off. SplitViewInMeetingOnChanged reports the new
        /// state as its bool argument.
        /// </summary>
        bool IsSplitViewInMeetingOn { get; set; }

        bool IsRightSideMediaViewActive { get; }
        bool IsRightSideViewActive { get; }

        bool IsSamePageViewedOnBothSides { get; }
        /// <summary>
        /// Called when the user picks the left or right side as the one to operate on.
        /// </summary>
        void LeftViewSelectedAction();
        void RightViewSelectedAction();
        void CloseRightSide();
        void SplitViewPageChange();

        ICommand RequestInMeetingSplitViewCommand { get; }

        // Event that fires when split view state changes
        event EventHandler<bool> SplitViewInMeetingOnChanged;
    }
}
