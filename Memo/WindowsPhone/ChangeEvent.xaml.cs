using Memo.Common;
using Memo.Data;
using Memo.ViewModel;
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

// The Blank Page item template is documented at http://go.microsoft.com/fwlink/?LinkId=234238

namespace Memo
{
    public sealed partial class ChangeEvent : Page
    {
        private NavigationHelper navigationHelper;
        private ObservableDictionary defaultViewModel = new ObservableDictionary();
        private Event currentEvent;

        public ChangeEvent()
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
            // The parameter is the Event clicked or selected on MainPage; without it currentEvent
            // stays null.
            if (e.NavigationParameter != null)
            {
                currentEvent = (Event)e.NavigationParameter;
                DateHolder.Date = currentEvent.date;
                // The time control receives the event date plus its stored offset, so the hour and
                // minute shown come from show_time.
                TimeHolder.Time = currentEvent.date + currentEvent.show_time;
                Name.Text = currentEvent.Name;
                Description.Text = currentEvent.Description;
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
        /// Copies the edited fields back onto the same Event object and saves it, replacing the
        /// stored entry with the same UniqueId.
        /// </summary>
        private async void buttonClick(object sender, RoutedEventArgs e)
        {
            if (
                 string.IsNullOrWhiteSpace(Name.Text) ||
                 string.IsNullOrWhiteSpace(Description.Text) ||
                 DateHolder.Date == null ||
                 TimeHolder.Time == null
             )
            {
                var dialog = new MessageDialog("Введите все поля!");
                await dialog.ShowAsync();
            }
            else
            {
                // Only the time of day is kept from the time control; its date part is ignored.
                currentEvent.show_time = TimeHolder.Time.Value.TimeOfDay;
                // The date is stored as picked, as AddEvents stores it, so an edited event keeps
                // exactly the minute chosen here.
                currentEvent.date = DateHolder.Date;
                currentEvent.Name = Name.Text;
                currentEvent.Description = Description.Text;
                await Extensions.ChangeEventAsync(currentEvent);
                if (this.Frame != null)
                    this.Frame.Navigate(typeof(MainPage));
            }
        }
    }
}
