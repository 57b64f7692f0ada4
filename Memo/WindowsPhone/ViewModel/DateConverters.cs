using System;
using Windows.UI.Xaml.Data;

namespace Memo.ViewModel
{
    /// <summary>
    /// Gives one part of a picked DateTimeOffset? to the combo box bound to it; no date gives no
    /// selection. The bindings are one-way, so nothing is converted back.
    /// </summary>
    public abstract class DatePartConverter : IValueConverter
    {
        protected abstract int Part(DateTimeOffset date);

        public object Convert(object value, Type targetType, object parameter, string language)
        {
            var date = value as DateTimeOffset?;
            return date.HasValue ? (object)Part(date.Value) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }

    public class MonthConverter : DatePartConverter
    {
        protected override int Part(DateTimeOffset date) { return date.Month; }
    }

    public class DayConverter : DatePartConverter
    {
        protected override int Part(DateTimeOffset date) { return date.Day; }
    }

    public class HourConverter : DatePartConverter
    {
        protected override int Part(DateTimeOffset date) { return date.Hour; }
    }

    public class MinuteConverter : DatePartConverter
    {
        protected override int Part(DateTimeOffset date) { return date.Minute; }
    }
}
