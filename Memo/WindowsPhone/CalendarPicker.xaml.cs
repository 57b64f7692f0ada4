/*
 * Provides a month, day and year picker built from three combo boxes, plus a formatter that turns
 * month numbers into month names. The constructor binds the Month and Day selections one-way to
 * Date through converters taken from the control's resources. It then fills the month and year
 * lists, selects today and builds the day list. The selection handlers rebuild the day list when
 * the month or year changes. They also recompute Date from the three selections, setting it to
 * null when the day does not exist in that month, and show the day count and weekday in labels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using System.Globalization;

namespace Memo
{
    /// <summary>
    /// Answers as its own ICustomFormatter and hands every other format type to the ru-RU culture,
    /// so only custom formatting is changed.
    /// </summary>
    public class MonthFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : new CultureInfo("ru-RU").GetFormat(formatType);
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // arg must be a boxed int, or the unboxing cast throws InvalidCastException. The
            // numbers 1 to 12 map to a month name, and anything else, such as 0 or 13, gives an
            // empty string.
            int number = (int)arg;
            if (number == 1)
            {
                return "Январь";
            }
            else if (number == 2)
            {
                return "Февраль";
            }
            else if (number == 3)
            {
                return "Март";
            }
            else if (number == 4)
            {
                return "Апрель";
            }
            else if (number == 5)
            {
                return "Май";
            }
            else if (number == 6)
            {
                return "Июнь";
            }
            else if (number == 7)
            {
                return "Июль";
            }
            else if (number == 8)
            {
                return "Август";
            }
            else if (number == 9)
            {
                return "Сентябрь";
            }
            else if (number == 10)
            {
                return "Октябрь";
            }
            else if (number == 11)
            {
                return "Ноябрь";
            }
            else if (number == 12)
            {
                return "Декабрь";
            }
            else
            {
                return "";
            }
        }
    }

    public sealed partial class CalendarPicker : UserControl
    {
        /// <summary>
        /// Order matters: the bindings are set first, the months and years are listed before the
        /// current date is selected among them, and the day list is built from the month already
        /// selected.
        /// </summary>
        public CalendarPicker()
        {
            this.InitializeComponent();
            SetMonthAndDayBinding();
            PopulateBoxesWithMonth();
            PopulateBoxesWithYears();
            SetCurrentDateTime(Month, Day, Year);
            PopulateBoxesWithDays(Month.SelectedItem);
        }

        /// <summary>
        /// Null while any box has no selection or while the chosen day is past the end of the
        /// month. Only CalculateDayOfWeek sets it.
        /// </summary>
        public DateTimeOffset? Date { get; set; }

        private void SetCurrentDateTime(ComboBox monthBox, ComboBox dayBox, ComboBox yearBox)
        {
            // The boxes hold plain ints, so the month set by item and the year and day set by
            // value all refer to the same numbers the lists contain.
            monthBox.SelectedItem = DateTime.Now.Month;
            monthBox.SelectedValue = DateTime.Now.Month;
            yearBox.SelectedValue = DateTime.Now.Year;
            dayBox.SelectedValue = DateTime.Now.Day;
        }

        public void SetMonthAndDayBinding()
        {
            Binding bindingMonth = new Binding();
            bindingMonth.Source = this;
            bindingMonth.Mode = BindingMode.OneWay;
            bindingMonth.Path = new PropertyPath("Date");
            // Both bindings read Date and differ only in the converter they take from the
            // control's resources.
            bindingMonth.Converter = Resources["monthConvertValue"] as IValueConverter;

            Binding bindingDay = new Binding();
            bindingDay.Source = this;
            bindingDay.Mode = BindingMode.OneWay;
            bindingDay.Path = new PropertyPath("Date");
            bindingDay.Converter = Resources["dayConvertValue"] as IValueConverter;

            Month.SetBinding(ComboBox.SelectedItemProperty, bindingMonth);
            Day.SetBinding(ComboBox.SelectedItemProperty, bindingDay);
        }

        public void PopulateBoxesWithMonth()
        {
            List<int> months = new List<int>();

            // Months are the ints 1 to 12, so this box's SelectedItem and SelectedValue are month
            // numbers.
            for (int i = 1; i <= 12; i++)
            {
                months.Add(i);
            }
            Month.ItemsSource = months;
        }

        public void PopulateBoxesWithDays(object month)
        {
            // Date and the weekday are recomputed from the current selections before the day list
            // is replaced. The (int)month cast below throws if no month is selected.
            CalculateDayOfWeek();
            List<int> days = new List<int>();
            // The day count comes from the selected year, or the current one while none is
            // selected, so February lists 29 days in a leap year.
            for (int i = 1; i <= DateTime.DaysInMonth((int?)Year.SelectedValue ?? DateTime.Now.Year, (int)month); i++)
            {
                days.Add(i);
            }
            Day.ItemsSource = days;
        }

        public void PopulateBoxesWithYears()
        {
            List<int> years = new List<int>();
            // Six years are offered, from the current year through five years ahead, so no earlier
            // year can be picked.
            for (int i = DateTime.Now.Year; i <= DateTime.Now.Year + 5; i++)
                years.Add(i);

            Year.ItemsSource = years;
        }

        private void updateBoth_Click(object sender, RoutedEventArgs e)
        {
            // Refreshes both labels on demand from the current selections.
            SelectedMonthLabel.Text = CalculateMonthChange(Month.SelectedItem);
            SelectedDayLabel.Text = CalculateDayOfWeek();
        }

        private string CalculateMonthChange(object selectedItem)
        {
            int month = (int)selectedItem;
            // Also uses the selected year, so February's count follows its leap status.
            int amountOfDays = DateTime.DaysInMonth((int?)Year.SelectedValue ?? DateTime.Now.Year, month);

            // Example: month 4 gives "30 days, ".
            return amountOfDays.ToString() + " days, ";
        }

        private string CalculateDayOfWeek()
        {

            // If any box is empty, Date keeps its previous value and the label gets empty text.
            if (
                 (Year.SelectedValue == null) ||
                 (Month.SelectedValue == null) ||
                 (Day.SelectedValue == null)
             )
            {
                return "";
            }
            else
            {
                int year = (int)Year.SelectedValue;
                int month = (int)Month.SelectedValue;
                int day = (int)Day.SelectedValue;

                // A day that the selected month lacks, e.g. 31 after switching to a 30-day month,
                // leaves no date until another day is chosen.
                if (day > DateTime.DaysInMonth(year, month))
                {
                    Date = null;
                    return "";
                }
                // Midnight of the chosen day. The DateTime has unspecified kind, so the offset is
                // taken from the local time zone.
                Date = new DateTimeOffset(new DateTime(year, month, day));
                // DayOfWeek.ToString gives the enum name, such as "Monday".
                return Date.Value.DayOfWeek.ToString();
            }
        }

        private void Month_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems[0] is the newly picked month. The day list is rebuilt for it so the count
            // of days matches that month.
            SelectedMonthLabel.Text = CalculateMonthChange(e.AddedItems[0]);
            PopulateBoxesWithDays(e.AddedItems[0]);
        }

        private void Day_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedDayLabel.Text = CalculateDayOfWeek();

        }

        private void Year_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A year change can change February's length, so the day list is rebuilt before the
            // weekday is recomputed.
            PopulateBoxesWithDays(Month.SelectedItem);
            SelectedDayLabel.Text = CalculateDayOfWeek();
        }

    }
}
