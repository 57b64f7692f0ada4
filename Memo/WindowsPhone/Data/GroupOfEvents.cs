/*
 * Keeps the whole event list in one local-folder file as JSON written and read by
 * DataContractJsonSerializer. WriteAsync replaces the file with the current list and shows any
 * error in a message dialog. ReadAsync returns a group whose Events stays null for an empty file.
 * It returns null when the file cannot be opened or parsed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using Windows.Storage;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Windows.UI.Popups;

namespace Memo.Data
{
    public class GroupOfEvents
    {
        public List<Event> Events { get; set; }

        public async Task WriteAsync()
        {
            try
            {
                // ReplaceExisting rewrites the whole file on each save, so callers read the full
                // list, change it and write all of it back.
                var file = await ApplicationData.Current.LocalFolder.CreateFileAsync("EventsDataBase", CreationCollisionOption.ReplaceExisting);
                var serializer = new DataContractJsonSerializer(typeof(List<Event>));
                var ms = new MemoryStream();
                serializer.WriteObject(ms, Events);
                // Rewinds the memory stream so the reader starts at the serialized JSON rather
                // than at its end.
                ms.Seek(0, SeekOrigin.Begin);
                StreamReader sr = new StreamReader(ms);
                await FileIO.WriteTextAsync(file, sr.ReadToEnd());
            }
            catch (Exception ex)
            {
                var dialog = new MessageDialog(ex.Message);
                await dialog.ShowAsync();
            }
        }
        public static async Task<GroupOfEvents> ReadAsync()
        {
            try
            {
                StorageFile storageFile = await ApplicationData.Current.LocalFolder.GetFileAsync("EventsDataBase");
                if (storageFile != null)
                {
                    var serializer = new DataContractJsonSerializer(typeof(List<Event>));
                    using var stream = await storageFile.OpenStreamForReadAsync();
                    GroupOfEvents groupOfEvents = new GroupOfEvents();

                    // For a zero-length file, Events is left null instead of being parsed.
                    if (stream.Length > 0)
                    {
                        groupOfEvents.Events = (List<Event>)serializer.ReadObject(stream);
                    }
                    return groupOfEvents;
                }
                // GetFileAsync throws when the file does not exist, so a missing file ends in the
                // catch and returns null.
                return null;
            }
            catch (Exception e)
            {
                MessageDialog dialog = new MessageDialog(e.Message);
                return null;
            }
        }

    }
}
