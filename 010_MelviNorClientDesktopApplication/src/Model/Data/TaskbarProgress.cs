/*
 * Holds a WPF taskbar progress state and value as bindable properties, each written through
 * ModelBase.SetProperty under its property name.
 */
using System.Windows.Shell;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public class TaskbarProgress : ModelBase
    {
        private TaskbarItemProgressState progressState;
        private double progressValue;

        public TaskbarItemProgressState ProgressState
        {
            get { return progressState; }
            set { SetProperty(ref progressState, value, "ProgressState"); }
        }
        /// <summary>
        /// No range is enforced here; the value is stored as given.
        /// </summary>
        public double ProgressValue
        {
            get { return progressValue; }
            set { SetProperty(ref progressValue, value, "ProgressValue"); }
        }
    }
}
