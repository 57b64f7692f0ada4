using System;
using System.IO;
using System.Reflection;
using Windows.ApplicationModel.Background;
using Windows.ApplicationModel.Core;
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
            Windows.UI.Xaml.Window.Current.Content = null;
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

        protected sealed class TaskInstance : IBackgroundTaskInstance
        {
            public BackgroundTaskDeferral GetDeferral() { return new BackgroundTaskDeferral(); }
        }
    }
}
