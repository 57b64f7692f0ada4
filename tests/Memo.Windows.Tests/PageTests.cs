/*
 * Drives the Windows AddEvents, ChangeEvent and MainPage pages by setting their controls and
 * raising their handlers by name. Each test seeds Events.json under LocalState, acts on a page,
 * and then reads the file back through Stored() and the captured Output. Several tests delete the
 * file halfway through to show a second rule: without a local file, saving, changing or removing
 * starts from the shipped sample list of Dentist, Birthday party and Team meeting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Memo.Data;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Memo.Tests
{
    public class AddEventsTests : WindowsTest
    {
        /// <summary>
        /// Fills only the name, start and end. Place and description keep their placeholder text,
        /// which the save stores as is. The name box goes through GotFocus and LostFocus because
        /// GotFocus clears the placeholder before the typed name goes in.
        /// </summary>
        private static AddEvents FillForm(string name, DateTimeOffset date, TimeSpan start, TimeSpan end)
        {
            AddEvents page = Open<AddEvents>();
            var nameBox = Find<TextBox>(page, "textBoxEventName");
            Raise(page, "textBoxEventName_GotFocus", nameBox, new RoutedEventArgs());
            nameBox.Text = name;
            Raise(page, "textBoxEventName_LostFocus", nameBox, new RoutedEventArgs());
            Find<DatePicker>(page, "datePickerStart").Date = date;
            Find<TimePicker>(page, "timePickerStartTime").Time = start;
            Find<DatePicker>(page, "datePickerEnd").Date = date;
            Find<TimePicker>(page, "timePickerEndTime").Time = end;
            return page;
        }

        [Fact]
        public void SaveAddsTheEventBesideTheSavedOnesAndOffersAnotherOrHome()
        {
            // One saved event already exists, so the save must append beside it rather than
            // replace the list.
            WriteEvents(Event("old", "Old", "p", "d", "1,1,2027,8,0"));
            // Shows that minutes are stored without padding: 9:07 on 5 March 2027 becomes
            // "3,5,2027,9,7".
            AddEvents page = FillForm("Concert", new DateTimeOffset(2027, 3, 5, 0, 0, 0, TimeSpan.Zero), new TimeSpan(9, 7, 0), new TimeSpan(11, 30, 0));

            Raise(page, "saveBtn_Click", null, new RoutedEventArgs());

            Dictionary<string, string> added = Stored().Single(e => e["UniqueId"] != "old");
            // The new event's id is a freshly made Guid. Only its format is checked, because the
            // value differs on every run.
            Assert.True(Guid.TryParse(added["UniqueId"], out _));
            Assert.Equal(new[] { "Concert", "No Place", "No Description", "3,5,2027,9,7", "3,5,2027,11,30", "Assets/appbar.calendar.png" },
                new[] { added["Name"], added["Place"], added["Description"], added["Start"], added["End"], added["ImagePath"] });
            Assert.Equal(2, Stored().Count);
            Assert.Contains("Event succesfully saved. Do you want to add additional event to Reminder? [Add new Event] [Return to Home Page]", Output);

            // With no local file, the next save writes the three shipped events followed by the
            // new one.
            File.Delete(Path.Combine(LocalState, "Events.json"));
            Raise(FillForm("First", DateTimeOffset.Now, TimeSpan.Zero, TimeSpan.Zero), "saveBtn_Click", null, new RoutedEventArgs());
            Assert.Equal(new[] { "Dentist", "Birthday party", "Team meeting", "First" }, Stored().Select(e => e["Name"]));
        }

        [Fact]
        public void FocusClearsABoxAndLeavingItEmptyPutsThePlaceholderBack()
        {
            AddEvents page = Open<AddEvents>();
            // Each pair is a box name and the placeholder it shows while empty.
            foreach (var box in new[] { Tuple.Create("textBoxEventName", "No Name"), Tuple.Create("textBoxEventPlace", "No Place"), Tuple.Create("textBoxEventDescription", "No Description") })
            {
                var textBox = Find<TextBox>(page, box.Item1);
                Assert.Equal(box.Item2, textBox.Text);
                Raise(page, box.Item1 + "_GotFocus", textBox, new RoutedEventArgs());
                Assert.Equal("", textBox.Text);
                Raise(page, box.Item1 + "_LostFocus", textBox, new RoutedEventArgs());
                Assert.Equal(box.Item2, textBox.Text);
                // Text other than the placeholder must survive GotFocus; only the placeholder is
                // cleared.
                textBox.Text = "Typed";
                Raise(page, box.Item1 + "_GotFocus", textBox, new RoutedEventArgs());
                Assert.Equal("Typed", textBox.Text);
            }
        }

        [Fact]
        public void APickedPictureIsSavedByItsNameAndNoneKeepsTheDefault()
        {
            // XDG_PICTURES_DIR points the picture picker at an empty folder under LocalState, so
            // the first pick finds nothing and the default image stays.
            string pictures = Path.Combine(LocalState, "Pictures");
            Environment.SetEnvironmentVariable("XDG_PICTURES_DIR", pictures);
            Directory.CreateDirectory(pictures);
            AddEvents page = FillForm("Empty", DateTimeOffset.Now, TimeSpan.Zero, TimeSpan.Zero);
            Raise(page, "ImageClick", null, new RoutedEventArgs());
            Raise(page, "saveBtn_Click", null, new RoutedEventArgs());
            Assert.Equal("Assets/appbar.calendar.png", Stored().Single(e => e["Name"] == "Empty")["ImagePath"]);

            // Of the two files, only the .jpg is taken. The event then stores the file name alone,
            // not its full path.
            File.WriteAllText(Path.Combine(pictures, "notes.txt"), "");
            File.WriteAllBytes(Path.Combine(pictures, "sunset.jpg"), new byte[] { 1 });
            page = FillForm("Picked", DateTimeOffset.Now, TimeSpan.Zero, TimeSpan.Zero);
            Raise(page, "ImageClick", null, new RoutedEventArgs());
            Raise(page, "saveBtn_Click", null, new RoutedEventArgs());
            Assert.Equal("sunset.jpg", Stored().Single(e => e["Name"] == "Picked")["ImagePath"]);

            // ChangeEvent's pick goes through the same picker and overwrites the event's old.png
            // with the picked file.
            WriteEvents(Event("c", "Changed", "p", "d", "1,1,2027,8,0", "old.png"));
            // The Event constructor takes id, name, place, description, start, end and image. Here
            // end is given the same value as start.
            ChangeEvent change = Open<ChangeEvent>(new Event("c", "Changed", "p", "d", "1,1,2027,8,0", "1,1,2027,8,0", "old.png"));
            Raise(change, "ImageClick", null, new RoutedEventArgs());
            Raise(change, "saveBtnClick", null, new RoutedEventArgs());
            Assert.Equal("sunset.jpg", Stored().Single()["ImagePath"]);
        }
    }

    public class MainPageTests : WindowsTest
    {
        [Fact]
        public void AClickedEventIsChangedAndTheDialogLeadsHome()
        {
            WriteEvents(Event("a", "A", "p", "d", "1,1,2027,8,0"), Event("b", "B", "p", "d", "2,1,2027,8,0", "b.png"));
            MainPage main = Open<MainPage>();
            // The clicked item is taken from the page's own view model, so the handler receives
            // the same instance that the list shows.
            Event clicked = ((IEnumerable<Event>)main.DefaultViewModel["Events"]).Single(e => e.UniqueId == "b");

            Raise(main, "ItemView_ItemClick", null, new ItemClickEventArgs { ClickedItem = clicked });
            var page = (ChangeEvent)main.Frame.Content;
            // GetDateFromUI joins a date picker and a time picker into the stored format. The
            // event clicked, b, reads back as "2,1,2027,8,0".
            Assert.Equal("2,1,2027,8,0", Find<DatePicker>(page, "datePickerStart").GetDateFromUI(Find<TimePicker>(page, "timePickerStartTime")));
            Find<TextBox>(page, "textBoxEventName").Text = "Renamed";
            Find<TextBox>(page, "textBoxEventPlace").Text = "Park";
            Find<TextBox>(page, "textBoxEventDescription").Text = "Picnic";
            Find<DatePicker>(page, "datePickerStart").Date = new DateTimeOffset(2027, 6, 2, 0, 0, 0, TimeSpan.Zero);
            Find<TimePicker>(page, "timePickerStartTime").Time = new TimeSpan(12, 5, 0);
            Find<DatePicker>(page, "datePickerEnd").Date = new DateTimeOffset(2027, 6, 3, 0, 0, 0, TimeSpan.Zero);
            Find<TimePicker>(page, "timePickerEndTime").Time = new TimeSpan(13, 0, 0);
            Raise(page, "saveBtnClick", null, new RoutedEventArgs());

            Dictionary<string, string> changed = Stored().Single(e => e["UniqueId"] == "b");
            // The image is not touched by the edit, so b.png must be carried over unchanged.
            Assert.Equal(new[] { "Renamed", "Park", "Picnic", "6,2,2027,12,5", "6,3,2027,13,0", "b.png" },
                new[] { changed["Name"], changed["Place"], changed["Description"], changed["Start"], changed["End"], changed["ImagePath"] });
            // The other event keeps its name, which shows that only the matching UniqueId is
            // rewritten.
            Assert.Equal("A", Stored().Single(e => e["UniqueId"] == "a")["Name"]);
            Assert.Contains("Event succesfully modified... [Return to Home Page]", Output);
            Assert.IsType<MainPage>(main.Frame.Content);

            // Without a local file, editing the first shipped event writes the whole sample list,
            // with only that event renamed.
            File.Delete(Path.Combine(LocalState, "Events.json"));
            main = Open<MainPage>();
            Raise(main, "ItemView_ItemClick", null, new ItemClickEventArgs { ClickedItem = ((IEnumerable<Event>)main.DefaultViewModel["Events"]).First() });
            Find<TextBox>((ChangeEvent)main.Frame.Content, "textBoxEventName").Text = "Dentist again";
            Raise(main.Frame.Content, "saveBtnClick", null, new RoutedEventArgs());
            Assert.Equal(new[] { "Dentist again", "Birthday party", "Team meeting" }, Stored().Select(e => e["Name"]));
        }

        [Fact]
        public void TheSelectedEventIsRemovedAndTheAppBarFollowsTheSelection()
        {
            // The braces in "A {1}" must reach the removal dialog literally, as the expected text
            // checks.
            WriteEvents(Event("a", "A {1}", "p", "d", "1,1,2027,8,0"), Event("b", "B", "p", "d", "2,1,2027,8,0"));
            MainPage main = Open<MainPage>();
            var events = ((IEnumerable<Event>)main.DefaultViewModel["Events"]).ToList();
            var grid = Find<GridView>(main, "eventGridView");
            var remove = Find<AppBarButton>(main, "removeAppBarButton");
            var change = Find<AppBarButton>(main, "changeAppBarButton");
            Assert.False(remove.IsEnabled);

            // Two items are selected and then a selection change is raised with one addition. The
            // handler must clear the grid selection, so only single selections survive.
            grid.SelectedItems.Add(events[0]);
            grid.SelectedItems.Add(events[1]);
            Raise(main, "ItemSelection", grid, new SelectionChangedEventArgs(new List<object>(), new List<object> { events[1] }));
            Assert.Empty(grid.SelectedItems);
            // Removing both items leaves nothing selected, so both app bar buttons must be off.
            Raise(main, "ItemSelection", grid, new SelectionChangedEventArgs(new List<object> { events[0], events[1] }, new List<object>()));
            Assert.False(remove.IsEnabled || change.IsEnabled);

            // With exactly one item selected, both Remove and Change turn on.
            grid.SelectedItems.Add(events[0]);
            Raise(main, "ItemSelection", grid, new SelectionChangedEventArgs(new List<object>(), new List<object> { events[0] }));
            Assert.True(remove.IsEnabled && change.IsEnabled);
            Raise(main, "removeSelectedEvent", remove, new RoutedEventArgs());

            Assert.Equal(new[] { "b" }, Stored().Select(e => e["UniqueId"]));
            Assert.Equal(new[] { "b" }, ((IEnumerable<Event>)main.DefaultViewModel["Events"]).Select(e => e.UniqueId));
            Assert.Contains("Dialog: Event Event \"A {1}\" start at: 1/1/2027 8:0 in place: p was removed", Output);

            // After the file is deleted, removing a shipped event is refused with a dialog, and
            // the list keeps its three items.
            File.Delete(Path.Combine(LocalState, "Events.json"));
            main = Open<MainPage>();
            var shipped = ((IEnumerable<Event>)main.DefaultViewModel["Events"]).First();
            Raise(main, "ItemSelection", grid, new SelectionChangedEventArgs(new List<object>(), new List<object> { shipped }));
            Raise(main, "removeSelectedEvent", remove, new RoutedEventArgs());
            Assert.Contains("Dialog: Can't change sample data file - please add event first", Output);
            Assert.Equal(3, ((IEnumerable<Event>)main.DefaultViewModel["Events"]).Count());
        }

        [Fact]
        public void TheMinuteCheckToastsTheEventThatStartsAtTheCheckedTimeAndRemovesIt()
        {
            // Waits out the last seconds of a minute so the time computed here and the time
            // checked by timer_Tick fall in the same minute.
            if (DateTime.Now.Second > 57)
                System.Threading.Thread.Sleep(3000);
            // The tick looks for events starting timeBeforeShow minutes from now, compared to the
            // minute in the stored "M,D,YYYY,H,M" text.
            DateTime now = DateTime.Now.AddMinutes(Extensions.timeBeforeShow);
            string checkedTime = now.Month + "," + now.Day + "," + now.Year + "," + now.Hour + "," + now.Minute;
            WriteEvents(Event("due", "Due", "Lab", "d", checkedTime, "cake.png"), Event("other", "Other", "Lab", "d", "1,1,2027,8,0"));
            MainPage main = Open<MainPage>();

            Raise(main, "timer_Tick", null, null);

            Assert.Contains("<image id=\"1\" src=\"cake.png\" alt=\"red graphic\" /><text id=\"1\">Event \"Due\" start at: " +
                now.Month + "/" + now.Day + "/" + now.Year + " " + now.Hour + ":" + now.Minute + " in place: Lab</text>", Output);
            // Besides the text, the toast carries the event's own image (cake.png) and a
            // notification sound.
            Assert.Contains("<audio src=\"ms-winsoundevent:Notification.IM\" />", Output);
            Assert.DoesNotContain("Other", Output);
            // The toasted event is deleted from the file, and the event that is not due stays.
            Assert.Equal(new[] { "other" }, Stored().Select(e => e["UniqueId"]));
        }
    }
}
