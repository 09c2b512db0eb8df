/*
 * Shows a calendar date as two upper-cased text parts, a year and a month, in a templated label
 * derived from CalendarLabel. OnApplyTemplate looks up the TextBlocks named PART_YEAR and
 * PART_MONTH and fills them. A change to YearFormat or MonthFormat refills both through
 * FormatChanged. FormatTexts builds each text from the current pattern and the inherited Date, and
 * it skips a part whose TextBlock has not been found.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    [TemplatePart(Name = PART_YEAR, Type = typeof(TextBlock))]
    [TemplatePart(Name = PART_MONTH, Type = typeof(TextBlock))] 
    public class CalendarMonthLabel : CalendarLabel
    {
        private const string PART_YEAR = "PART_YEAR";
        private const string PART_MONTH = "PART_MONTH";

        public static readonly DependencyProperty YearFormatProperty = 
            DependencyProperty.Register("YearFormat", typeof(string), typeof(CalendarMonthLabel), 
            new PropertyMetadata("yyyy", new PropertyChangedCallback(FormatChanged))); 

        public static readonly DependencyProperty MonthFormatProperty =
            DependencyProperty.Register("MonthFormat", typeof(string), typeof(CalendarMonthLabel),
            new PropertyMetadata("MMMM", new PropertyChangedCallback(FormatChanged)));

        private TextBlock year;
        private TextBlock month;

        static CalendarMonthLabel()
        {
            // Points the default style key at this type, so the control uses its own theme
            // template that holds the two named parts.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CalendarMonthLabel), new FrameworkPropertyMetadata(typeof(CalendarMonthLabel)));
        }

        public string YearFormat
        {
            get { return (string)GetValue(YearFormatProperty); }
            set { SetValue(YearFormatProperty, value); }
        }

        public string MonthFormat
        {
            get { return (string)GetValue(MonthFormatProperty); }
            set { SetValue(MonthFormatProperty, value); }        
        }

        public override void OnApplyTemplate()
        {
            this.year = (TextBlock)this.GetTemplateChild(PART_YEAR);
            this.month = (TextBlock)this.GetTemplateChild(PART_MONTH);

            // Runs here because format changes made before the template existed found no
            // TextBlocks and were skipped.
            FormatTexts();
        }

        private static void FormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalendarMonthLabel calendarMonthLabel = d as CalendarMonthLabel;
            if (calendarMonthLabel != null)
            {
                calendarMonthLabel.FormatTexts();
            }
        }

        protected override void FormatTexts()
        {
            if (this.year != null)
            {
                // The pattern is spliced into a composite format item, so the default "yyyy" gives
                // "{0:yyyy}", a four-digit year. The formatting and ToUpper both follow the
                // current culture.
                this.year.Text = string.Format("{0:" + YearFormat + "}", Date).ToUpper();
            }

            if (this.month != null)
            {
                // With the default "MMMM", this gives the full month name in capitals, for example
                // "MARCH" in an English culture.
                this.month.Text = string.Format("{0:" + MonthFormat + "}", Date).ToUpper();
            }
        }
    }
}
