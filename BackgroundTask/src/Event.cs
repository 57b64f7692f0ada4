using System.Collections.Generic;
using Windows.Data.Json;
using Windows.Storage;
using Windows.Storage.Streams;

namespace BackgroundTask
{
    /// <summary>
    /// Generic event data model.
    /// </summary>
    public sealed class Event
    {
        /// <summary>
        /// All values, including Start and End, are kept as given, with no parsing or checks.
        /// </summary>
        public Event(string uniqueId, string name, string place, string description, string start, string end, string image)
        {
            this.UniqueId = uniqueId;
            this.Name = name;
            this.Place = place;
            this.Description = description;
            this.Start = start;
            this.End = end;
            this.ImagePath = image;
        }

        public string UniqueId { get; set; }
        public string Name { get; set; }
        public string Place { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Stored as text, so ordering by Start compares characters rather than times.
        /// </summary>
        public string Start { get; set; }
        public string End { get; set; }
        public string ImagePath { get; set; }

        /// <summary>
        /// The same text as the app's own Event gives, for the reminder toast; Start must hold at
        /// least five comma-separated parts.
        /// </summary>
        public override string ToString()
        {
            var start = Start.Split(',');
            return string.Format("Event \"{0}\" start at: {1}/{2}/{3} {4}:{5} in place: {6}", Name, start[0], start[1], start[2], start[3], start[4], Place);
        }
    }

    /// <summary>
    /// Generic group data model.
    /// </summary>
    public sealed class GroupOfEvents
    {
        public GroupOfEvents()
        {
            // Starts with an empty list so events can be added without a null check.
            this.Events = new List<Event>();
        }

        public IList<Event> Events { get; set; }
    }
}
