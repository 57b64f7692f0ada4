using System;


namespace Memo.Data
{
    /// <summary>
    /// Stored as JSON by GroupOfEvents; UniqueId is the only key used to replace or remove an
    /// entry.
    /// </summary>
    public class Event
    {
        public string UniqueId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTimeOffset? date { get; set; }
        /// <summary>
        /// Holds the hour and minute the event starts, as picked; the reminder comes
        /// timeBeforeShow minutes earlier.
        /// </summary>
        public TimeSpan? show_time { get; set; }
        /// <summary>
        /// DataContractJsonSerializer creates the event through this constructor when it reads
        /// the stored list.
        /// </summary>
        public Event()
        {
        }

        public Event(String uniqueId, string name, string Description, DateTimeOffset? date, TimeSpan? time)
        {
            this.UniqueId = uniqueId;
            this.Name = name;
            this.Description = Description;
            this.date = date;
            this.show_time = time;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
