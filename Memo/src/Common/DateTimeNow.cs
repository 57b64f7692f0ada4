using System.ComponentModel;

namespace Memo.Common
{
    /// <summary>
    /// MainPage's clock: the current date and time as text, telling its view of each change.
    /// </summary>
    public class DateTimeNow : INotifyPropertyChanged
    {
        private string currentDateTimeNow;

        public event PropertyChangedEventHandler PropertyChanged;

        public string CurrentDateTimeNow
        {
            get { return this.currentDateTimeNow; }
            set
            {
                this.currentDateTimeNow = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("CurrentDateTimeNow"));
            }
        }
    }
}
