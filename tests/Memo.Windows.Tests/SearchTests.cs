/*
 * Tests the search on the Windows ViewEvents page. The constructor stores three events and opens
 * the page, and the Search helper then picks a parameter in the combo box, types an optional query
 * and raises showSelectedBySearch. Results are read from the view model's "Events" entry, and the
 * noResultFound text block carries the messages for no match or no query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Memo.Data;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Memo.Tests
{
    public class SearchTests : WindowsTest
    {
        private ViewEvents page;

        public SearchTests()
        {
            WriteEvents(Event("a", "Team Meeting", "Office", "Weekly plan", "3,2,2027,10,0"),
                Event("b", "Dentist", "Clinic", "Check-up", "3,2,2027,15,30"),
                Event("c", "Party", "Home", "Bring the meeting notes", "4,1,2027,18,0"));
            page = Open<ViewEvents>();
        }

        private string[] Search(string parameter, string query = null)
        {
            var combo = Find<ComboBox>(page, "comboBoxParameter");
            // A null parameter, or one not in the list, matches no item, so the combo ends with no
            // selection.
            combo.SelectedItem = combo.Items.Cast<ComboBoxItem>().FirstOrDefault(i => (string)i.Content == parameter);
            if (query != null)
                Find<TextBox>(page, "searchRequestTextBox").Text = query;
            Raise(page, "showSelectedBySearch", null, new RoutedEventArgs());
            object found;
            // When the view model has no "Events" entry, the search is treated as having no
            // results.
            return page.DefaultViewModel.TryGetValue("Events", out found) ? ((IEnumerable<Event>)found).Select(e => e.UniqueId).ToArray() : new string[0];
        }

        private void PickStart(int month, int day, int hour, int minute)
        {
            Find<DatePicker>(page, "datePickerSearch").Date = new DateTimeOffset(2027, month, day, 0, 0, 0, TimeSpan.Zero);
            Find<TimePicker>(page, "timePickerSearch").Time = new TimeSpan(hour, minute, 0);
        }

        [Fact]
        public void NameDescriptionAndPlaceMatchAnyCaseOfAPartOfTheText()
        {
            // The spaces around " meeting " are ignored and the match ignores case, so "Team
            // Meeting" is found.
            Assert.Equal(new[] { "a" }, Search("Name", " meeting "));
            Assert.Equal(new[] { "c" }, Search("Description", "MEETING"));
            // "lin" is part of "Clinic", which shows that any part of the text matches.
            Assert.Equal(new[] { "b" }, Search("Place", "lin"));
        }

        [Fact]
        public void StartTimeMatchesTheDateOrTheDateAndTimeExactlyOrFromTheDateOn()
        {
            PickStart(3, 2, 15, 30);
            // With no radio button checked, results start at the picked date and time. Event a, at
            // 10:00 on the same day, falls before 15:30 and is left out.
            Assert.Equal(new[] { "b", "c" }, Search("Start time"));

            Find<RadioButton>(page, "rbExactly").IsChecked = true;
            // rbExactly compares the date alone, so both events on 2 March match whatever their
            // times.
            Assert.Equal(new[] { "a", "b" }, Search("Start time"));

            Find<RadioButton>(page, "rbDateTime").IsChecked = true;
            // rbDateTime needs the date and the time to match, so only b at 15:30 is found.
            Assert.Equal(new[] { "b" }, Search("Start time"));
        }

        [Fact]
        public void AnEmptyQueryAndNoMatchAreToldAndAResultOpensChangeEvent()
        {
            var message = Find<TextBlock>(page, "noResultFound");
            Assert.Empty(Search("Name", "opera"));
            Assert.Equal("No events found", message.Text);
            Assert.Equal(Visibility.Visible, message.Visibility);

            // "opera" stays in the query box, but with no parameter chosen the empty-query message
            // is shown instead.
            Assert.Empty(Search(null));
            Assert.Equal("Empty query - select what to search and add parameter", message.Text);

            Search("Name", "party");
            Event result = ((IEnumerable<Event>)page.DefaultViewModel["Events"]).Single();
            Raise(page, "ItemView_ItemClick", null, new ItemClickEventArgs { ClickedItem = result });
            Assert.Same(result, ((ChangeEvent)page.Frame.Content).DataContext);
        }
    }
}
