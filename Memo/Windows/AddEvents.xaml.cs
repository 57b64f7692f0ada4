using Memo.Common;
using System;
using System.Linq;
using Windows.UI.Popups;
using Windows.Storage;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage.Pickers;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Memo.Data;

// The Basic Page item template is documented at http://go.microsoft.com/fwlink/?LinkID=390556

namespace Memo
{
    /// <summary>
    /// A basic page that provides characteristics common to most applications.
    /// </summary>
    public sealed partial class AddEvents : Page
    {
        private NavigationHelper navigationHelper;
        private ObservableDictionary defaultViewModel = new ObservableDictionary();

        /// <summary>
        /// NavigationHelper is used on each page to aid in navigation and 
        /// process lifetime management
        /// </summary>
        public NavigationHelper NavigationHelper
        {
            get { return this.navigationHelper; }
        }

        /// <summary>
        /// This can be changed to a strongly typed view model.
        /// </summary>
        public ObservableDictionary DefaultViewModel
        {
            get { return this.defaultViewModel; }
        }


     
        /// <summary>
        /// The default icon path is used when no picture has been chosen.
        /// </summary>
        private string path= "Assets/appbar.calendar.png";
        public AddEvents()
        {
            this.InitializeComponent();
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += this.navigationHelper_LoadState;
            this.navigationHelper.SaveState += this.navigationHelper_SaveState;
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

        #region NavigationHelper registration

        /// <summary>
        /// The methods provided in this section are simply used to allow
        /// NavigationHelper to respond to the page's navigation methods.
        /// <para>
        /// Page specific logic should be placed in event handlers for the  
        /// <see cref="NavigationHelper.LoadState"/>
        /// and <see cref="NavigationHelper.SaveState"/>.
        /// The navigation parameter is available in the LoadState method 
        /// in addition to page state preserved during an earlier session.
        /// </para>
        /// </summary>
        /// <param name="e">Provides data for navigation methods and event
        /// handlers that cannot cancel the navigation request.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedFrom(e);
        }

        #endregion

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Frame is null when the page is not hosted in a frame, and then nothing happens.
            if (this.Frame != null)
                this.Frame.Navigate(typeof(MainPage));
        }

        private async void ImageClick(object sender, RoutedEventArgs e)
        {
            // Resetting first means a cancelled pick leaves the default icon path, even if a
            // picture was chosen before.
            path = "Assets/appbar.calendar.png";
            var picker = new FileOpenPicker();
            picker.FileTypeFilter.Add(".png");
            picker.FileTypeFilter.Add(".jpg");
            picker.FileTypeFilter.Add(".jpeg");
            picker.ViewMode = PickerViewMode.Thumbnail;
            picker.CommitButtonText = "Select picture for your event";
            picker.SuggestedStartLocation = PickerLocationId.PicturesLibrary;
            var file = await picker.PickSingleFileAsync();
            if (file != null)
            {
                var fileStream = await file.OpenAsync(FileAccessMode.Read);
                try
                {
                    var image = new BitmapImage();
                    // Decoding at 250 pixels keeps the bitmap small whatever the size of the
                    // source file.
                    image.DecodePixelHeight = 250;
                    image.DecodePixelWidth = 250;
                    await image.SetSourceAsync(fileStream);
                    selectedImage.Source = image;
                }
                finally
                {
                    if (fileStream != null)
                        fileStream.Dispose();
                }
                // Only the file name is stored, not the full path of the picked file.
                path = file.Name;

                // A name that is null or the text "null" falls back to the default icon.
                if (path == "null" || path == null)
                    path = "Assets/appbar.calendar.png";
            }

        }

        private async void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            // A fresh Guid gives every saved event its own id, even when all the fields match
            // another event.
            Event newEvent = new Event(
            Guid.NewGuid().ToString(),
            textBoxEventName.Text,
            textBoxEventPlace.Text,
            textBoxEventDescription.Text,
            Extensions.GetDateFromUI(datePickerStart, timePickerStartTime),
            Extensions.GetDateFromUI(datePickerEnd, timePickerEndTime),
            GetImagePath(selectedImage));
            await DataSourceForEvents.SaveEventToFile(newEvent);
            MessageDialog dialog = new MessageDialog("Event succesfully saved. Do you want to add additional event to Reminder?");
            UICommand addCommand = new UICommand("Add new Event");
            addCommand.Invoked = OkBtnClick;
            dialog.Commands.Add(addCommand);
            UICommand homeCommand = new UICommand("Return to Home Page");
            homeCommand.Invoked = cancelBtnClick;
            dialog.Commands.Add(homeCommand);
            // The page stays until the user picks a command, and each command navigates away.
            await dialog.ShowAsync();
        }
        private void cancelBtnClick(IUICommand command)
        {
            if (this.Frame != null)
                this.Frame.Navigate(typeof(MainPage));
        }
        /// <summary>
        /// Navigating to a new AddEvents gives an empty form rather than the values just saved.
        /// </summary>
        private void OkBtnClick(IUICommand command)
        {
            if (this.Frame != null)
                this.Frame.Navigate(typeof(AddEvents));
        }
        /// <summary>
        /// Returns the path set by ImageClick, or the default icon path until a picture is picked.
        /// </summary>
        private string GetImagePath(Image image)
        {
            return path;
        }
        private void textBoxEventName_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus clears only the placeholder, so text typed earlier stays when the user
            // returns to it.
            if (textBoxEventName.Text == "No Name")
                textBoxEventName.Text = "";
        }

        private void textBoxEventPlace_GotFocus(object sender, RoutedEventArgs e)
        {
            if (textBoxEventPlace.Text == "No Place")
                textBoxEventPlace.Text = "";
        }

        private void textBoxEventDescription_GotFocus(object sender, RoutedEventArgs e)
        {
            if (textBoxEventDescription.Text == "No Description")
                textBoxEventDescription.Text = "";
        }
        private void textBoxEventName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box empty puts placeholder text back, so that text is what gets saved
            // for a field left blank.
            if (textBoxEventName.Text.Length == 0)
                textBoxEventName.Text = "No Name";
        }

        private void textBoxEventPlace_LostFocus(object sender, RoutedEventArgs e)
        {
            if (textBoxEventPlace.Text.Length == 0)
                textBoxEventPlace.Text = "No Place";
        }

        private void textBoxEventDescription_LostFocus(object sender, RoutedEventArgs e)
        {
            if (textBoxEventDescription.Text.Length == 0)
                textBoxEventDescription.Text = "No Description";
        }

        private void pageRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Width 320 to 699 on a taller-than-wide window gives snapped (500x800), width above
            // 700 on a taller-than-wide window gives portrait (768x1024), and anything else gives
            // default (1366x768); width exactly 700, or below 320, also falls to default.
            if (e.NewSize.Width < 700 && e.NewSize.Height > e.NewSize.Width && e.NewSize.Width >= 320)
                VisualStateManager.GoToState(this, "snappedLayout", true);
            else
                if (e.NewSize.Width > 700 && e.NewSize.Height > e.NewSize.Width)
                    VisualStateManager.GoToState(this, "portraitLayout", true);
                else
                    VisualStateManager.GoToState(this, "defaultLayout", true);
        }
    }
}
