using System;
using System.IO;
using System.Reflection;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Background;
using Windows.ApplicationModel.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Memo.Tests
{
    /// <summary>
    /// Each test starts from an empty LocalState, with standard output (toasts, dialogs,
    /// navigation) captured, and drives the app on the UI thread as the host would.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;
        protected readonly string LocalState = Path.Combine(AppContext.BaseDirectory, "LocalState");

        protected AppTest()
        {
            if (Directory.Exists(LocalState))
                Directory.Delete(LocalState, true);
            Console.SetOut(output);
            Window.Current.Content = null;
        }

        public void Dispose() { Console.SetOut(console); }

        protected string Output { get { return output.ToString(); } }

        /// <summary>Runs the action as the UI thread does, until every handler it started is done.</summary>
        protected static void Ui(Action action)
        {
            CoreApplication.MainView.CoreWindow.Dispatcher.RunUntilIdle(action);
        }

        /// <summary>Calls the handler that the XAML names, as the host's event dispatch does.</summary>
        protected static void Raise(object target, string handler, object sender, object args)
        {
            MethodInfo method = target.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            Ui(() => method.Invoke(target, new[] { sender, args }));
        }

        /// <summary>Launches the app as the host does and returns the page that it shows.</summary>
        protected static MainPage Launch()
        {
            var app = new App();
            Ui(() => typeof(App).GetMethod("OnLaunched", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app, new object[] { new LaunchActivatedEventArgs() }));
            return (MainPage)((Frame)Window.Current.Content).Content;
        }

        protected static T Open<T>(object parameter = null) where T : Page
        {
            var frame = new Frame();
            Ui(() => frame.Navigate(typeof(T), parameter));
            return (T)frame.Content;
        }

        protected static T Find<T>(FrameworkElement element, string name)
        {
            return (T)element.FindName(name);
        }

        protected sealed class TaskInstance : IBackgroundTaskInstance
        {
            public BackgroundTaskDeferral GetDeferral() { return new BackgroundTaskDeferral(); }
        }
    }
}
