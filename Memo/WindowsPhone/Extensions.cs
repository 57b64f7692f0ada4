/*
 * Holds the logic shared by the pages and the background task. This covers the reminder lead time,
 * the search that raises toasts for events about to start, and adding, changing and removing
 * stored events. Each write reads the full list through DataSourceForEvents, edits it in memory
 * and saves it with GroupOfEvents.WriteAsync. New events arrive as the comma-separated record
 * built by AddEvents, which CheckPastDate and WriteDataInMemoAsync parse by field position.
 */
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
        /// <summary>
        /// A public static field read by EventChecker and MainPage. Changing it moves both the date
        /// that is scanned and the minute that is matched.
        /// </summary>
        public static int timeBeforeShow = 30;

        public static void CheckEventData()
        {
        }

        /// <summary>
        /// dateToFind is "month,day,year[,…]"; only the first three fields are read, and they
        /// are compared as text against the event date.
        /// </summary>
        public static async Task CheckEventDataAsync(string dateToFind)
        { 
            try
            {
                // When the file is missing or unreadable this is null, and the next line throws
                // into the catch below, so no toast is raised.
                GroupOfEvents events = await DataSourceForEvents.GetAllEventsAsGroupAsync();
                if (events.Events != null)
                {
                    var eventsOnDate = new List<Event>();
                    string[] toDate = dateToFind.Split(',');

                    foreach (Event ev in events.Events)
                    {
                        if (ev.date != null)
                        {
                            // The fields are compared as text without padding, which matches how
                            // both callers build them with plain ToString. "3" equals month 3, but
                            // "03" would not.
                            int yearComparison = toDate[2].CompareTo(Convert.ToString(ev.date.Value.Year));
                            int monthComparison = toDate[0].CompareTo(Convert.ToString(ev.date.Value.Month));
                            int dayComparison = toDate[1].CompareTo(Convert.ToString(ev.date.Value.Day));
                            if ((yearComparison == 0) && (monthComparison == 0) && (dayComparison == 0))
                                eventsOnDate.Add(ev);
                        }
                    }

                    // Among events on the scanned date, only those whose stored hour and minute
                    // equal the clock time timeBeforeShow minutes ahead raise a toast. Seconds are
                    // ignored, so the check must run during that exact minute to catch an event.
                    foreach (Event ev in eventsOnDate)
                    {
                        if (ev.show_time != null)
                        {
                            // The hour and minute are moved timeBeforeShow minutes ahead. With 30
                            // at 14:45 this gives 15:15, and at 23:45 it gives 0:15.
                            DateTime toCheck = DateTime.Now.AddMinutes(timeBeforeShow);
                            int hourComparison = toCheck.Hour.CompareTo(ev.show_time.Value.Hours);
                            int minuteComparison = toCheck.Minute.CompareTo(ev.show_time.Value.Minutes);
                            if (hourComparison == 0 && minuteComparison == 0)
                            {
                                // The ToastText02 template has two text elements: the first gets
                                // the fixed title, and the second gets the description, date and
                                // time.
                                XmlDocument xmlDocument = ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText02);
                                XmlNodeList toastElements = xmlDocument.GetElementsByTagName("text");
                                toastElements[0].AppendChild(xmlDocument.CreateTextNode("Event"));

                                string text;

                                // The month is zero-padded and the day is not, so day 5 of month 3
                                // shows as 5.03. A show time of 9 hours shows as 09:00:00. No
                                // separator is added before "Time:".
                                text = ev.Description + ", " +
                                        "Day: " + ev.date.Value.Day + "." + ev.date.Value.Month.ToString("00") + "." + ev.date.Value.Year +
                                        "Time: " + ev.show_time.Value.ToString();

                                toastElements[1].AppendChild(xmlDocument.CreateTextNode(text));
                                ToastNotification toast = new ToastNotification(xmlDocument);
                                // The toast is shown through the main view's dispatcher. The await
                                // completes once the delegate has run.
                                await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                                delegate
                                {
                                    try
                                    {
                                        ToastNotificationManager.CreateToastNotifier().Show(toast);
                                    }
                                    catch (Exception ex)
                                    {
                                        var dialog = new MessageDialog(ex.Message);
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
                var dialog = new MessageDialog(ex.Message);
            }
        }

        /// <summary>
        /// record must be in the AddEvents layout, with at least eight comma-separated fields. It
        /// returns false for a date earlier than today; otherwise it appends the event and saves.
        /// </summary>
        public static async Task<bool> WriteDataInMemoAsync(string record)
        {
            GroupOfEvents events;
            
            // The date is checked before loading, so a past date leaves the stored file untouched.
            if (!Extensions.CheckPastDate(record))
            {
                return false;
            }

            events = await DataSourceForEvents.GetAllEventsAsGroupAsync();
            // A missing or unreadable file gives a null group, and an empty file gives null
            // Events. Both cases start a new list, so the first saved event creates the file.
            if (events == null)
            {
                events = new GroupOfEvents();
            }
            if (events.Events == null)
            {
                events.Events = new List<Event>();
            }
            // A fresh Guid gives every event its own id, even when two are added within a second.
            events.Events.Add(new Event(Guid.NewGuid().ToString(), record.Split(',')[0], record.Split(',')[1],
                   new DateTimeOffset(new DateTime(Convert.ToInt32(record.Split(',')[5]), 
                   Convert.ToInt32(record.Split(',')[3]), Convert.ToInt32(record.Split(',')[4]))),
                   new TimeSpan(Convert.ToInt32(record.Split(',')[6]), Convert.ToInt32(record.Split(',')[7]), 0)
               ));
            // Saves the whole list, including the new event, replacing the file.
            await events.WriteAsync();
            return true;
        }

        /// <summary>
        /// Edits by removing and re-adding the event by UniqueId, so the changed event moves to the
        /// end of the list. An id that is absent is simply added. The method needs an existing
        /// list: a null group or null Events throws.
        /// </summary>
        public static async Task ChangeEventAsync(Event ev)
        {
            GroupOfEvents events;
            events = await DataSourceForEvents.GetAllEventsAsGroupAsync();

            // RemoveAll drops every entry with this id, so any duplicates collapse into the single
            // event added next.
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
                // Only the first event with the id is removed, and the file is written once. When
                // nothing matches or the list is null, the method returns false without writing.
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

        /// <summary>
        /// Reads month, day and year from fields 3, 4 and 5 of the record. For example,
        /// "A,B,#,3,14,Y,18,30," builds day 14 of month 3 of year Y. The date is compared with
        /// today at midnight, so an event later today passes even if its time has already gone.
        /// Non-numeric fields or an impossible date throw from Convert or the DateTime constructor.
        /// </summary>
        public static bool CheckPastDate(string record)
        {
            string[] toDate = record.Split(',');
            int Day = Convert.ToInt32(toDate[4]);
            int Month = Convert.ToInt32(toDate[3]);
            int Year = Convert.ToInt32(toDate[5]);
            return new DateTime(Year, Month, Day) >= DateTime.Now.Date;
        }
        

    }
}
