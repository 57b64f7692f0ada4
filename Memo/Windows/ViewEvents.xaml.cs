/*
 * Searches the stored events and lets the user open one for editing. On a search click the page
 * loads the whole event collection and filters it by the field chosen in comboBoxParameter. Name,
 * Description and Place use a case-insensitive substring match, and Start time compares
 * comma-separated start strings. The matches go under the "Events" key of DefaultViewModel, and
 * clicking a result navigates to ChangeEvent with that Event as the parameter. The other handlers
 * size the result list from the window bounds and show or hide the input controls, and the
 * vertical flag they set decides whether the results caption appears on the next search.
 */
using Memo.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Collections.ObjectModel;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Memo.Common;

// The Basic Page item template is documented at http://go.microsoft.com/fwlink/?LinkID=390556

namespace Memo
{
    /// <summary>
    /// A basic page that provides characteristics common to most applications.
    /// </summary>
    public sealed partial class ViewEvents : Page
    {
        private NavigationHelper navigationHelper;
        private ObservableDictionary defaultViewModel = new ObservableDictionary();
        /// <summary>
        /// Set to true by the wide portrait layout and to false by the default layout;
        /// showSelectedBySearch shows resultBoxCaption only while this is false.
        /// </summary>
        private bool vertical;
        
        /// <summary>
        /// This can be changed to a strongly typed view model.
        /// </summary>
        public ObservableDictionary DefaultViewModel
        {
            get { return this.defaultViewModel; }
        }

        /// <summary>
        /// NavigationHelper is used on each page to aid in navigation and 
        /// process lifetime management
        /// </summary>
        public NavigationHelper NavigationHelper
        {
            get { return this.navigationHelper; }
        }

        public ViewEvents()
        {
            this.InitializeComponent();
            // LoadState and SaveState are raised through this helper, which the OnNavigatedTo and
            // OnNavigatedFrom overrides below feed.
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += navigationHelper_LoadState;
            this.navigationHelper.SaveState += navigationHelper_SaveState;

        }

        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
            // Clearing here means results from an earlier visit are not shown when the page is
            // reached again.
            DefaultViewModel.Clear();
            // Hidden first; SetupGridSearch shows it again only when the window is wider than 320.
            resultBoxCaption.Visibility = Visibility.Collapsed;

            SetupGridSearch();

        }

        /// <summary>
        /// The three checks run in order and later ones overwrite earlier sizes. For a 400x700
        /// window the first sets height 510 and width -20, the second is skipped, and the third
        /// sets height 500 and width 360. For 600x1000 the second overrides the first, giving width
        /// 440, height 600 and vertical true. Below a width of 320 no branch runs and the XAML
        /// sizes stay.
        /// </summary>
        private void SetupGridSearch()
        {
            Rect window = Window.Current.Bounds;
            double height = window.Height, width = window.Width;

            if (width > 320)
            {
                searchedResult.Height = height - 190;
                searchedResult.Width = width - 420;
                vertical = false;
                resultBoxCaption.Visibility = Visibility.Visible;

            }

            // Portrait and wider than 500: caption hidden because the list sits below the inputs.
            if (width > 500 && height > width)
            {
                vertical = true;
                resultBoxCaption.Visibility = Visibility.Collapsed;
                searchedResult.Width = width - 160;
                searchedResult.Height = height - 400;
            }

            // Narrow portrait layout: only the sizes change, so vertical and the caption keep what
            // the first branch set.
            if (width < 500 && height > width && width >= 320)
            {
                searchedResult.Height = height - 200;
                searchedResult.Width = width - 40;
            }

        }

