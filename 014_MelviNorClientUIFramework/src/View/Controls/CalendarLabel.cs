/*
 * Abstract base for calendar labels, holding the date to show and a separate current date. A
 * change to Date calls the virtual FormatTexts, which does nothing here and is overridden by
 * derived labels to redraw. CurrentDate has no change callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public abstract class CalendarLabel : Control
    {
        #region Dependency properties
        /// <summary>
        /// Date starts at default(DateTime). Setting it to that same value raises no change and so
        /// does not call FormatTexts.
        /// </summary>
        public static readonly DependencyProperty DateProperty =
            DependencyProperty.Register("Date", typeof(DateTime), typeof(CalendarLabel), new PropertyMetadata(DateChanged));

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        private static void DateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var label = d as CalendarLabel;
            if (label != null)
            {
                label.FormatTexts();
            }
        }

        public static readonly DependencyProperty CurrentDateProperty =
            DependencyProperty.Register("CurrentDate", typeof(DateTime), typeof(CalendarLabel), new PropertyMetadata());

        public DateTime CurrentDate
        {
            get { return (DateTime)GetValue(CurrentDateProperty); }
            set { SetValue(CurrentDateProperty, value); }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Derived classes also call this from their own property callbacks, so an override must
        /// cope with running before any template is applied.
        /// </summary>
        protected virtual void FormatTexts()
        {
        }
        #endregion
    }
}
