using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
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
using Memo.Common;
using Memo.Data;
using Memo.ViewModel;

// The Blank Page item template is documented at http://go.microsoft.com/fwlink/?LinkId=234238

namespace Memo
{
    public sealed partial class AddEvents : Page
    {
        private NavigationHelper navigationHelper;
        private ObservableDictionary defaultViewModel = new ObservableDictionary();

        public AddEvents()
        {
            this.InitializeComponent();
            navigationHelper = new NavigationHelper(this);
            navigationHelper.LoadState += navigationHelper_LoadState;
            navigationHelper.SaveState += navigationHelper_SaveState;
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
        /// Populates the page with content passed during navigation. Any saved state is also
        /// provided when recreating a page from a prior session.
        /// </summary>
        /// <param name="sender">
        /// The source of the event; typically <see cref="NavigationHelper"/>
        /// </param>
        /// <param name="e">Event data that provides both the navigation parameter passed to
        /// <see cref="Frame.Navigate(Type, Object)"/> when this page was initially requested and
        /// a dictionary of state preserved by this page during an earlier
        /// session. The state will be null the first time a page is visited.</param>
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
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedFrom(e);
        }

        #endregion

        /// <summary>
        /// Validates the form, builds one comma-separated record and hands it to storage; on
        /// success it returns to the main page.
        /// </summary>
        private async void buttonClick(object sender, RoutedEventArgs e)
        {
            // The empty checks run first so the record below never holds a blank name or
            // description.
            if (
                 string.IsNullOrWhiteSpace(Name.Text) ||
                 string.IsNullOrWhiteSpace(Description.Text) ||
                 CalendarEvent.Date == null ||
                 CalendarEvent.Time == null
             )
            {
                var dialog = new MessageDialog("Введите все поля!");
                await dialog.ShowAsync();
            }
            else
            {
                // An empty location becomes "#", so that field is never empty and its slot in the
                // comma-separated record stays filled.
                if(Location.Text.Trim() == "")
                    Location.Text = "#";

                // Field order is name, description, location, month, day, year, hour, minutes;
                // WriteDataInMemoAsync and CheckPastDate read them by these positions, so
                // reordering here breaks both. A comma typed into a text field is stored as ";",
                // so it cannot shift the later fields. The time is stored as chosen; the reminder
                // comes timeBeforeShow minutes before it.
                string record = Name.Text.Trim().Replace(',', ';') + "," + Description.Text.Trim().Replace(',', ';') + "," + Location.Text.Trim().Replace(',', ';') + "," +
                                CalendarEvent.Date.Value.Month.ToString() + "," + CalendarEvent.Date.Value.Day.ToString() + "," +
                                CalendarEvent.Date.Value.Year.ToString() + "," + CalendarEvent.Time.Value.Hours.ToString() + "," + CalendarEvent.Time.Value.Minutes.ToString() + ",";
                // False means the chosen date is earlier than today; nothing is written in that
                // case.
                if (!await Extensions.WriteDataInMemoAsync(record))
                {
                    var dialog = new MessageDialog("Дата уже проходила!");
                    await dialog.ShowAsync();
                }
                else
                {
                    // Frame is null when the page is not hosted in one, so navigation is skipped
                    // then.
                    if (this.Frame != null)
                        this.Frame.Navigate(typeof(MainPage));
                }
            }
        }
    }
}
