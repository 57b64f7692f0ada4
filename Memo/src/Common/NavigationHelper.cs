using System;
using System.Collections.Generic;
using System.Windows.Input;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Memo.Common
{
    /// <summary>
    /// Hands a page's navigation on to its LoadState and SaveState handlers, and gives its back
    /// button the command that returns to the previous page.
    /// </summary>
    public class NavigationHelper
    {
        private Page Page { get; set; }

        public NavigationHelper(Page page)
        {
            this.Page = page;
            this.GoBackCommand = new RelayCommand(this.GoBack, this.CanGoBack);
        }

        public event EventHandler<LoadStateEventArgs> LoadState;
        public event EventHandler<SaveStateEventArgs> SaveState;

        /// <summary>Bound to the back button of each page.</summary>
        public ICommand GoBackCommand { get; private set; }

        public bool CanGoBack()
        {
            return this.Page.Frame != null && this.Page.Frame.CanGoBack;
        }

        public void GoBack()
        {
            if (this.CanGoBack())
                this.Page.Frame.GoBack();
        }

        /// <summary>
        /// No state is kept between sessions, so the page state is null on every visit.
        /// </summary>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            if (this.LoadState != null)
                this.LoadState(this, new LoadStateEventArgs(e.Parameter, null));
        }

        public void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (this.SaveState != null)
                this.SaveState(this, new SaveStateEventArgs(new Dictionary<string, object>()));
        }

        private sealed class RelayCommand : ICommand
        {
            private readonly Action execute;
            private readonly Func<bool> canExecute;

            public RelayCommand(Action execute, Func<bool> canExecute)
            {
                this.execute = execute;
                this.canExecute = canExecute;
            }

            public event EventHandler CanExecuteChanged;

            public bool CanExecute(object parameter) { return this.canExecute(); }

            public void Execute(object parameter) { this.execute(); }
        }
    }

    public class LoadStateEventArgs : EventArgs
    {
        public LoadStateEventArgs(object navigationParameter, Dictionary<string, object> pageState)
        {
            this.NavigationParameter = navigationParameter;
            this.PageState = pageState;
        }

        /// <summary>The parameter passed to Frame.Navigate when this page was requested.</summary>
        public object NavigationParameter { get; private set; }
        public Dictionary<string, object> PageState { get; private set; }
    }

    public class SaveStateEventArgs : EventArgs
    {
        public SaveStateEventArgs(Dictionary<string, object> pageState)
        {
            this.PageState = pageState;
        }

        public Dictionary<string, object> PageState { get; private set; }
    }
}
