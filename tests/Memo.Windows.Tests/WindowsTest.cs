/*
 * Builds the Windows events file for tests: Event() writes one event as JSON strings,
 * WriteEvents() wraps them under an "Events" array in Events.json, and Stored() reads that file
 * back as one field dictionary per event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Memo.Tests
{
    /// <summary>The Windows head's events file.</summary>
    public abstract class WindowsTest : AppTest
    {
        protected static string Start(DateTime time)
        {
            // No field is padded, so 9:07 on 5 March 2027 gives "3,5,2027,9,7".
            return time.Month + "," + time.Day + "," + time.Year + "," + time.Hour + "," + time.Minute;
        }

        protected static string Event(string id, string name, string place, string description, string start, string image = "Assets/appbar.calendar.png")
        {
            // End is always written equal to Start, and every value is a string.
            return JsonSerializer.Serialize(new Dictionary<string, string> { { "UniqueId", id }, { "Name", name }, { "Place", place },
                { "Description", description }, { "Start", start }, { "End", start }, { "ImagePath", image } });
        }

        protected void WriteEvents(params string[] events)
        {
            Directory.CreateDirectory(LocalState);
            // Overwrites any earlier file and creates LocalState first, so it can be called again
            // partway through a test.
            File.WriteAllText(Path.Combine(LocalState, "Events.json"), "{\"Events\":[" + string.Join(",", events) + "]}");
        }

        /// <summary>The stored events, each as its fields.</summary>
        protected List<Dictionary<string, string>> Stored()
        {
            // GetString needs every field to be a JSON string or null, and each call reads the
            // file afresh.
            using (JsonDocument stored = JsonDocument.Parse(File.ReadAllText(Path.Combine(LocalState, "Events.json"))))
                return stored.RootElement.GetProperty("Events").EnumerateArray()
                    .Select(e => e.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetString())).ToList();
        }
    }
}