        /// <summary>
        /// Nothing is saved, and LoadState clears the view model, so search results never survive
        /// navigation.
        /// </summary>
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
        /// <param name="e">Event data that describes how this page was reached.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedFrom(e);
        }

        #endregion

        /// <summary>
        /// The cast assumes every list item is an Event and throws InvalidCastException otherwise;
        /// the Event itself is the parameter ChangeEvent receives.
        /// </summary>
        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            Memo.Data.Event itemView = (Memo.Data.Event)e.ClickedItem;
            if (Frame != null)
            {
                this.Frame.Navigate(typeof(ChangeEvent), itemView);
            }
        }

        /// <summary>
        /// Loads all events, keeps those matching the chosen field and input, then publishes them
        /// or shows noResultFound. Each branch adds matches in collection order.
        /// </summary>
        private async void showSelectedBySearch(object sender, RoutedEventArgs e)
        {
            noResultFound.Visibility = Visibility.Collapsed;
            // Reset on every search so an earlier empty-query message does not linger.
            noResultFound.Text = "No events found";
            if (!vertical)
            {
                resultBoxCaption.Visibility = Visibility.Visible;
                }
       
            var eventsCollection = new ObservableCollection<Memo.Data.Event>();
            // The empty collection only supplies the receiver for the extension call and is
            // replaced by its result.
            eventsCollection = await eventsCollection.ReadFromJsonFileAsync();

            ObservableCollection<Memo.Data.Event> resultCollection = new ObservableCollection<Memo.Data.Event>();

            try
            {
                // With nothing selected SelectionBoxItem is null, so ToString throws and control
                // jumps to the catch below.
                switch (comboBoxParameter.SelectionBoxItem.ToString())
                    {
                    case "Name":
                        foreach (Memo.Data.Event item in eventsCollection)
                        {
                        // Both sides are trimmed and upper-cased, so a query " tea " matches "Team
                        // meeting". An empty query matches every event, because any string
                        // contains "".
                        if (item.Name.Trim().ToUpper().Contains(searchRequestTextBox.Text.Trim().ToUpper()))
                        {
                            resultCollection.Add(item);
                        }
                    }
                    break;
                    case "Description":
                        foreach (Memo.Data.Event item in eventsCollection)
                        {
                        if (item.Description.Trim().ToUpper().Contains(searchRequestTextBox.Text.Trim().ToUpper()))
                        {
                            resultCollection.Add(item);
                        }
                    }
                    break;

                    case "Place":
                        foreach (Memo.Data.Event item in eventsCollection)
                        {
                        if (item.Place.Trim().ToUpper().Contains(searchRequestTextBox.Text.Trim().ToUpper()))
                        {
                            resultCollection.Add(item);
                        }
                    }
                    break;

                    case "Start time":
                    // IsChecked is bool?, so comparing with true treats an indeterminate (null)
                    // state as unchecked.
                    if (rbExactly.IsChecked == true)
                        {
                            if (rbOnlyDate.IsChecked == true)
                            {
                                foreach (Memo.Data.Event item in eventsCollection)
                                {
                                    // The picker value is read again for every item rather than
                                    // once before the loop.
                                    if (DateOnlyCheck(datePickerSearch.GetDateFromUI(timePickerSearch), item.Start))
                                    {
                                        resultCollection.Add(item);
                                    }
                                }
                            }

                            // full date

                            if (rbDateTime.IsChecked == true)
                            {
                                foreach (Memo.Data.Event item in eventsCollection)
                                {
                                    if (ExactlyCheck(datePickerSearch.GetDateFromUI(timePickerSearch), item.Start))
                                    {
                                        resultCollection.Add(item);
                                    }
                                }

                            }
                        }

                            // Checked independently of the rbExactly branch, inside the same Start
                            // time case.
                            if (rbFromTillNow.IsChecked == true)
                            {
                                foreach (Memo.Data.Event item in eventsCollection)
                                {
                                if (DateComparer(datePickerSearch.GetDateFromUI(timePickerSearch), item.Start))
                                {
                                    resultCollection.Add(item);
                                }
                            }
                        }
                        break;
                    }
            }

            catch (NullReferenceException)
            {
                // After this the result list is empty, so the code below also makes this message
                // visible.
                noResultFound.Text = "Empty query - select what to search and add parameter";
                noResultFound.Visibility = Visibility.Visible;
            }

            // Cleared before a new result is set so an empty search leaves no old results on
            // screen.
            DefaultViewModel.Clear();

            if (resultCollection.Count > 0)
            {
                DefaultViewModel["Events"] = resultCollection;

            }

            else
            {
                noResultFound.Visibility = Visibility.Visible;
            }

        }
        /// <summary>
        /// Compares fields 2, 0 and 1 as integers and ignores any others, so "5,12,30,9,0" and
        /// "05,12,30,18,45" match. Each string needs at least three numeric fields, or Split
        /// indexing or Int32.Parse throws.
        /// </summary>
        bool DateOnlyCheck (string dateToCompare, string dateWithCompare)
        {
            List<string> picked = dateToCompare.Split(',').ToList();

            List<string> start = dateWithCompare.Split(',').ToList();
            if (Int32.Parse(picked[2]) == Int32.Parse(start[2]) && Int32.Parse(picked[0]) == Int32.Parse(start[0]) && Int32.Parse(picked[1]) == Int32.Parse(start[1]))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Like DateOnlyCheck, but fields 3 and 4 must also match, so "1,2,3,4,5" and
        /// "1,2,3,4,6" do not. Each string needs five numeric fields.
        /// </summary>
        bool ExactlyCheck(string dateToCompare, string dateWithCompare)
        {
            List<string> picked = dateToCompare.Split(',').ToList();

            List<string> start = dateWithCompare.Split(',').ToList();
            // Int32.Parse throws FormatException on a non-numeric field, and nothing in this
            // method catches it.
            if (Int32.Parse(picked[2]) == Int32.Parse(start[2]) && Int32.Parse(picked[0]) == Int32.Parse(start[0]) && Int32.Parse(picked[1]) == Int32.Parse(start[1]) && Int32.Parse(picked[3]) == Int32.Parse(start[3]) && Int32.Parse(picked[4]) == Int32.Parse(start[4]))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true when dateToCompare is not later than dateWithCompare, comparing the integer
        /// fields in the order 2, 0, 1, 3, 4 and deciding at the first field that differs. Example:
        /// picked "3,1,7,0,0" against start "3,1,7,0,5" has equal fields 2, 0, 1 and 3, then 0 &lt;
        /// 5, so it is true. Reversed, 5 &gt; 0 gives false.
        /// </summary>
        bool DateComparer (string dateToCompare, string dateWithCompare)
        {
            List<string> picked = dateToCompare.Split(',').ToList();

            List<string> start = dateWithCompare.Split(',').ToList();
            if (Int32.Parse(picked[2]) < Int32.Parse(start[2]))
            {
                return true;
            }
            else if (Int32.Parse(picked[2]) == Int32.Parse(start[2]))
            {
                if (Int32.Parse(picked[0]) < Int32.Parse(start[0]))
                {
                    return true;
                }
                else if (Int32.Parse(picked[0]) == Int32.Parse(start[0]))
                {
                    if (Int32.Parse(picked[1]) < Int32.Parse(start[1]))
                    {
                        return true;
                    }
                    else if (Int32.Parse(picked[1]) == Int32.Parse(start[1]))
                    {
                        if (Int32.Parse(picked[3]) < Int32.Parse(start[3]))
                        {
                            return true;
                        }
                        else if (Int32.Parse(picked[3]) == Int32.Parse(start[3]))
                        {
                            if (Int32.Parse(picked[4]) < Int32.Parse(start[4]))
                            {
                                return true;
                            }
                            else if (Int32.Parse(picked[4]) == Int32.Parse(start[4]))
                            {
                                // All five fields equal counts as a match, so the lower bound of
                                // the range is inclusive.
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Together with LostFocus this acts as a placeholder. Focus clears only the placeholder,
        /// not a query the user typed.
        /// </summary>
        private void searchRequestTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (searchRequestTextBox.Text == "Enter search request:")
                searchRequestTextBox.Text="";
        }

        /// <summary>
        /// Shows the text box for Name, Place or Description and the date, time and radio controls
        /// for Start time. It then moves the search button down to clear whichever controls are
        /// visible: top margin 55, 160, or 10 for an empty selection.
        /// </summary>
        private void comboBoxParameter_DropDownClosed(object sender, object e)
        {
            try
            {
                // Evaluated on every close, so the layout follows the last selection made.
                if (comboBoxParameter.SelectionBoxItem.ToString() == "Name" || comboBoxParameter.SelectionBoxItem.ToString()=="Place" || comboBoxParameter.SelectionBoxItem.ToString()=="Description")
                {
                    searchRequestTextBox.Visibility = Visibility.Visible;
                    this.datePickerSearch.Visibility = Visibility.Collapsed;
                    this.timePickerSearch.Visibility = Visibility.Collapsed;
                    this.radioButton.Visibility = Visibility.Collapsed;
                    this.detaildedView.Visibility = Visibility.Collapsed;
                    // Thickness is a struct, so the margin is copied, changed and assigned back;
                    // changing searchButton.Margin.Top directly would not compile.
                    Thickness margin = searchButton.Margin;
                    margin.Top = 55;
                    searchButton.Margin = margin;
                }

                if (comboBoxParameter.SelectionBoxItem.ToString() == "Start time")
                {
                    searchRequestTextBox.Visibility = Visibility.Collapsed;
                    this.datePickerSearch.Visibility = Visibility.Visible;
                    this.timePickerSearch.Visibility = Visibility.Visible;
                    this.radioButton.Visibility = Visibility.Visible;
                    this.detaildedView.Visibility = Visibility.Collapsed;
                    Thickness margin = searchButton.Margin;
                    margin.Top = 160;
                    searchButton.Margin = margin;
                }

                if (comboBoxParameter.SelectionBoxItem.ToString() == "")
                {
                    searchRequestTextBox.Visibility = Visibility.Collapsed;
                    this.datePickerSearch.Visibility = Visibility.Collapsed;
                    this.timePickerSearch.Visibility = Visibility.Collapsed;
                    this.radioButton.Visibility = Visibility.Collapsed;
                    this.detaildedView.Visibility = Visibility.Collapsed;
                    Thickness margin = searchButton.Margin;
                    margin.Top = 10;
                    searchButton.Margin = margin;
                }
            }
            catch (NullReferenceException)
            {
            }

        }

        /// <summary>
        /// Shows the extra options for an exact match and pushes the search button down to 240 to
        /// make room for them.
        /// </summary>
        private void rbExactly_Checked(object sender, RoutedEventArgs e)
        {

            if (rbExactly.IsChecked == true)
            {
                this.detaildedView.Visibility = Visibility.Visible;
                Thickness margin = searchButton.Margin;
                margin.Top = 240;
                searchButton.Margin = margin;
                Rect window = Window.Current.Bounds;
                double height = window.Height, width = window.Width;
                // Only in portrait is the list shortened, because there it sits below the inputs.
                if (height > width)
                {
                    searchedResult.Height = height - 550;
                }
            }
        }

        private void rbExactly_Unchecked(object sender, RoutedEventArgs e)
        {
            if (rbExactly.IsChecked == false)
            { 
                this.detaildedView.Visibility = Visibility.Collapsed;
                Thickness margin = searchButton.Margin;
                margin.Top = 160;
                searchButton.Margin = margin;
                Rect window = Window.Current.Bounds;
                double height = window.Height, width = window.Width;
                if (height > width)
                {
                    // Restores the portrait heights that SetupGridSearch uses: a window 400 wide
                    // gets height minus 200, and one 600 wide gets height minus 400.
                    searchedResult.Height = height - (width < 500 ? 200 : 400);
                }
            }
        }

        private void searchRequestTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only an empty box gets the placeholder back; whitespace the user typed is kept.
            if (searchRequestTextBox.Text.Length == 0)
            {
                searchRequestTextBox.Text = "Enter search request:";
            }
        }

        /// <summary>
        /// Mirrors SetupGridSearch on every resize and also switches the visual state. Portrait
        /// windows at least 320 and under 500 wide, or wider than 500, get portraitLayout;
        /// everything else, including a portrait window exactly 500 wide, gets defaultLayout.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width < 500 && e.NewSize.Height > e.NewSize.Width && e.NewSize.Width >= 320)
            {
                // In the narrow portrait case vertical and the caption are left as they were.
                VisualStateManager.GoToState(this, "portraitLayout", true);
                searchedResult.Height = e.NewSize.Height - 200;
                searchedResult.Width = e.NewSize.Width - 40;
            }
            else
            {
                if (e.NewSize.Width > 500 && e.NewSize.Height > e.NewSize.Width)
                {
                    VisualStateManager.GoToState(this, "portraitLayout", true);
                    vertical = true;
                    resultBoxCaption.Visibility = Visibility.Collapsed;
                    searchedResult.Width = e.NewSize.Width - 160;
                    searchedResult.Height = e.NewSize.Height - 400;
                }
                else
                {
                    // For a 1280x800 window the list becomes 860 wide and 610 high.
                    VisualStateManager.GoToState(this, "defaultLayout", true);
                    searchedResult.Height = e.NewSize.Height - 190;
                    searchedResult.Width = e.NewSize.Width - 420;
                    vertical = false;
                    resultBoxCaption.Visibility = Visibility.Visible;
                }
            }
        }

    }
}
