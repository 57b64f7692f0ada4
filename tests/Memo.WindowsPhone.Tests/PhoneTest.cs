using System;
using System.Collections.Generic;
using System.Linq;
using Memo.Data;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Memo.Tests
{
    /// <summary>The phone head's EventsDataBase and its pickers.</summary>
    public abstract class PhoneTest : AppTest
    {
        protected static void Store(params Event[] events)
        {
            Ui(async () => await new GroupOfEvents { Events = events.ToList() }.WriteAsync());
        }

        protected static List<Event> Stored()
        {
            GroupOfEvents group = null;
            Ui(async () => group = await GroupOfEvents.ReadAsync());
            return group == null ? null : group.Events;
        }

        /// <summary>Picks a date in the calendar's boxes, as a user choosing its day last.</summary>
        protected static void PickDate(CalendarPicker calendar, DateTime date)
        {
            Find<ComboBox>(calendar, "Year").SelectedItem = date.Year;
            Find<ComboBox>(calendar, "Month").SelectedItem = date.Month;
            Find<ComboBox>(calendar, "Day").SelectedItem = date.Day;
            Raise(calendar, "Day_SelectionChanged", null, new SelectionChangedEventArgs(new List<object>(), new List<object> { date.Day }));
        }

        /// <summary>Picks the hour and minute and presses the picker's button.</summary>
        protected static void PickTime(TimePicker picker, int hour, int minute)
        {
            Find<ComboBox>(picker, "Hour").SelectedItem = hour;
            Find<ComboBox>(picker, "Minute").SelectedItem = minute;
            Raise(picker, "butMod_Click", null, new RoutedEventArgs());
        }
    }
}
