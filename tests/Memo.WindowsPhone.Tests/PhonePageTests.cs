/*
 * Tests the Windows Phone pages and the custom pickers. Events are built with the five-argument
 * Event constructor, stored through Store(), and read back through Stored(), which returns null
 * when nothing is stored. The pages are driven by raising their handlers by name, and their
 * dialogs and toasts are checked in the captured Output. The picker tests create CalendarPicker
 * and TimePicker directly and drive their inner combo boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Memo.Data;
using Memo.ViewModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Memo.Tests
{
    public class PhonePageTests : PhoneTest
    {
        private static Event Sample(string id, string name, DateTime start)
        {
            // Only the date part and the hour and minute of start are kept, and the description is
            // always the name plus " notes".
            return new Event(id, name, name + " notes", new DateTimeOffset(start.Date), new TimeSpan(start.Hour, start.Minute, 0));
        }

        [Fact]
        public void StartListsTheStoredEventsAndNothingWithoutAFile()
        {
            MainPage empty = Launch();
            // With no stored file, no "Events" entry is set and no dialog is shown.
            Assert.False(empty.DefaultViewModel.ContainsKey("Events"));
            Assert.DoesNotContain("Dialog:", Output);

            Store(Sample("1", "Gym", DateTime.Today.AddDays(2)));
            Window.Current.Content = null;
            MainPage page = Launch();
            Assert.Equal(new[] { "Gym" }, ((IEnumerable<Event>)page.DefaultViewModel["Events"]).Select(e => e.Name));
        }

        [Fact]
        public void AddChecksTheFieldsAndThePastDateThenStoresTheEventAsPicked()
        {
            AddEvents page = Open<AddEvents>();
            var calendarEvent = Find<CalendarEvent>(page, "CalendarEvent");
            // The CalendarEvent control holds the date picker first and the time picker second.
            var pickers = ((StackPanel)calendarEvent.Content).Children;
            PickTime((TimePicker)pickers[1], 10, 40);
            // Name and description are still empty here, so saving is refused with the fields
            // dialog.
            Raise(page, "buttonClick", null, new RoutedEventArgs());
            Assert.Contains("Dialog: Введите все поля!", Output);

            Find<TextBox>(page, "Name").Text = "Exam";
            Find<TextBox>(page, "Description").Text = "Room 5, floor 2";
            PickDate((CalendarPicker)pickers[0], DateTime.Today.AddDays(-1));
            Raise(page, "buttonClick", null, new RoutedEventArgs());
            Assert.Contains("Dialog: Дата уже проходила!", Output);
            // The past-date refusal stores nothing, so Stored() still returns null.
            Assert.Null(Stored());

            DateTime tomorrow = DateTime.Today.AddDays(1);
            PickDate((CalendarPicker)pickers[0], tomorrow);
            Raise(page, "buttonClick", null, new RoutedEventArgs());

            Event stored = Stored().Single();
            // The comma in the description is stored as a semicolon: "Room 5, floor 2" becomes
            // "Room 5; floor 2".
            Assert.Equal(new object[] { "Exam", "Room 5; floor 2", tomorrow, new TimeSpan(10, 40, 0) },
                new object[] { stored.Name, stored.Description, stored.date.Value.DateTime, stored.show_time.Value });
            Assert.Equal("#", Find<TextBox>(page, "Location").Text);
            Assert.IsType<MainPage>(page.Frame.Content);
        }

        [Fact]
        public void ChangeShowsTheEventChecksTheFieldsAndStoresTheNewValues()
        {
            DateTime start = DateTime.Today.AddDays(3).AddHours(9).AddMinutes(15);
            Store(Sample("1", "Gym", start), Sample("2", "Pool", start));
            MainPage main = Launch();
            Event gym = ((IEnumerable<Event>)main.DefaultViewModel["Events"]).First(e => e.UniqueId == "1");
            Raise(main, "ItemView_ItemClick", null, new ItemClickEventArgs { ClickedItem = gym });
            var page = (ChangeEvent)main.Frame.Content;
            var name = Find<TextBox>(page, "Name");
            Assert.Equal("Gym", name.Text);
            Assert.Equal("Gym notes", Find<TextBox>(page, "Description").Text);
            Assert.Equal(start.Date, Find<CalendarPicker>(page, "DateHolder").Date.Value.DateTime);
            Assert.Equal(new TimeSpan(9, 15, 0), Find<TimePicker>(page, "TimeHolder").Time.Value.TimeOfDay);

            // A name of spaces only counts as empty and gets the same dialog as an empty field.
            name.Text = " ";
            Raise(page, "buttonClick", null, new RoutedEventArgs());
            Assert.Contains("Dialog: Введите все поля!", Output);

            name.Text = "Running";
            PickTime(Find<TimePicker>(page, "TimeHolder"), 7, 5);
            Raise(page, "buttonClick", null, new RoutedEventArgs());
            Event changed = Stored().Single(e => e.UniqueId == "1");
            // Only the time was changed, so the date stays start.Date and the second event keeps
            // its values.
            Assert.Equal(new object[] { "Running", start.Date, new TimeSpan(7, 5, 0) }, new object[] { changed.Name, changed.date.Value.DateTime, changed.show_time.Value });
            Assert.Equal("Pool", Stored().Single(e => e.UniqueId == "2").Name);
            Assert.IsType<MainPage>(page.Frame.Content);
        }

        [Fact]
        public void TheSelectedEventIsRemoved()
        {
            Store(Sample("1", "Gym", DateTime.Today.AddDays(3)), Sample("2", "Pool", DateTime.Today.AddDays(4)));
            MainPage main = Launch();
            Event pool = ((IEnumerable<Event>)main.DefaultViewModel["Events"]).Single(e => e.UniqueId == "2");
            // Removal works on the item given in the selection change; the grid is not passed.
            Raise(main, "ItemSelection", null, new SelectionChangedEventArgs(new List<object>(), new List<object> { pool }));
            Raise(main, "removeSelectedEvent", null, new RoutedEventArgs());

            Assert.Equal(new[] { "1" }, Stored().Select(e => e.UniqueId));
            Assert.Equal(new[] { "1" }, ((IEnumerable<Event>)main.DefaultViewModel["Events"]).Select(e => e.UniqueId));
            // The phone removal dialog names the event only, without its date or place.
            Assert.Contains("Dialog: Event Pool was removed", Output);
        }

        [Fact]
        public void AnEventDueInThirtyMinutesIsToldByTheMinuteCheckAndByTheBackgroundTask()
        {
            // Keeps this moment and the checks in the same minute by waiting out the last seconds
            // of the current one.
            if (DateTime.Now.Second > 57)
                System.Threading.Thread.Sleep(3000);
            DateTime due = DateTime.Now.AddMinutes(Extensions.timeBeforeShow);
            Store(Sample("1", "Gym", due), Sample("2", "Pool", due.AddMinutes(5)));
            // The day is unpadded, the month has two digits, no space comes before "Time:", and
            // the time is a TimeSpan. For 5 March 2027 at 9:07 this gives "Day: 5.03.2027Time:
            // 09:07:00".
            string toast = "<text id=\"1\">Event</text><text id=\"2\">Gym notes, Day: " + due.Day + "." + due.Month.ToString("00") + "." + due.Year +
                "Time: " + new TimeSpan(due.Hour, due.Minute, 0) + "</text>";
            MainPage main = Open<MainPage>();

            Raise(main, "timer_Tick", null, null);
            Assert.Contains("<binding template=\"ToastText02\">" + toast, Output);

            Ui(() => new BackgroundTask.EventChecker().Run(new TaskInstance()));
            // Splitting on the toast text leaves one more piece than there are copies, so 2 means
            // both the tick and the background task toasted Gym once.
            Assert.Equal(2, Output.Split(new[] { toast }, StringSplitOptions.None).Length - 1);
            // Pool starts five minutes after the check time, so neither check toasts it.
            Assert.DoesNotContain("Pool notes", Output);
        }

        [Fact]
        public void ViewEventsListsTheStoredEventsAndAClickOpensChangeEvent()
        {
            Store(Sample("1", "Gym", DateTime.Today.AddDays(3)));
            ViewEvents page = Open<ViewEvents>();
            Event gym = ((IEnumerable<Event>)page.DefaultViewModel["Events"]).Single();
            Raise(page, "ItemView_ItemClick", null, new ItemClickEventArgs { ClickedItem = gym });
            Assert.Equal("Gym", Find<TextBox>((ChangeEvent)page.Frame.Content, "Name").Text);
        }
    }

    public class PickerTests : PhoneTest
    {
        [Fact]
        public void CalendarPickerStartsTodayListsTheMonthsDaysAndNamesTheDay()
        {
            var calendar = new CalendarPicker();
            Assert.Equal(DateTime.Today, calendar.Date.Value.DateTime);
            Assert.Equal(DateTime.Now.Month, Find<ComboBox>(calendar, "Month").SelectedItem);

            // The month combo holds plain ints, and month 4 gives day items 1 to 30.
            Raise(calendar, "Month_SelectionChanged", null, new SelectionChangedEventArgs(new List<object>(), new List<object> { 4 }));
            Assert.Equal(Enumerable.Range(1, 30), (IEnumerable<int>)Find<ComboBox>(calendar, "Day").ItemsSource);
            Assert.Equal("30 days, ", Find<TextBlock>(calendar, "SelectedMonthLabel").Text);

            DateTime date = new DateTime(DateTime.Now.Year + 1, 3, 5);
            PickDate(calendar, date);
            Assert.Equal(date.DayOfWeek.ToString(), Find<TextBlock>(calendar, "SelectedDayLabel").Text);
            Assert.Equal(date, calendar.Date.Value.DateTime);

            // 31 March is picked and the month is then moved to April, which has no day 31, so the
            // picker's Date becomes null.
            PickDate(calendar, new DateTime(date.Year, 3, 31));
            Find<ComboBox>(calendar, "Month").SelectedItem = 4;
            Raise(calendar, "Month_SelectionChanged", null, new SelectionChangedEventArgs(new List<object>(), new List<object> { 4 }));
            Assert.Null(calendar.Date);

            // Any five years in a row include both a leap and a non-leap year, so First always
            // finds a year whose February length differs from this year's.
            int otherYear = Enumerable.Range(DateTime.Now.Year + 1, 5).First(y => DateTime.IsLeapYear(y) != DateTime.IsLeapYear(DateTime.Now.Year));
            Find<ComboBox>(calendar, "Month").SelectedItem = 2;
            Find<ComboBox>(calendar, "Year").SelectedItem = otherYear;
            Raise(calendar, "Year_SelectionChanged", null, new SelectionChangedEventArgs(new List<object>(), new List<object> { otherYear }));
            // Changing only the year must rebuild the day list, as the 28 or 29 day count shows.
            Assert.Equal(DateTime.DaysInMonth(otherYear, 2), ((IEnumerable<int>)Find<ComboBox>(calendar, "Day").ItemsSource).Count());
        }

        [Fact]
        public void TimePickerStartsAtThisHourAndItsButtonSetsTheTime()
        {
            var picker = new TimePicker();
            Assert.Equal(DateTime.Now.Hour, Find<ComboBox>(picker, "Hour").SelectedItem);
            // Time stays null until a time is picked, even though the hour combo starts at the
            // current hour.
            Assert.Null(picker.Time);

            PickTime(picker, 9, 5);
            Assert.Equal(new TimeSpan(9, 5, 0), picker.Time.Value.TimeOfDay);
            // The label is unpadded: 9:05 shows as "9:5".
            Assert.Equal("9:5", Find<TextBlock>(picker, "lblSelectedTime").Text);
        }

        [Fact]
        public void MonthFormatterNamesTheMonthsInRussian()
        {
            // Month numbers 1, 5 and 12 are formatted as names, and 13 comes out as empty text,
            // which leaves the trailing space.
            Assert.Equal("Январь Май Декабрь ", string.Format(new MonthFormatter(), "{0} {1} {2} {3}", 1, 5, 12, 13));
        }
    }
}
