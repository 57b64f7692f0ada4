/*
 * Launches the Windows app through Launch() and checks what MainPage shows at start. The events
 * are sorted by start time, from the shipped file or from local Events.json once one exists. The
 * clock text is filled, and a background task named EventChecker is registered.
 */
using System.Collections.Generic;
using System.Linq;
using Memo.Data;
using Windows.ApplicationModel.Background;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Memo.Tests
{
    public class StartTests : WindowsTest
    {
        [Fact]
        public void LaunchShowsTheShippedEventsSortedByStartRunsTheClockAndRegistersTheTask()
        {
            MainPage page = Launch();

            Assert.Contains("Navigated to Memo.MainPage", Output);
            Assert.Equal(new[] { "1,15,2027,9,30", "2,20,2027,18,0", "3,2,2027,10,0" },
                ((IEnumerable<Event>)page.DefaultViewModel["Events"]).Select(e => e.Start));
            Assert.NotEqual("", ((TextBlock)page.FindName("currentTime")).Text);
            var task = (BackgroundTaskRegistration)BackgroundTaskRegistration.AllTasks.Values.Single(t => t.Name == "EventChecker");
            Assert.Equal("BackgroundTask.EventChecker", task.TaskEntryPoint);
        }

        [Fact]
        public void LaunchShowsTheLocalEventsOnceTheyAreSaved()
        {
            // Sorting must compare dates, not text: as strings, "10,1,2027" would come before
            // "4,2,2027", yet a, b, c is expected.
            WriteEvents(Event("c", "C", "p", "d", "10,1,2027,8,0"), Event("b", "B", "p", "d", "5,2,2027,8,0"), Event("a", "A", "p", "d", "4,2,2027,8,0"));

            MainPage page = Launch();

            Assert.Equal(new[] { "a", "b", "c" }, ((IEnumerable<Event>)page.DefaultViewModel["Events"]).Select(e => e.UniqueId));
        }
    }
}
