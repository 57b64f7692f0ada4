using System;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.Storage;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using Windows.UI.Notifications;
using Windows.UI.Popups;
using Windows.Data.Xml.Dom;
using Windows.Storage.Streams;
using System.IO;
using Windows.Data.Json;
using Memo.Data;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using Windows.UI.Xaml.Media.Imaging;
using System.Text;
using System.Globalization;

namespace Memo
{
    // Used to hold common mehods that are used in my TimeLine project
    public static class Extensions
    {
        public static string fileToSaveEvents = "Events.json"; // used to save\read event data in json format
        /// <summary>
        /// The unit of this value is not shown here; it depends on the code that reads it.
        /// </summary>
        public static int timeBeforeShow = 10; // used to notify about events that are going to be in timeBeforeShow amount of time

        /// <summary>
        /// Used to notify user using using UI element - no catch - so processing UI exceptrions should be handled
        /// </summary>
        /// <param name="strMessage">Message that is shown</param>
        /// <param name="textBlock">UI element</param>
        public static void NotifyUser(string strMessage, TextBlock textBlock)
        {
            textBlock.Text = strMessage;

            // The check is made after the assignment, so it tests the value the TextBlock holds.
            // An empty message hides the block instead of leaving an empty visible line.
            if (textBlock.Text != string.Empty)
            {
                textBlock.Visibility = Visibility.Visible; // if it is not empty - we want to show it
            }
            else
            {
                textBlock.Visibility = Visibility.Collapsed; // otherwise - collapsed
            }
        }

        /// <summary>
        /// Gets the date from UIElement - to create Start or End for the event instance
        /// </summary>
        /// <param name="datePicker">UIElement DatePicker</param>
        /// <param name="timePicker">UIElement Time Picker</param>
        /// <returns></returns>
        public static string GetDateFromUI(this DatePicker datePicker, TimePicker timePicker)
        {
            // The parts are not zero-padded. Month 3, day 5, hours 9 and minutes 7 with year Y
            // give "3,5,Y,9,7". The seconds from the TimePicker are dropped.
            StringBuilder date = new StringBuilder(); // comma separated list of month,day,year,hours,minutes
            date.Append(datePicker.Date.Month);
            date.Append(",");
            date.Append(datePicker.Date.Day);
            date.Append(",");
            date.Append(datePicker.Date.Year);
            date.Append(",");
            date.Append(timePicker.Time.Hours);
            date.Append(",");
            date.Append(timePicker.Time.Minutes);
            return date.ToString();
        }

        /// <summary>
        /// Sets the UIElements to a Start or End of the event, as GetDateFromUI writes it
        /// </summary>
        /// <param name="date">comma separated list of month,day,year,hours,minutes</param>
        public static void SetDateToUI(this DatePicker datePicker, TimePicker timePicker, string date)
        {
            DateTime dateTime = DateTime.ParseExact(date, "M,d,yyyy,H,m", CultureInfo.InvariantCulture);
            datePicker.Date = dateTime.Date;
            timePicker.Time = dateTime.TimeOfDay;
        }

        /// <summary>
        /// Checks if this file exists in Local Folder
        /// </summary>
        /// <param name="fileName">File Name</param>
        /// <returns>Exists or not flag</returns>
        public static async Task<bool> CheckFileExistingByName(String fileName)
        {
            try
            {
                StorageFolder storageFolder = ApplicationData.Current.LocalFolder;
                // Only FileNotFoundException means "absent"; any other error from GetFileAsync
                // propagates to the caller.
                await storageFolder.GetFileAsync(fileName);

                return true; // if there was no exception - file exists
            }
            catch (FileNotFoundException)
            {
                return false; // trying to get file - with exception - if not exists
            }
        }

