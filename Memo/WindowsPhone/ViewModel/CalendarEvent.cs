using System;
using Windows.UI.Xaml.Controls;

namespace Memo.ViewModel
{
    /// <summary>
    /// The date and time of a new event: one CalendarPicker and one TimePicker.
    /// </summary>
    public sealed class CalendarEvent : UserControl
    {
        private readonly CalendarPicker calendarPicker = new CalendarPicker();
        private readonly Memo.TimePicker timePicker = new Memo.TimePicker();

        public CalendarEvent()
        {
            var panel = new StackPanel();
            panel.Children.Add(this.calendarPicker);
            panel.Children.Add(this.timePicker);
            this.Content = panel;
        }

        public DateTimeOffset? Date
        {
            get { return this.calendarPicker.Date; }
        }

        /// <summary>The picked time of day, or null until one is set.</summary>
        public TimeSpan? Time
        {
            get { return this.timePicker.Time.HasValue ? this.timePicker.Time.Value.TimeOfDay : (TimeSpan?)null; }
        }
    }
}
