using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Storage;


namespace Memo.Data
{
    /// <summary>
    /// Workflow for CRUD Operations
    /// 
    /// 1. The file is loaded from the Local Folder if it exists
    /// and parsed into the data source,
    /// otherwise it is read from the installation location.
    ///
    /// 2. Each save session is directly saved in Json file.
    /// </summary>
    public class DataSourceForEvents
    {
        private ObservableCollection<GroupOfEvents> _groupOfEvents = new ObservableCollection<GroupOfEvents>();
        public ObservableCollection<GroupOfEvents> GroupOfEvents
        {
            get { return this._groupOfEvents; }
        }

        public async static Task<GroupOfEvents> GetAllEventsAsGroupAsync()
        {
            await _dataSourceEvents.GetAllEventsAsyncFromJsonArray();
            // First() throws on an empty collection, but the load above always adds exactly one
            // group, so there is always one to return.
            return _dataSourceEvents._groupOfEvents.First();
        }
        private async Task GetAllEventsAsyncFromJsonArray()
        {
            var group = new GroupOfEvents();
            // Clearing first keeps the freshly loaded group as the only entry, so First() never
            // returns a group from an earlier load.
            this.GroupOfEvents.Clear();
            var fileExist = await Extensions.CheckFileExistingByName(Extensions.fileToSaveEvents);

            ///If file is not on storage, 
            if (!fileExist)
            {
                // The shipped list is read here until the first save copies it, with the new
                // event, to the local folder.
                var uri = new Uri("ms-appx:///DataModel/EventsData.json");
                var file = await StorageFile.GetFileFromApplicationUriAsync(uri);

                var jsonInString = await FileIO.ReadTextAsync(file);
                var jsonObject = JsonObject.Parse(jsonInString);
                var jsonArray = jsonObject["Events"].GetArray();

                /// Deserializing the whole array from the installation location.
                ReadJsonArray(group, jsonArray);
                this.GroupOfEvents.Add(group);
                
            }
            else
            {
                //
                //  Here when App is remounted and the file is from  local storage read directly
                //  in the memory, no need to push it again to the storage.
                //
                var itemsFolder = ApplicationData.Current.LocalFolder;
               
                var file = await itemsFolder.GetFileAsync(Extensions.fileToSaveEvents);

                using (var inStream = await file.OpenReadAsync())
                using (var dataReader = new Windows.Storage.Streams.DataReader(inStream))
                {
                    // The whole file is pulled into the buffer in one call. The stream size is
                    // cast to uint, which limits a file to 4 GB.
                    uint numBytesLoaded = await dataReader.LoadAsync((uint)inStream.Size);
                    string jsonInString = dataReader.ReadString(numBytesLoaded);

                    var jsonObject = JsonObject.Parse(jsonInString);
                    var jsonArray = jsonObject["Events"].GetArray();

                    ReadJsonArray(group, jsonArray);
                    this.GroupOfEvents.Add(group);
                }
                
            }
           
        }

        // Once we saved the event to the local folder, we need still to push it
        // one more time as a whole json array.
        //
        // Why? We cannot let only one entity or more locally in the Json array
        // because The previous read opperation contains also an array, so that the
        // plain Json by sequence cannot be recognized as an array but as parted in
        // everty entity.
        //
        private async Task SaveNewEventInLocalFolder(Event e)
        {

            // Now we start with the data source.
            var group = new GroupOfEvents();
            
            // this it the local space to save the daa source.
            var itemsFolder = ApplicationData.Current.LocalFolder;
            // The save checks the same file name the loader reads, so both agree on whether saved
            // data exists.
            var fileExist = await Extensions.CheckFileExistingByName(Extensions.fileToSaveEvents);

            // If the file ws existing already, we get it and sneap it from the
            // local folder to work on it
            if (fileExist)
            {
                var file = await itemsFolder.GetFileAsync(Extensions.fileToSaveEvents);

                using (var inStream = await file.OpenReadAsync())
                using (var dataReader = new Windows.Storage.Streams.DataReader(inStream))
                {
                    uint numBytesLoaded = await dataReader.LoadAsync((uint)inStream.Size);
                    string jsonInString = dataReader.ReadString(numBytesLoaded);

                    var jsonObject = JsonObject.Parse(jsonInString);
                    var jsonArray = jsonObject["Events"].GetArray();

                    ReadJsonArray(group, jsonArray);
                }
                // The new event goes onto the list just re-read from disk, so the rewrite below
                // keeps every earlier saved event.
                group.Events.Add(e); 
            }
            // In Case there is no file yet in the local folder, the new event
            // is saved beside the shipped events that are shown.
            else
            {
                group = await GetAllEventsAsGroupAsync();
                group.Events.Add(e);                
            }

            // The whole array is written back in one piece, so the file stays a single {"Events":
            // [...]} object that the loader can parse.
            await Extensions.SaveDataToJsonFileAsync(group, itemsFolder);
            
        }

        public static async Task SaveEventToFile(Event e)
        {
            await _dataSourceEvents.SaveNewEventInLocalFolder(e);
        }

        /// <summary>
        /// Every array element must be an object with all seven keys as JSON strings. A missing key
        /// or a non-string value throws, and the whole load fails.
        /// </summary>
        private static void ReadJsonArray(GroupOfEvents groups, JsonArray jsonArray)
        {
            ObservableCollection<Event> events = new ObservableCollection<Event>();

            foreach (JsonValue eventValue in jsonArray)
            {
                JsonObject eventObject = eventValue.GetObject();
                events.Add(new Event(
                    eventObject["UniqueId"].GetString(),
                    eventObject["Name"].GetString(),
                    eventObject["Place"].GetString(),
                    eventObject["Description"].GetString(),
                    eventObject["Start"].GetString(),
                    eventObject["End"].GetString(),
                    eventObject["ImagePath"].GetString()
                    ));
            }
            // Sort the events when read.
            // This replaces the group's collection instead of filling the old one.
            groups.Events = new ObservableCollection<Event>(events.OrderBy(ev => ev));
        }       
        /// <summary>
        /// This single shared instance backs every static entry point, so loads and saves all work
        /// on the same GroupOfEvents collection.
        /// </summary>
        private static DataSourceForEvents _dataSourceEvents = new DataSourceForEvents();
    }
}
