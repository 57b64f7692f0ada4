using Memo.Common;
using Memo.Data;
using System;
using System.Collections.ObjectModel;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.Streams;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Newtonsoft.Json;

namespace Memo
{
    /// <summary>
    /// A page that lets the user change the details of an existing event.
    /// </summary>
    public sealed partial class ChangeEvent : Page
    {
        private String path;
        private ObservableDictionary defaultViewModel = new ObservableDictionary();
        private NavigationHelper navigationHelper;

        public ChangeEvent()
        {
            
            this.InitializeComponent();
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += navigationHelper_LoadState;
            this.navigationHelper.SaveState += navigationHelper_SaveState;
        }

        /// <summary>
        /// Gets the view model for this <see cref="Page"/>.
        /// This can be changed to a strongly typed view model.
        /// </summary>
        public ObservableDictionary DefaultViewModel
        {
            get { return this.defaultViewModel; }
        }

        /// <summary>
        /// Gets the <see cref="NavigationHelper"/> associated with this <see cref="Page"/>.
        /// </summary>
        public NavigationHelper NavigationHelper
        {
            get { return this.navigationHelper; }
        }

        /// <summary>
        /// Populates the page with content passed during navigation.  Any saved state is also
        /// provided when recreating a page from a prior session.
        /// </summary>
        /// <param name="sender">
        /// The source of the event; typically <see cref="NavigationHelper"/>
        /// </param>
        /// <param name="e">Event data that provides both the navigation parameter passed to
        /// <see cref="Frame.Navigate(Type, Object)"/> when this page was initially requested and
        /// a dictionary of state preserved by this page during an earlier
        /// session.  The state will be null the first time a page is visited.</param>
        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
            errorDescription.Text = "";
            // The navigation parameter must be an Event. The cast throws on any other type, and
            // null leaves the bindings empty. The dates and times are not bound, so they are set
            // here from the stored values; the image is not shown.
            DataContext = (Event)e.NavigationParameter;         
            if (DataContext != null)
            {
                datePickerStart.SetDateToUI(timePickerStartTime, ((Event)DataContext).Start);
                datePickerEnd.SetDateToUI(timePickerEndTime, ((Event)DataContext).End);
            }
        }
        /// <summary>
        /// Preserves state associated with this page in case the application is suspended or the
        /// page is discarded from the navigation cache.  Values must conform to the serialization
        /// requirements of <see cref="SuspensionManager.SessionState"/>.
        /// </summary>
        /// <param name="sender">The source of the event; typically <see cref="NavigationHelper"/></param>
        /// <param name="e">Event data that provides an empty dictionary to be populated with
        /// serializable state.</param>
        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {

        }

        #region Navigation Helper registrations

