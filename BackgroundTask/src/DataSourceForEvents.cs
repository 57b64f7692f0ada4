/*
 * Adds one event to the events JSON file in the app's local folder. If the file exists, its
 * "Events" array is read into a group and sorted by Start, and the new event is added last;
 * otherwise the group holds only the new event. Either way, the group is then written back through
 * ExtensionsTask.SaveDataToJsonFileAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Data.Json;

namespace BackgroundTask
{
    sealed public class DataSourceForEvents
    {
        private static DataSourceForEvents _dataSourceEvents = new DataSourceForEvents();
        public DataSourceForEvents()
        {
        }

        private List<GroupOfEvents> _groupOfEvents = new List<GroupOfEvents>();

        /// <summary>
        /// The new event is added after the events already read and sorted, so it can sit out of
        /// order in the saved file until the file is read and sorted again.
        /// </summary>
        private async Task SaveNewEventInLocalFolder(Event e)
        {
            var group = new GroupOfEvents();
            StorageFolder localFolder = ApplicationData.Current.LocalFolder;
            if (await ExtensionsTask.CheckFileExistingByName(ExtensionsTask.fileToSaveEvents))
            {
                StorageFile file = await localFolder.GetFileAsync(ExtensionsTask.fileToSaveEvents);
                using (var inputStream = await file.OpenReadAsync())
                {
                    using (DataReader dataReader = new DataReader(inputStream))
                    {
                        // The whole file is loaded in one LoadAsync call, with its size narrowed
                        // to uint.
                        uint numBytesToRead = (uint)inputStream.Size;
                        await dataReader.LoadAsync(numBytesToRead);
                        var jsonString = dataReader.ReadString(numBytesToRead);
                        // The file must hold a top-level JSON object with an "Events" array.
                        JsonObject jsonObject = JsonObject.Parse(jsonString);

                        JsonArray jsonArrayEvent = jsonObject["Events"].GetArray();
                        ReadJsonArray(group, jsonArrayEvent);
                    }
                }
                group.Events.Add(e);
            }
            else
            {
                group.Events.Add(e);
            }
            await ExtensionsTask.SaveDataToJsonFileAsync(group,localFolder);
        }

        /// <summary>
        /// Each array item must be an object whose seven listed keys hold strings; GetString throws
        /// on any other value type.
        /// </summary>
        private static void ReadJsonArray(GroupOfEvents groups, JsonArray jsonArray)
        {
            List<Event> events = new List<Event>();
            foreach (var item in jsonArray)
            {
                JsonObject jsonObjectEvent = item.GetObject();
                events.Add(new Event(jsonObjectEvent["UniqueId"].GetString(),
                                                                                                        jsonObjectEvent["Name"].GetString(),
                                                                                                        jsonObjectEvent["Place"].GetString(),
                                                                                                        jsonObjectEvent["Description"].GetString(),
                                                                                                        jsonObjectEvent["Start"].GetString(),
                                                                                                        jsonObjectEvent["End"].GetString(),
                                                                                                        jsonObjectEvent["ImagePath"].GetString()));
            }
            // Start is compared as text, not as numbers, so a Start beginning "9," sorts after one
            // beginning "10,".
            groups.Events = new List<Event>(events.OrderBy(ev => ev.Start));
        }
    }
}
