/*
 * Loads the stored events by delegating to GroupOfEvents.ReadAsync. The result is null when the
 * file is missing or unreadable.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage;

namespace Memo.Data
{
    public class DataSourceForEvents
    {
        public static async Task<GroupOfEvents> GetAllEventsAsGroupAsync()
        {
            GroupOfEvents groupOfEvents = await GroupOfEvents.ReadAsync();
            return groupOfEvents;
        }
    }
}