        /// <summary>
        /// The methods provided in this section are only used to make NavigationHelper
        /// respond to the page's navigation methods.
        /// <para>
        /// Page specific logic should be placed in event handlers for the  
        /// <see cref="NavigationHelper.LoadState"/>
        /// and <see cref="NavigationHelper.SaveState"/>.
        /// The navigation parameter is available in the LoadState method 
        /// in addition to page state preserved during an earlier session.
        /// </para>
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedFrom(e);
        }

        #endregion

        private async void ImageClick(object sender, RoutedEventArgs e)
        {      
            FileOpenPicker openPicker = new FileOpenPicker();
            // The picker is configured and shown only when the app is not snapped or could be
            // unsnapped. Otherwise the click does nothing beyond the status message.
            if (EnsureUnsnapped())
            {
                openPicker.FileTypeFilter.Add(".png");
                openPicker.FileTypeFilter.Add(".jpg");
                openPicker.FileTypeFilter.Add(".jpeg");
                openPicker.ViewMode = PickerViewMode.List;
                openPicker.SuggestedStartLocation = PickerLocationId.PicturesLibrary;


                StorageFile file = await openPicker.PickSingleFileAsync();

                if (file != null)
                {
        
                    try
                    {
                        using (IRandomAccessStream stream = await file.OpenAsync(FileAccessMode.Read))
                        {
                            BitmapImage bitmapImage = new BitmapImage();
                            // Decoding to 250 by 250 matches the size of the Image element, so
                            // large photos are not decoded at full resolution.
                            bitmapImage.DecodePixelHeight = 250;
                            bitmapImage.DecodePixelWidth = 250;
                            await bitmapImage.SetSourceAsync(stream);

                            imageToChange.Source = bitmapImage;

                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                 
                    // Only the file name is kept, not the full path or the file itself. It is set
                    // even when opening the stream threw UnauthorizedAccessException, so a picture
                    // that failed to display can still be saved as the event's image.
                    path = file.Name;    
                }



            }


        }

        internal bool EnsureUnsnapped() {
            // FilePicker APIs will not work if the application is in a snapped state.
            // If an app wants to show a FilePicker while snapped, it must attempt to unsnap first.
            bool unsnapped = ApplicationView.Value != ApplicationViewState.Snapped || ApplicationView.TryUnsnap();
            if (!unsnapped)
            {
                Extensions.NotifyUser("Cannot unsnap app...", statusNotificationBlock);
            }
            return unsnapped;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.Frame != null)
            {
                this.Frame.Navigate(typeof(MainPage));
            }
        }

        private void saveBtnClick(object sender,RoutedEventArgs e)
        {
            // Writes into the same Event object that is bound as DataContext, so the in-memory
            // event changes before the store is updated.
            Event eventToChange =  (Event)this.DataContext;
            eventToChange.Name = textBoxEventName.Text;
            eventToChange.Place = textBoxEventPlace.Text;
            // path is null until a picture has been chosen on this page, so the event keeps its
            // current ImagePath unless the user picks a new one.
            if (path != null)
                eventToChange.ImagePath = path;
            eventToChange.Start = datePickerStart.GetDateFromUI(timePickerStartTime);
            eventToChange.End = datePickerEnd.GetDateFromUI(timePickerEndTime);
            eventToChange.Description = textBoxEventDescription.Text;
            SaveChangesAtJsonFile(eventToChange);
            
        }

        /// <summary>
        /// Rereads the stored list, or the shipped one while nothing is stored, and copies the
        /// edited fields onto every entry whose UniqueId matches. If no entry matches, the list is
        /// written back with no edit. The whole list is rewritten through GroupOfEvents, not just
        /// the one event.
        /// </summary>
        private async void SaveChangesAtJsonFile(Event eventToChange) {
            var events = (await DataSourceForEvents.GetAllEventsAsGroupAsync()).Events;            
            foreach (Event item in events) {
                if (item.UniqueId == eventToChange.UniqueId)
                {                  
                    item.Name = eventToChange.Name;
                    item.Place = eventToChange.Place;
                    item.Start = eventToChange.Start;
                    item.End = eventToChange.End;
                    item.Description = eventToChange.Description;
                    item.ImagePath = eventToChange.ImagePath;
                }
            }       
            GroupOfEvents grEvents = new GroupOfEvents();
            grEvents.Events = events;
            
            // The dialog is shown only after the save has been awaited, so "Return to Home Page"
            // never leaves before the file is written. Because the method is async void, a failure
            // while reading or writing is not reported back to saveBtnClick.
            await grEvents.SaveDataToJsonFileAsync(ApplicationData.Current.LocalFolder);                      
           
            var msgbox = new MessageDialog("Event succesfully modified...");
            var cmd = new UICommand("Return to Home Page");
            // Choosing the dialog command navigates home. Dismissing the dialog in any other way
            // stays on this page.
            cmd.Invoked += this.cancelBtnClick;           
            msgbox.Commands.Add(cmd);
            await msgbox.ShowAsync();
        }

        private void cancelBtnClick(IUICommand command)
        {
            if (this.Frame != null)
            {
                this.Frame.Navigate(typeof(MainPage));
            }
        }
        private void pageRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Tall windows from 320 up to 699 pixels wide use the narrow layout. Below 320 they
            // fall through to the default layout.
            if (e.NewSize.Width < 700 && e.NewSize.Height > e.NewSize.Width && e.NewSize.Width >= 320)
            {
                VisualStateManager.GoToState(this, "snappedLayout", true);
                return;
            }

            // A tall window exactly 700 wide matches neither test and gets the default layout. For
            // example, 700×900 → defaultLayout, 701×900 → portraitLayout.
            if (e.NewSize.Width > 700 && e.NewSize.Height > e.NewSize.Width)
            {
                VisualStateManager.GoToState(this, "portraitLayout", true);
                return;
            }

            // Any window at least as wide as it is tall ends up here.
            VisualStateManager.GoToState(this, "defaultLayout", true);
        }
    }
}
