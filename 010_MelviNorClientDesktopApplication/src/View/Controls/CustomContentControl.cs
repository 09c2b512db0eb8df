/*
 * Extends ContentControl with a TemplateChanged event that fires only when an existing template is
 * replaced by a different one. The event is queued on the application dispatcher rather than
 * raised during the template change itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    public class CustomContentControl : ContentControl
    {
        public event EventHandler TemplateChanged;
        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);
            // The first template assignment has a null old template, so nothing is queued for it.
            if (oldTemplate == null)
            {
                return;
            }

            if (oldTemplate != newTemplate)
            {
                // ContextIdle priority lets higher-priority dispatcher work, such as layout and
                // rendering, finish before handlers run.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        EventHandlerHelper.RaiseEvent(this.TemplateChanged, EventArgs.Empty);
                    }), DispatcherPriority.ContextIdle);
            }

        }
    }
}
