using Memo.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Windows.ApplicationModel.Core;
using Windows.Data.Xml.Dom;
using Windows.Globalization;
using Windows.Storage;
using Windows.System.Threading;
using Windows.UI.Core;
using Windows.UI.Notifications;
using Windows.UI.Popups;

namespace Memo
{
    /// <summary>
    /// timeBeforeShow is the warning lead time in minutes; the times are stored as picked, and the
    /// background scan and the timer look this far ahead of now for them.
    /// </summary>
    public static class Extensions
    {
        public static int timeBeforeShow = 30;

        public static void CheckEventData()
        {
        }

        /// <summary>
        /// DateTimeToFind is "month,day,year[,…]"; only the first three fields are read, and they
        /// are compared as text against the event date.
        /// </summary>
        public static async Task CheckEventDataAsync(string DateTimeToFind)
        { 
            try
            {
                GroupOfEvents events = await DataSourceForEvents.GetAllEventsAsGroupAsync();
                // Throws on a null group when no file exists; the catch below swallows that.
                if (events.Events != null)
                {
                    var visibleEvents = new List<Event>();
                    string[] toDate = DateTimeToFind.Split(',');

                    foreach (Event c in events.Events)
                    {
                        if (c.date != null)
                        {
                            int Year1 = toDate[2].CompareTo(Convert.ToString(c.date.Value.Year));
                            int Month1 = toDate[0].CompareTo(Convert.ToString(c.date.Value.Month));
                            int Day1 = toDate[1].CompareTo(Convert.ToString(c.date.Value.Day));
                            if ((Year1 == 0) && (Month1 == 0) && (Day1 == 0))
                                visibleEvents.Add(c);
                        }
                    }

                    foreach (Event c in visibleEvents)
                    {
                        if (c.show_time != null)
                        {
                            // The hour and minute are moved timeBeforeShow minutes ahead. With 30
                            // at 14:45 this gives 15:15, and at 23:45 it gives 0:15.
                            DateTime toCheck = DateTime.Now.AddMinutes(timeBeforeShow);
                            int hour = toCheck.Hour;
                            int chour = hour.CompareTo(c.show_time.Value.Hours);
                            int minute = toCheck.Minute;
                            int cmin = minute.CompareTo(c.show_time.Value.Minutes);
                            if (chour == 0 && cmin == 0)
                            {
                                ToastTemplateType tType = ToastTemplateType.ToastText02;

                                XmlDocument xmlDocument = ToastNotificationManager.GetTemplateContent(tType);
                                XmlNodeList toastElements = xmlDocument.GetElementsByTagName("text");
                                toastElements[0].AppendChild(xmlDocument.CreateTextNode("Event"));

                                string text;

                                text = c.Description + ", " +
                                        "Day: " + c.date.Value.Day + "." + c.date.Value.Month.ToString("00") + "." + c.date.Value.Year +
                                        "Time: " + c.show_time.Value.ToString();

                                toastElements[1].AppendChild(xmlDocument.CreateTextNode(text));
                                ToastNotification toast = new ToastNotification(xmlDocument);
                                // The toast is shown through the main view's dispatcher.
                                await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                                delegate
                                {
                                    try
                                    {
                                        ToastNotificationManager.CreateToastNotifier().Show(toast);
                                    }
                                    catch (Exception ex)
                                    {
                                        var dialog = new MessageDialog(ex.Message.ToString());
                                    }
                                });
                            }
                        }
                    }
                    return;
                }
                //No Events found
                return;
            }
            catch (Exception ex)
            {
                var dialog = new MessageDialog(ex.Message.ToString());
            }
        }

        /// <summary>
        /// Events must be in the AddEvents layout, with at least eight comma-separated fields. It
        /// returns false for a date earlier than today; otherwise it appends the event and saves.
        /// </summary>
        public static async Task<bool> WriteDataInMemoAsync(string Events)
        {
            GroupOfEvents events;
            
            if (!Extensions.CheckPastDate(Events))
            {
                return false;
            }

            events = await DataSourceForEvents.GetAllEventsAsGroupAsync();
            if (events == null)
            {
                events = new GroupOfEvents();
            }
            if (events.Events == null)
            {
                events.Events = new List<Event>();
            }
            // A fresh Guid gives every event its own id, even when two are added within a second.
            events.Events.Add(new Event(Guid.NewGuid().ToString(), Events.Split(',')[0], Events.Split(',')[1],
                   new DateTimeOffset(new DateTime(Convert.ToInt32(Events.Split(',')[5]), 
                   Convert.ToInt32(Events.Split(',')[3]), Convert.ToInt32(Events.Split(',')[4]))),
                   new TimeSpan(Convert.ToInt32(Events.Split(',')[6]), Convert.ToInt32(Events.Split(',')[7]), 0)
               ));
            await events.WriteAsync();
            return true;
        }

        public static async Task ChangeEventAsync(Event ev)
        {
            GroupOfEvents events;
            events = await DataSourceForEvents.GetAllEventsAsGroupAsync();

            // Removing by id and then appending moves the edited event to the end of the list.
            events.Events.RemoveAll(item => item.UniqueId == ev.UniqueId);
            events.Events.Add(ev);

            await events.WriteAsync();
        }

        public static async Task<bool> RemoveSelectedEventAsync(String ID)
        {
            GroupOfEvents events;
            events = await DataSourceForEvents.GetAllEventsAsGroupAsync();
            if (events.Events != null)
            {
                // Only the first match is removed, and the file is rewritten only when something
                // is removed.
                for (int i = 0; i < events.Events.Count; i++)
                {
                    if (events.Events.ElementAt(i).UniqueId == ID)
                    {
                        events.Events.RemoveAt(i);
                        await events.WriteAsync();
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public static bool CheckPastDate(string Events)
        {
            string[] toDate = Events.Split(',');
            int Day = Convert.ToInt32(toDate[4]);
            int Month = Convert.ToInt32(toDate[3]);
            int Year = Convert.ToInt32(toDate[5]);
            // Compares whole dates only, so today passes at any hour.
            return new DateTime(Year, Month, Day) >= DateTime.Now.Date;
        }
        

    }
}
