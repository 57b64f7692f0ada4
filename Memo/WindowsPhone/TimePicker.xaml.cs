/*
 * Provides an hour and minute picker built from combo boxes. The constructor binds the Hour and
 * Minute selections one-way to Time through converters taken from the control's resources. It
 * fills the lists with 0 to 23 and 0 to 59 and preselects the current hour. Time is set only when
 * the button click calls UpdateTime while both boxes have a selection, and a label then shows the
 * picked time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

// The User Control item template is documented at http://go.microsoft.com/fwlink/?LinkId=234236

namespace Memo
{
    public sealed partial class TimePicker : UserControl
    {

        /// <summary>
        /// Hours run 0 to 23 and minutes 0 to 59.
        /// </summary>
        int lastHour = 23, lastMinute = 59,
            lastSecond = 59;


        /// <summary>
        /// Null until the button is pressed with both boxes selected. Only its hour and minute
        /// vary; the calendar part is a fixed constant and the offset is local.
        /// </summary>
        public DateTimeOffset? Time { get; set; }



        public TimePicker()
        {
            this.InitializeComponent();
            SetHourAndMinuteAndSecondBinding();
            PopulateBoxesWithHours();
            PopulateBoxesWithMinutesAndSeconds();
            SetCurrentDateTime(Hour, Minute, Second);

        }

        private void SetHourAndMinuteAndSecondBinding()
        {
            Binding bindingHour = new Binding();
            bindingHour.Source = this;
            bindingHour.Mode = BindingMode.OneWay;
            bindingHour.Path = new PropertyPath("Time");
            bindingHour.Converter = Resources["hourConvertValue"] as IValueConverter;

            Binding bindingMinute = new Binding();
            bindingMinute.Source = this;
            bindingMinute.Mode = BindingMode.OneWay;
            bindingMinute.Path = new PropertyPath("Time");
            bindingMinute.Converter = Resources["minuteConvertValue"] as IValueConverter;

            Hour.SetBinding(ComboBox.SelectedItemProperty, bindingHour);
            Minute.SetBinding(ComboBox.SelectedItemProperty, bindingMinute);
        }

        private void SetCurrentDateTime(ComboBox hourBox, ComboBox minuteBox, ComboBox secondBox)
        {

            // Only the hour is preselected. The minute box starts empty, so UpdateTime sets
            // nothing until a minute is chosen.
            hourBox.SelectedItem = DateTime.Now.Hour;
            hourBox.SelectedValue = DateTime.Now.Hour;

        }


        private void PopulateBoxesWithHours()
        {

            List<int> hours = new List<int>();

            // The bounds are inclusive, so lastHour = 23 gives 24 entries.
            for (int i = 0; i <= lastHour; i++)
                hours.Add(i);

            Hour.ItemsSource = hours;
        }

        private void PopulateBoxesWithMinutesAndSeconds()
        {
            List<int> minutes = new List<int>();
            for (int i = 0; i <= lastMinute; i++)
                minutes.Add(i);

            Minute.ItemsSource = minutes;

        }

        private void butMod_Click(object sender, RoutedEventArgs e)
        {

            UpdateTime();

        }

        private void UpdateTime()
        {
            // If either box is empty, the click leaves Time and the label as they were.
            if (
                 (Hour.SelectedValue == null) ||
                 (Minute.SelectedValue == null)
             )
            {
            }
            else
            {
                int h = (int)Hour.SelectedValue;
                int m = (int)Minute.SelectedValue;
                // Seconds are zero and the calendar part never changes, so two picks differ only
                // in hour and minute.
                Time = new DateTimeOffset(new DateTime(2006, 4, 29, h, m, 0));
                // There is no padding: hour 9 with minute 5 shows as "9:5".
                lblSelectedTime.Text = Time.Value.Hour + ":" + Time.Value.Minute;

            }
        }
    }
}
