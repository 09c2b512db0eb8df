/*
 * Single shared instance through which any caller can broadcast a cancel request. Cancel raises
 * OnCanceled to the attached handlers and does nothing when none are attached.
 */
using System;

namespace MelviNor.Client.UIFramework.Utilities
{
    public class AnimationControl
    {
        static AnimationControl instance = new AnimationControl();
        public static AnimationControl Instance
        {
            get { return instance; }
        }

        public event EventHandler OnCanceled;

        public void Cancel()
        {
            if (OnCanceled != null)
            {
                OnCanceled(this, EventArgs.Empty);
            }
        }
    }
}