        /// <summary>
        /// Checks if file exists by Uri (same as above)
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static async Task<bool> CheckFileExistingByUri(Uri uri)
        {
            try
            {
                await StorageFile.GetFileFromApplicationUriAsync(uri);
                return true;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }


        /// <summary>
        /// Reads events from Json File
        /// </summary>
        /// <param name="events">Events list to save read events</param>
        /// <returns></returns>
        public static async Task<ObservableCollection<Event>> ReadFromJsonFileAsync(this ObservableCollection<Event> events)
        {
            StorageFolder localFolder = ApplicationData.Current.LocalFolder;
            // The file only exists after the first save, so a missing file is treated as no events
            // rather than as an error.
            if (await CheckFileExistingByName(fileToSaveEvents))
            {
                var savedEventsJson = await localFolder.GetFileAsync(fileToSaveEvents); // load file if exists
                using (IRandomAccessStream readStream = await savedEventsJson.OpenReadAsync())
                {
                    using (var reader = new DataReader(readStream))
                    {
                        // The whole file is read in one pass. The size is cast to uint, so this
                        // relies on the file being under 4 GB.
                        var loadedSize = (uint)readStream.Size;
                        await reader.LoadAsync(loadedSize);

                        string jsonString = reader.ReadString(loadedSize);
                        JsonObject jsonObject = JsonObject.Parse(jsonString);
                        // A missing "Events" key, or any event key that is missing or not a
                        // string, throws, so the whole read fails.
                        JsonArray jsonArray = jsonObject["Events"].GetArray();
                        foreach (var jsonValue in jsonArray)
                        {
                            JsonObject jsonEventObject = jsonValue.GetObject();
                            events.Add(new Event(
                                jsonEventObject["UniqueId"].GetString(),
                                jsonEventObject["Name"].GetString(),
                                jsonEventObject["Place"].GetString(),
                                jsonEventObject["Description"].GetString(),
                                jsonEventObject["Start"].GetString(),
                                jsonEventObject["End"].GetString(),
                                jsonEventObject["ImagePath"].GetString()
                                ));
                        }
                    }
                }
            }
            // Events are appended to the collection passed in, so any items it already holds are
            // kept; the same instance is returned. A missing file returns it unchanged.
            return events;
        }

        /// <summary>
        /// Saves data to sample json file file
        /// </summary>
        /// <param name="groups">Whole dataset to save</param>
        /// <param name="localFolder">Local folder to save data to (file should be there)</param>
        /// <returns></returns>
        public async static Task SaveDataToJsonFileAsync(this GroupOfEvents groups, StorageFolder localFolder)
        {
            // The serialized GroupOfEvents must have a top-level "Events" array whose items carry
            // UniqueId, Name, Place, Description, Start, End and ImagePath as strings, because
            // ReadFromJsonFileAsync reads exactly those keys.
            string jsonStringSerialized = await JsonConvert.SerializeObjectAsync(groups); // Serialize event data with json convertor
            // ReplaceExisting means the file holds only this dataset afterwards; earlier contents
            // are not merged.
            var sampleFile = await localFolder.CreateFileAsync(fileToSaveEvents,
                        CreationCollisionOption.ReplaceExisting);
            using (var stream = await sampleFile.OpenAsync(Windows.Storage.FileAccessMode.ReadWrite))
            {
                using (var dataWriter = new DataWriter(stream))
                {
                    dataWriter.WriteString(jsonStringSerialized);
                    await dataWriter.StoreAsync();
                }
            }                                                                                            
        }

        /// <summary>
        /// Removes event
        /// </summary>
        /// <param name="eventToDeleteID">Unique Event ID</param>
        /// <returns>Async task</returns>
        internal async static Task RemoveSelectedEventAsync(string eventToDeleteID)
        {
            GroupOfEvents groups = new GroupOfEvents();
            ObservableCollection<Event> events = new ObservableCollection<Event>(); // new events collection - to copy all events except the one with eventToDeleteID

            StorageFolder localFolder = ApplicationData.Current.LocalFolder;
            if (await CheckFileExistingByName(fileToSaveEvents))
            {
                var savedEventsJson = await localFolder.GetFileAsync(fileToSaveEvents);
                using (IRandomAccessStream readStream = await savedEventsJson.OpenReadAsync())
                {
                    using (var reader = new DataReader(readStream))
                    {
                        var loadedSize = (uint)readStream.Size;
                        await reader.LoadAsync(loadedSize);

                        string jsonString = reader.ReadString(loadedSize);
                        JsonObject jsonObject = JsonObject.Parse(jsonString);
                        JsonArray jsonArray = jsonObject["Events"].GetArray(); // all events
                        foreach (var jsonValue in jsonArray)
                        {
                            JsonObject jsonEventObject = jsonValue.GetObject();
                            string uniqueIdCurrent = jsonEventObject["UniqueId"].GetString();
                            // Every event whose UniqueId differs is kept, so all entries that
                            // share the given ID are dropped together. An ID that is not in the
                            // file leaves the content unchanged.
                            if (uniqueIdCurrent != eventToDeleteID)
                            {
                                events.Add(new Event(
                               uniqueIdCurrent,
                               jsonEventObject["Name"].GetString(),
                               jsonEventObject["Place"].GetString(),
                               jsonEventObject["Description"].GetString(),
                               jsonEventObject["Start"].GetString(),
                               jsonEventObject["End"].GetString(),
                               jsonEventObject["ImagePath"].GetString()
                               ));
                            }
                        }
                    }
                }
            }
            else
            {
                var showFailureMessageAboutFile = new MessageDialog("Can't change sample data file - please add event first");
                await showFailureMessageAboutFile.ShowAsync();
                return;
            }

            groups.Events = events;
            string jsonStringSerialized = await JsonConvert.SerializeObjectAsync(groups); // saving events to file
            // ReplaceExisting truncates the old file before writing, so a failure between here and
            // StoreAsync can leave the file empty or partial.
            var sampleFile = await localFolder.CreateFileAsync(fileToSaveEvents,
                        CreationCollisionOption.ReplaceExisting);
            using (var stream = await sampleFile.OpenAsync(Windows.Storage.FileAccessMode.ReadWrite))
            {
                using (var dataWriter = new DataWriter(stream))
                {
                    dataWriter.WriteString(jsonStringSerialized); // serialization helps to identify all properties
                    await dataWriter.StoreAsync();
                }
            }
        }

        /// <summary>
        /// Checks events data each time Time Line shuffles.
        /// </summary>
        /// <param name="timeToStartEvent">Current time to work with event and show notification for</param>
        internal async static void CheckEventDataAsync(string timeToStartEvent)
        {
            // Any failure while reading, notifying or rewriting is swallowed here, because this
            // method returns void and its exceptions have no caller to reach.
            try
            {
                ObservableCollection<Event> events = new ObservableCollection<Event>(); // all events
                events = await ReadFromJsonFileAsync(events);
                foreach (var eventToStart in events)
                {
                    // Start is compared as plain text, so timeToStartEvent must be built in the
                    // same unpadded "month,day,year,hours,minutes" form as GetDateFromUI; "9,7"
                    // never equals "09,07". A match happens only when the strings are exactly
                    // equal.
                    if (eventToStart.Start == timeToStartEvent) // compare time to start of the event from the dataset with the current time
                    {
                        ShowToastNotification(eventToStart); // shows notification

                        // Remove processed event via serialize and save to sample data
                        await RemoveSelectedEventAsync(eventToStart.UniqueId);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Notifies user that event starts using Toast Notification
        /// </summary>
        /// <param name="e"></param>
        private static void ShowToastNotification(Event e)
        {
            var toastXmlDom = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastImageAndText01); // Get Xml Template
            var toastTextAttributes = toastXmlDom.GetElementsByTagName("text");
            // ToastImageAndText01 has a single text element, so index 0 receives the whole text of
            // Event.ToString().
            toastTextAttributes[0].AppendChild(toastXmlDom.CreateTextNode(e.ToString()));

            var toastImageAttributes = toastXmlDom.GetElementsByTagName("image");

            if (e.ImagePath.Contains("Assets")) // not downloaded from the internet
            {
                StringBuilder imagePath = new StringBuilder();
                imagePath.Append("ms-appx:///");
                imagePath.Append(e.ImagePath);
                ((XmlElement)toastImageAttributes[0]).SetAttribute("src", imagePath.ToString());
            }
            else // from web
            {
                ((XmlElement)toastImageAttributes[0]).SetAttribute("src", e.ImagePath);
            }

            ((XmlElement)toastImageAttributes[0]).SetAttribute("alt", "red graphic");

            // The "long" duration attribute goes on the root toast element.
            IXmlNode toastNode = toastXmlDom.SelectSingleNode("/toast");
            ((XmlElement)toastNode).SetAttribute("duration", "long");

            var audio = toastXmlDom.CreateElement("audio");
            audio.SetAttribute("src", "ms-winsoundevent:Notification.IM");
            toastNode.AppendChild(audio);

            var notification = new ToastNotification(toastXmlDom); // Show notification to user
            var notifier = ToastNotificationManager.CreateToastNotifier();
            notifier.Show(notification);
        }



        /// <summary>
        /// Loads image from Pictures library
        /// </summary>
        /// <param name="image">Image element on the form</param>
        /// <param name="path">Path to the file (str)</param>
        /// <returns>Async task int image file</returns>
        public static async Task LoadImageFromString(BitmapImage image, string path)
        {
            StorageFolder picturesFolder = KnownFolders.PicturesLibrary;
            // The path is resolved relative to the Pictures library root, which needs the Pictures
            // library capability. A missing file throws FileNotFoundException to the caller.
            var imageFile = await picturesFolder.GetFileAsync(path);
            // Ensure the stream is disposed once the image is loaded 

            using (IRandomAccessStream fileStream = await imageFile.OpenAsync(FileAccessMode.Read))
            {
                // SetSourceAsync is awaited inside the using block, so the stream stays open until
                // the image has been decoded and is disposed only afterwards.
                await image.SetSourceAsync(fileStream);
            }
        }

        /// <summary>
        /// Loads image from Assets library
        /// </summary>
        /// <param name="image">Image element on the form</param>
        /// <param name="path">Path to the file (str)</param>
        /// <returns>Async task int image file</returns>
        public static async Task LoadImageFromAssetsLibrary(BitmapImage image, string path)
        {
            StringBuilder pathFromAssets = new StringBuilder();
            // For app data 
            pathFromAssets.Append("ms-appx:///");
            pathFromAssets.Append(path);
            var imageFile = await StorageFile.GetFileFromApplicationUriAsync(new Uri(pathFromAssets.ToString()));
            // Ensure the stream is disposed once the image is loaded 
            using (IRandomAccessStream fileStream = await imageFile.OpenAsync(FileAccessMode.Read))
            {
                await image.SetSourceAsync(fileStream);
            }
        }
    }
}
