using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Memo.Tests
{
    public class BackgroundTaskTests : AppTest
    {
        private static string Event(string id, DateTime start)
        {
            string time = start.Month + "," + start.Day + "," + start.Year + "," + start.Hour + "," + start.Minute;
            return "{\"UniqueId\":\"" + id + "\",\"Name\":\"" + id + "\",\"Place\":\"Hall\",\"Description\":\"d\",\"Start\":\"" + time + "\",\"End\":\"" + time + "\",\"ImagePath\":\"Assets/appbar.calendar.png\"}";
        }

        [Fact]
        public void EventCheckerToastsAndRemovesOnlyTheEventDueInFiveToTwentyMinutes()
        {
            DateTime due = DateTime.Now.AddMinutes(12);
            Directory.CreateDirectory(LocalState);
            File.WriteAllText(Path.Combine(LocalState, "Events.json"),
                "{\"Events\":[" + Event("due", due) + "," + Event("later", DateTime.Now.AddMinutes(45)) + "]}");

            Ui(() => new BackgroundTask.EventChecker().Run(new TaskInstance()));

            Assert.Contains("Toast: ", Output);
            Assert.Contains("Event \"due\" start at: " + due.Month + "/" + due.Day + "/" + due.Year + " " + due.Hour + ":" + due.Minute + " in place: Hall", Output);
            Assert.Contains("src=\"ms-appx:///Assets/appbar.calendar.png\"", Output);
            Assert.DoesNotContain("later", Output);
            using (JsonDocument stored = JsonDocument.Parse(File.ReadAllText(Path.Combine(LocalState, "Events.json"))))
                Assert.Equal(new[] { "later" }, stored.RootElement.GetProperty("Events").EnumerateArray().Select(e => e.GetProperty("UniqueId").GetString()));
        }
    }
}
