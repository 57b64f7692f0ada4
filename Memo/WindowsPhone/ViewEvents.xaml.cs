/*
 * Lists the stored events. Each visit raises LoadState through NavigationHelper, and its handler
 * puts the stored list under the "Events" key of DefaultViewModel, which tells its bindings of the
 * change. A click opens the clicked event in ChangeEvent.
 */
using Memo.Common;
using Memo.Data;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Memo
{
    /// <summary>
    /// Lists the stored events; a click opens the event in ChangeEvent.
    /// </summary>
    public sealed partial class ViewEvents : Page
    {
        private NavigationHelper navigationHelper;
        private ObservableDictionary defaultViewModel = new ObservableDictionary();

        public ViewEvents()
        {
            this.InitializeComponent();
            navigationHelper = new NavigationHelper(this);
            // Subscribing here lets every navigation to the page reload the list, because
            // OnNavigatedTo below raises LoadState.
            navigationHelper.LoadState += navigationHelper_LoadState;
        }

        public ObservableDictionary DefaultViewModel
        {
            get { return this.defaultViewModel; }
        }

        /// <summary>
        /// With no stored file the list stays empty.
        /// </summary>
        private async void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
            GroupOfEvents events = await DataSourceForEvents.GetAllEventsAsGroupAsync();
            // A null group or null list leaves the "Events" entry unset.
            if (events != null && events.Events != null)
                DefaultViewModel["Events"] = events.Events;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedFrom(e);
        }

        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.Frame != null)
                this.Frame.Navigate(typeof(ChangeEvent), e.ClickedItem);
        }
    }
}
