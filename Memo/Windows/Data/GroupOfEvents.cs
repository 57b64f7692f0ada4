using System.Collections.ObjectModel;

namespace Memo.Data
{
    /// <summary>
    /// Class Group of events
    /// </summary>
    public class GroupOfEvents
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GroupOfEvents()
        {
            // Starts with an empty collection so Events is never null unless the setter assigns
            // null.
            Events = new ObservableCollection<Event>();
        }

        /// <summary>
        /// Collection with events
        /// </summary>
        private ObservableCollection<Event> events;
        /// <summary>
        /// Replacing the collection raises no notification, so bound views keep the old instance.
        /// </summary>
        public ObservableCollection<Event> Events { get => events; set => events = value; }
    }
}
