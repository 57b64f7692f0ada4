/*
 * Runs the Windows background EventChecker once over three stored events. It then checks the
 * captured Output and the rewritten events file: the events 8 and 12 minutes ahead must be toasted
 * and deleted, and the one 45 minutes ahead must be left untouched.
 */
using System;
using System.Linq;
using Xunit;

namespace Memo.Tests
{
    public class BackgroundTaskTests : WindowsTest
    {
        [Fact]
        public void EventCheckerToastsAndRemovesEveryEventDueInFiveToTwentyMinutes()
        {
            DateTime due = DateTime.Now.AddMinutes(8), alsoDue = DateTime.Now.AddMinutes(12);
            WriteEvents(Event("due", "due", "Hall", "d", Start(due)), Event("alsoDue", "alsoDue", "Hall", "d", Start(alsoDue)),
                Event("later", "later", "Hall", "d", Start(DateTime.Now.AddMinutes(45))));

            Ui(() => new BackgroundTask.EventChecker().Run(new TaskInstance()));

            Assert.Contains("Toast: ", Output);
            // The toast date has no zero padding, so the expected text is built from the raw
            // fields of due, for example 3/5/2027 9:7.
            Assert.Contains("Event \"due\" start at: " + due.Month + "/" + due.Day + "/" + due.Year + " " + due.Hour + ":" + due.Minute + " in place: Hall", Output);
            Assert.Contains("Event \"alsoDue\" start at: ", Output);
            Assert.Contains("src=\"ms-appx:///Assets/appbar.calendar.png\"", Output);
            Assert.DoesNotContain("later", Output);
            Assert.Equal(new[] { "later" }, Stored().Select(e => e["UniqueId"]));
        }
    }
}
