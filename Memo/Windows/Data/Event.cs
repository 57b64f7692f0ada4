using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace Memo.Data
{
    /// <summary>
    /// Class Event
    /// </summary>
    public class Event : IComparable
    {
        /// <summary>
        /// Holds the last event passed to CompareTo, so one instance used by sorts on several
        /// threads at once shares this field.
        /// </summary>
        Event comparedEvent;

        /// <summary>
        /// Constructor of class Event
        /// </summary>
        /// <param name="uniqueId"></param>
        /// <param name="name"></param>
        /// <param name="place"></param>
        /// <param name="description"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="image"></param>
        public Event(String uniqueId, String name, String place, String description, String start, String end, String image)
        {
            this.UniqueId = uniqueId;
            this.Name = name;
            this.Place = place;
            this.Description = description;
            this.Start = start;
            this.End = end;
            this.ImagePath = image;
        }

        /// <summary>
        /// Properties of event
        /// </summary>
        private string uniqueId;
        public string UniqueId { get => uniqueId; set => uniqueId = value; }
        private string name;
        public string Name { get => name; set => name = value; }
        private string place;
        public string Place { get => place; set => place = value; }
        private string description;
        public string Description { get => description; set => description = value; }
        private string start;
        public string Start { get => start; set => start = value; }
        private string end;
        public string End { get => end; set => end = value; }
        private string imagePath;
        public string ImagePath { get => imagePath; set => imagePath = value; }

        /// <summary>
        /// Override ToString() method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Start must hold at least five comma-separated parts, or indexing below throws;
            // "2014,5,3,9,30" prints as "2014/5/3 9:30". A null Start throws before any parsing.
            var start = Start.Split(new char[] { ',' }).ToList();
            StringBuilder builder = new StringBuilder();

            // Parts are copied as written, so "9,5" gives "9:5" with no zero padding.
            builder.Append(start[0]);
            builder.Append("/");
            builder.Append(start[1]);
            builder.Append("/");
            builder.Append(start[2]);
            builder.Append(" ");
            builder.Append(start[3]);
            builder.Append(":");
            builder.Append(start[4]);
            return string.Format("Event \"{0}\" start at: {1} in place: {2}", Name, builder.ToString(), Place);
        }

        /// <summary>
        /// Compare two events
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Clearing first means a failed cast below leaves the field null rather than holding
            // the previous event.
            if (comparedEvent != null)
            {
                comparedEvent = null;
            }

            // Check whether the compared object is an event. 
            comparedEvent = obj as Event;

            // Any non-Event argument, including null, throws instead of ordering, as IComparable
            // allows.
            if (comparedEvent == null)
            {
                throw new ArgumentException("Object is not Event");
            }

            // Calculate the return value from the dates that the Start texts hold, so month 9
            // comes before month 10.
            return DateTime.ParseExact(this.Start, "M,d,yyyy,H,m", CultureInfo.InvariantCulture)
                .CompareTo(DateTime.ParseExact(comparedEvent.Start, "M,d,yyyy,H,m", CultureInfo.InvariantCulture));

        }
    }
}
