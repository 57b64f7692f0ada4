/*
 * Keeps a list of events in a JSON file in the app's local folder and raises a toast reminder when
 * an event's start value matches one of the given times. CheckEventDataAsync reads the file
 * through ReadFromJsonFileAsync. For each match it shows a toast with ShowToastNotification and
 * then calls RemoveSelectedEventAsync, which rereads the file, drops that id and rewrites it. The
 * readers expect a top-level "Events" array of objects with string fields. SaveDataToJsonFileAsync
 * and RemoveSelectedEventAsync write the file by serializing a GroupOfEvents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Windows.Data.Json;
using Windows.Data.Xml.Dom;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Notifications;
using Windows.UI.Popups;

namespace BackgroundTask
{
    /// <summary>
    /// The helpers share state only through the file name field and the file itself; nothing is
    /// cached between calls, so each read goes back to disk.
    /// </summary>
    static class ExtensionsTask
    {
        /// <summary>
        /// Every read resolves this name against ApplicationData.Current.LocalFolder, while
        /// SaveDataToJsonFileAsync writes it into whatever folder it is given, so readers see that
        /// write only when the folder passed is the local folder.
        /// </summary>
        public static string fileToSaveEvents = "Events.json";
        /// <summary>
        /// Probes by opening the file: success means it exists, and only FileNotFoundException is
        /// turned into false, so other failures such as denied access reach the caller.
        /// </summary>
        public static async Task<bool> CheckFileExistingByName(string fileName)
        {
            bool isExist;
            try
            {  
                StorageFolder localFolder = ApplicationData.Current.LocalFolder;
                StorageFile file = await localFolder.GetFileAsync(fileName);
                isExist = true;

            }
            catch (FileNotFoundException ex)
            {
                isExist = false;
            }

            return isExist;
        }


        public static int timeBeforeShow = 10;
        /// <summary>
        /// Appends the parsed events to the list passed in and returns that same list, so entries
        /// already in it are kept; when the file is absent the list comes back unchanged.
        /// </summary>
        public static async Task<List<Event>> ReadFromJsonFileAsync(List<Event> events)
        {
            StorageFolder localFolder = ApplicationData.Current.LocalFolder;
            if (await CheckFileExistingByName(fileToSaveEvents))
            { 

                StorageFile file = await localFolder.GetFileAsync(fileToSaveEvents);

                // Перебор json-файла для заполнения информации по событиям
                using (IRandomAccessStream inputStream = await file.OpenReadAsync())
                using (var dataReader = new DataReader(inputStream))
                {
                    // The whole file is read in one pass; the cast limits it to files under 4 GB.
                    // ReadString counts code units, and a UTF-8 code unit is a byte, so the byte
                    // count read is the length of the text, whatever characters it holds.
                    uint size = (uint)inputStream.Size;
                    await dataReader.LoadAsync(size);
                    string result = dataReader.ReadString(size);
                    var jsonObject = JsonObject.Parse(result);

                    // The root must be an object with an "Events" array; GetArray and GetObject
                    // throw if a value has another JSON type, so one malformed entry fails the
                    // whole read rather than being skipped.
                    foreach (var jsonValue in jsonObject["Events"].GetArray())
                    {
                        var jsonObj = jsonValue.GetObject();

                        // The seven fields are passed positionally, so their order here must match
                        // the Event constructor's parameters; GetString throws on a number or null
                        // value.
                        events.Add(new Event(jsonObj["UniqueId"].GetString(),
                                   jsonObj["Name"].GetString(),
                                   jsonObj["Place"].GetString(),
                                   jsonObj["Description"].GetString(),
                                   jsonObj["Start"].GetString(),
                                   jsonObj["End"].GetString(),
                                   jsonObj["ImagePath"].GetString()));
                    }
                }
            }
            return events;
        }


        /// <summary>
        /// Builds the toast from the system image-and-text template: the event's ToString fills the
        /// single text line and its ImagePath fills the image.
        /// </summary>
        static void ShowToastNotification(Event e)
        {
            XmlDocument toastXml = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastImageAndText01);

            //Задаем параметры заголовка
            XmlNodeList toastTextElements = toastXml.GetElementsByTagName("text");
            toastTextElements[0].AppendChild(toastXml.CreateTextNode(e.ToString()));

            XmlNodeList imageElements = toastXml.GetElementsByTagName("image");
            if (e.ImagePath.Contains("Assets")) {
                StringBuilder sb = new StringBuilder();
                sb.Append("ms-appx:///");
                sb.Append(e.ImagePath);
                ((XmlElement)imageElements[0]).SetAttribute("src", sb.ToString());
            }
            else
            {
                ((XmlElement)imageElements[0]).SetAttribute("src", e.ImagePath);
            }
            ((XmlElement)imageElements[0]).SetAttribute("alt", "red graphic");

            //Задаем время показа
            IXmlNode toastNode = toastXml.SelectSingleNode("/toast");
            ((XmlElement)toastNode).SetAttribute("duration", "long");

            //Задаем звук напоминания (звук для напоминания - не обязательный параметр)
            XmlElement audio = toastXml.CreateElement("audio");
            // The audio element is appended to the toast root next to the visual part and names a
            // system sound rather than a file.
            audio.SetAttribute("src", "ms-winsoundevent:Notification.IM");
            toastNode.AppendChild(audio);

            ToastNotification toast = new ToastNotification(toastXml);

            // A notifier is created for each toast and the toast is shown at once, not scheduled.
            ToastNotificationManager.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Replaces the whole file with the serialized groups, in the caller's folder rather than
        /// the local folder the readers always use.
        /// </summary>
        public static async Task SaveDataToJsonFileAsync(GroupOfEvents groups, StorageFolder localFolder)
        {
            //Форматируем JSON - работает при использовании  Newtonsoft.Json
            string events_json = await JsonConvert.SerializeObjectAsync(groups);

            //Сохраняем JSON в файл Events.json

            var writeFile = await localFolder.CreateFileAsync(fileToSaveEvents, CreationCollisionOption.ReplaceExisting);
            // StoreAsync must complete before the writer is disposed, or the buffered text never
            // reaches the file.
            using (var writeStream = await writeFile.OpenAsync(Windows.Storage.FileAccessMode.ReadWrite))
            using (var dataWriter = new DataWriter(writeStream))
            {
                dataWriter.WriteString(events_json);
                await dataWriter.StoreAsync();
            }


        }

        /// <summary>
        /// Rebuilds the file without the given id: every stored event whose UniqueId differs is
        /// kept, so all entries sharing that id go at once, and an unknown id rewrites the file
        /// with the same events.
        /// </summary>
        internal static async Task RemoveSelectedEventAsync(string eventToDeleteID)
        {
            GroupOfEvents groups = new GroupOfEvents();
            List<Event> events = new List<Event>();

            StorageFolder localFolder = ApplicationData.Current.LocalFolder;
           
            if (await CheckFileExistingByName(fileToSaveEvents))
            {
                StorageFile file = await localFolder.GetFileAsync(fileToSaveEvents);

                // Перебор json-файла для заполнения информации по событиям
                using (IRandomAccessStream inputStream = await file.OpenReadAsync())
                using (var dataReader = new DataReader(inputStream))
                {
                    uint size = (uint)inputStream.Size;
                    await dataReader.LoadAsync(size);
                    string result = dataReader.ReadString(size);
                    var jsonObject = JsonObject.Parse(result);
                    var jsonArray = jsonObject["Events"].GetArray();

                    foreach (var jsonValue in jsonArray)
                    {
                        var jsonObj = jsonValue.GetObject();
                        if (jsonObj["UniqueId"].GetString() != eventToDeleteID)
                        {
                            events.Add(new Event(jsonObj["UniqueId"].GetString(),
                                       jsonObj["Name"].GetString(),
                                       jsonObj["Place"].GetString(),
                                       jsonObj["Description"].GetString(),
                                       jsonObj["Start"].GetString(),
                                       jsonObj["End"].GetString(),
                                       jsonObj["ImagePath"].GetString()));
                        }

                    }
                }
            }
            else
            {
                    // Execution goes on after the dialog closes, so with no file the code below
                    // creates one holding an empty event list.
                    var messageDialog = new MessageDialog("Can't change sample data file - please add event first");
                    await messageDialog.ShowAsync();
            }
            groups.Events = events;
            //Форматируем JSON - работает при использовании  Newtonsoft.Json
            string events_json = await JsonConvert.SerializeObjectAsync(groups);

            //Сохраняем JSON в файл Events.json

            var writeFile = await localFolder.CreateFileAsync(fileToSaveEvents, CreationCollisionOption.ReplaceExisting);
            using (var writeStream = await writeFile.OpenAsync(FileAccessMode.ReadWrite))
            using (var dataWriter = new DataWriter(writeStream))
            {
                dataWriter.WriteString(events_json);
                await dataWriter.StoreAsync();
            }
        }

        /// <summary>
        /// Each string in timeToStartEvent is compared to the stored Start by exact string
        /// equality, with no date parsing, so a differently formatted time never matches.
        /// </summary>
        internal static async Task CheckEventDataAsync(List<string> timeToStartEvent)
        {
            List<Event> events = new List<Event>();
            events = await ReadFromJsonFileAsync(events);

            // ToList takes a copy to loop over, so events.Remove inside the loop does not change
            // the collection being enumerated.
            foreach (Event e in events.ToList())
            {
                foreach (string event_start in timeToStartEvent)
                {
                    // If the same value appears twice in timeToStartEvent, the event is matched,
                    // toasted and removed twice; the second removal leaves the file's events as
                    // they were.
                    if (e.Start == event_start)
                    {
                        ShowToastNotification(e);
                        // Awaited: each removal reads the file only after the previous one has
                        // rewritten it, so every event that is due at once is removed.
                        await RemoveSelectedEventAsync(e.UniqueId);
                        // This only drops the local copy, and the list is neither returned nor
                        // stored, so the file rewrite above is what makes the removal last.
                        events.Remove(e);
                    }
                }
            }
        }

    }
}
