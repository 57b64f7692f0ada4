/*
 * Runs as a background task that looks for events starting timeBeforeShow minutes from now. It
 * builds a "month,day,year" string for that moment and passes it to
 * Extensions.CheckEventDataAsync, which raises a toast for each match.
 */
using Memo;
using Memo.Data;
using System;
using Windows.ApplicationModel.Background;
using Windows.Storage;
using Windows.UI.Notifications;
using Windows.Data.Xml.Dom;
using System.Runtime.Serialization.Json;
using Windows.UI.Popups;
using Windows.System.Threading;
using Windows.UI.Core;

namespace BackgroundTask
{
    public sealed class EventChecker : IBackgroundTask
    {
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            // The deferral keeps the task alive across the await and is released only after the
            // check has finished.
            BackgroundTaskDeferral deferral = taskInstance.GetDeferral();
            DateTime toScan = DateTime.Now.AddMinutes(Extensions.timeBeforeShow);
            string date = toScan.Month + "," + toScan.Day + "," + toScan.Year;
            await Extensions.CheckEventDataAsync(date);
            deferral.Complete();
        }
    }
}
