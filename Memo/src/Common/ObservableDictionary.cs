using System.Collections.Generic;
using System.ComponentModel;

namespace Memo.Common
{
    /// <summary>
    /// A page's view model: a string-keyed map that tells bound views when an entry is set or the
    /// map is cleared.
    /// </summary>
    public class ObservableDictionary : Dictionary<string, object>, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public new object this[string key]
        {
            get { return base[key]; }
            set
            {
                base[key] = value;
                this.OnChanged(key);
            }
        }

        public new void Clear()
        {
            base.Clear();
            this.OnChanged(string.Empty);
        }

        private void OnChanged(string key)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(key));
        }
    }
}
