/*
 * Builds a comma-separated timestamp for each minute from 5 to 20 minutes ahead, then hands the
 * list to ExtensionsTask.CheckEventDataAsync and holds a deferral until that call completes.
 */
using System;
using Windows.ApplicationModel.Background;
using BackgroundTask;

namespace BackgroundTask
{
    public sealed class EventChecker:IBackgroundTask
    {
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            // Without the deferral the task could end as soon as Run yields at the await.
            var deferral = taskInstance.GetDeferral();

            // Query the service and show the toast notification
            await CheckEventAndShowToast();

            deferral.Complete();
        }

        System.Threading.Tasks.Task CheckEventAndShowToast()
        {
            var DatesAndHours = new System.Collections.Generic.List<string>();

            // The bounds are inclusive, so this yields 16 entries.
            for (int i = 5; i <= 20; i++)
            {
                var date =new System.Text.StringBuilder();
                var time = System.DateTime.Now.AddMinutes(i);

                // The format is month,day,year,hour,minute, with numbers unpadded, so 9:05 appends
                // 9 and 5.
                date.Append(time.Month);
                date.Append(",");
                date.Append(time.Day);
                date.Append(",");
                date.Append(time.Year);
                date.Append(",");

                date.Append(time.Hour);
                date.Append(",");
                date.Append(time.Minute);

                DatesAndHours.Add(date.ToString());
            }

            return ExtensionsTask.CheckEventDataAsync(DatesAndHours);
        }
    }
}
