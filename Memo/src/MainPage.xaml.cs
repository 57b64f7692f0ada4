/*
 * Lists the stored events and drives reminders while the page is shown. The constructor creates
 * two DispatcherTimers. One updates a clock text through DateTimeNow's change event every second.
 * The other runs the event check every minute and reloads the list. Navigating to the page
 * registers the background task if it is not yet registered and starts the timers, and leaving
 * stops them. A selection in the grid enables the change and remove buttons, which act on the
 * selected event, while clicking an item opens the editor directly.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel.Background;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using System.ComponentModel;
using Memo.Common;
using System.Linq;
using Memo.Data;
using Windows.System.Threading;
using System.Threading.Tasks;
using Windows.Storage;
using System.Text;
using Windows.Storage.Streams;
using Windows.ApplicationModel.Contacts;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using Windows.ApplicationModel;
using Windows.System;

// The Blank Page item template is documented at http://go.microsoft.com/fwlink/?LinkId=234238

namespace Memo
{
    public sealed partial class MainPage : Page
    {

        private NavigationHelper navigationHelper;
        private ObservableDictionary defaultViewModel = new ObservableDictionary();

        public ObservableDictionary DefaultViewModel
        {
            get { return this.defaultViewModel; }
        }

        /// <summary>
        /// Holds the clock text. Its PropertyChanged event re-renders currentTime.
        /// </summary>
        private DateTimeNow dateTime;

        public Event currentEvent;

        /// <summary>
        /// The single selected event, or null. Only ItemSelection sets it.
        /// </summary>
        private Event selectedItem = null;

        public NavigationHelper NavigationHelper
        {
            get { return this.navigationHelper; }
        }
        /// <summary>
        /// Set once a task with the name is found, so later navigations on this page instance skip
        /// the search result and registration.
        /// </summary>
        private bool isTaskRegistered = false;
        /// <summary>
        /// Becomes true after the first successful load, so pageRoot_Loaded reloads only once data
        /// has been bound.
        /// </summary>
        private bool dataBound = false;
        /// <summary>The clock and the minute check; they run only while the page is shown.</summary>
        private readonly System.Collections.Generic.List<DispatcherTimer> timers = new System.Collections.Generic.List<DispatcherTimer>();
        


        public MainPage()
        {
            
            this.InitializeComponent();

            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += this.navigationHelper_LoadState;
            this.navigationHelper.SaveState += this.navigationHelper_SaveState;
           
            TimeBinding();
            TimerToCheckEvent();
        }

        private void TimeBinding()
        {
            this.dateTime = new DateTimeNow();

            // Set before the handler is attached, so this first value is shown by the direct
            // ShowCurrentTime call below rather than by the event.
            this.dateTime.CurrentDateTimeNow = DateTime.Now.ToString();

            this.dateTime.PropertyChanged += this._dateTimeNow_PropertyChanged;

            this.ShowCurrentTime(this.currentTime);

            DispatcherTimer timer = new DispatcherTimer();

            timer.Tick += delegate
            {
                this.dateTime.CurrentDateTimeNow = DateTime.Now.ToString();
            };

            // Ticks every second. DateTime.Now.ToString uses the current culture's format.
            timer.Interval = new TimeSpan(0, 0, 0, 1);
            timer.Start();
            this.timers.Add(timer);
        }

        private void TimerToCheckEvent()
        {
            DispatcherTimer timer = new DispatcherTimer();

            timer.Tick += timer_Tick;
            // The one-minute interval matches CheckEventDataAsync, which compares only hour and
            // minute.
            timer.Interval = new TimeSpan(0, 1, 0);
            timer.Start();
            this.timers.Add(timer);
        }

        /// <summary>
        /// The string carries month, day, year, hour and minute timeBeforeShow minutes from now; the
        /// phone's check reads only the date fields and recomputes the time itself. The check is
        /// not awaited, so the list is refreshed alongside it.
        /// </summary>
        private async void timer_Tick(object sender, object e)
        {
            // Example: at 14:45 with a lead of 30, the hour and minute fields are 15 and 15. At
            // 23:45 the date fields also move to the next day.
            DateTime toCheck = DateTime.Now.AddMinutes(Extensions.timeBeforeShow);
            StringBuilder data = new StringBuilder();
            data.Append(toCheck.Month.ToString()); data.Append(",");
            data.Append(toCheck.Day.ToString()); data.Append(",");
            data.Append(toCheck.Year.ToString()); data.Append(",");
            data.Append(toCheck.Hour.ToString()); data.Append(",");
            data.Append(toCheck.Minute.ToString());
            Extensions.CheckEventDataAsync(data.ToString());
            await BindData();
        }

        private void ShowCurrentTime(TextBlock textBlock)
        {
            textBlock.Text = this.dateTime.CurrentDateTimeNow;
        }

        private void _dateTimeNow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.ShowCurrentTime(this.currentTime);
        }

        #region Bind Data

        private async void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
            await BindData();
        }

        /// <summary>
        /// Clears the view model, then stores the loaded list under the key "Events". If the read
        /// returns null, dereferencing it throws, so the catch runs, the view model stays cleared
        /// and dataBound is unchanged.
        /// </summary>
        private async Task BindData()
        {
            try
            {
                //Clear BindedData
                this.DefaultViewModel.Clear();
                GroupOfEvents events = await DataSourceForEvents.GetAllEventsAsGroupAsync();
                // Events is null for an empty file, which leaves the list with no items.
                this.DefaultViewModel["Events"] = events.Events;
                this.dataBound = true;
            }
            catch (Exception ex)
            {
                var dialog = new MessageDialog(ex.Message);
            }
        }

        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        #endregion Bind Data

        #region BackGroundScheduler

        private void CheckTaskRegistration()
        {
            // Searches the existing registrations by name, so a task already registered under this
            // name is not registered again on each navigation.
            foreach (var task in BackgroundTaskRegistration.AllTasks)
            {
                if (task.Value.Name == "EventChecker")
                {
                    isTaskRegistered = true;
                    break;
                }
            }
            if (!isTaskRegistered)
            {
                RegisterBackgroundTask("EventChecker", "BackgroundTask.EventChecker");
            }
        }
        /// <summary>
        /// entrypoint is the full type name of the IBackgroundTask class. The task fires whenever
        /// internet access becomes available, and oneShot false keeps it registered for later
        /// firings.
        /// </summary>
        private void RegisterBackgroundTask(String name, String entrypoint)
        {
            var builder = new BackgroundTaskBuilder();
            builder.Name = name;
            builder.TaskEntryPoint = entrypoint;
            builder.SetTrigger(new SystemTrigger(SystemTriggerType.InternetAvailable, false));
            builder.Register();

        }
        #endregion BackGroundScheduler

        #region NavigationHelperOnAction

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedTo(e);
            this.CheckTaskRegistration();
            // The timers run only while this page is current, so a page that has been navigated
            // away from gets no clock or check ticks.
            this.timers.ForEach(timer => timer.Start());
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedFrom(e);
            this.timers.ForEach(timer => timer.Stop());
        }

        #endregion

        #region ButtonsNavigation

        

        private void addNewEventClick(object sender, RoutedEventArgs e)
        {
            if (this.Frame != null)
            {
                this.Frame.Navigate(typeof(AddEvents));
            }
        }

        private void viewNewEventClick(object sender, RoutedEventArgs e)
        {
            if (this.Frame != null)
            {
                this.Frame.Navigate(typeof(ViewEvents));
            }
        }

        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The clicked Event is passed as the navigation parameter, and ChangeEvent casts it
            // back in its LoadState.
            Event currentEvent = (Event)e.ClickedItem;

            if (this.Frame != null)
            {
                this.Frame.Navigate(typeof(ChangeEvent), currentEvent);
            }
        }

        #endregion

        #region ViewStateChanged

        /// <summary>
        /// Reloads only after a first bind has succeeded.
        /// </summary>
        private async void pageRoot_Loaded(object sender, RoutedEventArgs e)
        {
            //Binddata on change
            if (dataBound)
                await BindData();
        }

        /// <summary>
        /// Picks one of four visual states from the new size. 400×800 gives narrow (width under
        /// 500, taller than wide, over 320), 768×1024 gives portrait, and 1366×768 gives default.
        /// 320 or less wide gives snapped because the width is not over 320. A portrait size
        /// exactly 500 wide matches neither of the first two and falls to default. The grid sizes
        /// are set from the new size minus fixed margins.
        /// </summary>
        private void pageRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (
                (e.NewSize.Width < 500 && e.NewSize.Height > e.NewSize.Width && e.NewSize.Width > 320 )
                )
            {
                VisualStateManager.GoToState(this, "narrowLayout", true);

                this.narrowGrid.Height = e.NewSize.Height - 200;
                this.narrowGrid.Width = e.NewSize.Width - 40; 

            }
            else if (
                    (e.NewSize.Width > 500 && e.NewSize.Height > e.NewSize.Width) 
                    )
            {
                VisualStateManager.GoToState(this, "portraitLayout", true);

                this.portraitGridView.Height = e.NewSize.Height - 200;
                this.portraitGridView.Width = e.NewSize.Width - 70;
            }
            else if (e.NewSize.Width > 320)
            {
                VisualStateManager.GoToState(this, "defaultLayout", true);
            }
            else 
            {
                VisualStateManager.GoToState(this, "snappedLayout", true);
                this.snappedGrid.Height = e.NewSize.Height - 100;
            }

        }

        #endregion

        private void eventGridView_PointerPressed(object sender, PointerRoutedEventArgs e)
        {
        }

        private void ItemSelection(object sender, SelectionChangedEventArgs e)
        {
            // Picking a second item clears the whole selection. In this pass selectedItem keeps
            // its previous value and the buttons follow it.
            if (this.eventGridView.SelectedItems.Count > 1)
            {
                this.eventGridView.SelectedItems.Clear();
            }
            else if (e.AddedItems.Count == 1)
            {
                this.selectedItem = (Event)e.AddedItems.First();
            }
            else
            {
                this.selectedItem = null;
            }

            if (this.selectedItem != null)
            {
                this.removeAppBarButton.IsEnabled = true;
                this.changeAppBarButton.IsEnabled = true;
            }
            else
            {
                this.removeAppBarButton.IsEnabled = false;
                this.changeAppBarButton.IsEnabled = false;
            }
        }

        private void changeEvent(object sender, RoutedEventArgs e)
        {
            if (this.Frame != null && this.selectedItem != null)
            {
                this.Frame.Navigate(typeof(ChangeEvent), selectedItem);
            }
        }

        private async void removeSelectedEvent(object sender, RoutedEventArgs e)
        {
            // Uses selectedItem, which ItemSelection sets and which enables this button only while
            // an event is selected. The list is then reloaded from the file.
            await Extensions.RemoveSelectedEventAsync(this.selectedItem.UniqueId);

            GroupOfEvents events = await DataSourceForEvents.GetAllEventsAsGroupAsync();
            DefaultViewModel.Clear();
            DefaultViewModel["Events"] = events.Events;
            // string.Format calls Event.ToString, so the message shows the event's Name.
            MessageDialog messageDialog = new MessageDialog(string.Format("Event {0} was removed", this.selectedItem));
            await messageDialog.ShowAsync();
        }


    }
}
