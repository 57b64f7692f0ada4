// A stand-in for the Windows Runtime's app model: background-task registration, the core
// window's dispatcher (the UI thread's message loop) and the launch and suspend arguments.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Windows.ApplicationModel.Background
{
    public interface IBackgroundTask
    {
        void Run(IBackgroundTaskInstance taskInstance);
    }

    public interface IBackgroundTaskInstance
    {
        BackgroundTaskDeferral GetDeferral();
    }

    public sealed class BackgroundTaskDeferral
    {
        public void Complete() { }
    }

    public enum SystemTriggerType { Invalid, SmsReceived, UserPresent, UserAway, NetworkStateChange, ControlChannelReset, InternetAvailable, SessionConnected, ServicingComplete, LockScreenApplicationAdded, LockScreenApplicationRemoved, TimeZoneChange, OnlineIdConnectedStateChange }

    public interface IBackgroundTrigger { }

    public sealed class SystemTrigger : IBackgroundTrigger
    {
        public SystemTrigger(SystemTriggerType triggerType, bool oneShot) { TriggerType = triggerType; OneShot = oneShot; }
        public SystemTriggerType TriggerType { get; private set; }
        public bool OneShot { get; private set; }
    }

    public interface IBackgroundTaskRegistration
    {
        Guid TaskId { get; }
        string Name { get; }
    }

    public sealed class BackgroundTaskRegistration : IBackgroundTaskRegistration
    {
        private static readonly Dictionary<Guid, IBackgroundTaskRegistration> allTasks = new Dictionary<Guid, IBackgroundTaskRegistration>();
        public static IReadOnlyDictionary<Guid, IBackgroundTaskRegistration> AllTasks { get { return allTasks; } }

        public Guid TaskId { get; private set; }
        public string Name { get; private set; }
        public string TaskEntryPoint { get; private set; }
        public IBackgroundTrigger Trigger { get; private set; }

        internal static BackgroundTaskRegistration Add(string name, string entryPoint, IBackgroundTrigger trigger)
        {
            var registration = new BackgroundTaskRegistration { TaskId = Guid.NewGuid(), Name = name, TaskEntryPoint = entryPoint, Trigger = trigger };
            allTasks.Add(registration.TaskId, registration);
            return registration;
        }

        /// <summary>
        /// The host's part: runs every task registered with this system trigger once, resolving
        /// its entry point in the app's own assembly or in the assembly that its namespace names.
        /// </summary>
        internal static void RunTriggered(SystemTriggerType type)
        {
            foreach (BackgroundTaskRegistration registration in allTasks.Values.Cast<BackgroundTaskRegistration>().ToList())
            {
                var trigger = registration.Trigger as SystemTrigger;
                if (trigger == null || trigger.TriggerType != type)
                    continue;
                string entryPoint = registration.TaskEntryPoint;
                Type taskType = Assembly.GetEntryAssembly().GetType(entryPoint)
                    ?? Assembly.Load(entryPoint.Substring(0, entryPoint.LastIndexOf('.'))).GetType(entryPoint, true);
                var task = (IBackgroundTask)Activator.CreateInstance(taskType);
                CoreDispatcher.Main.RunUntilIdle(() => task.Run(new Instance()));
            }
        }

        private sealed class Instance : IBackgroundTaskInstance
        {
            public BackgroundTaskDeferral GetDeferral() { return new BackgroundTaskDeferral(); }
        }
    }

    public sealed class BackgroundTaskBuilder
    {
        private IBackgroundTrigger trigger;
        public string Name { get; set; }
        public string TaskEntryPoint { get; set; }
        public void SetTrigger(IBackgroundTrigger trigger) { this.trigger = trigger; }
        public BackgroundTaskRegistration Register() { return BackgroundTaskRegistration.Add(Name, TaskEntryPoint, trigger); }
    }
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Idle = -2, Low = -1, Normal = 0, High = 1 }
    public delegate void DispatchedHandler();

    public sealed class CoreWindow
    {
        public CoreDispatcher Dispatcher { get { return CoreDispatcher.Main; } }
    }

    /// <summary>
    /// The UI thread's message loop: a synchronization context that runs what is posted to it on
    /// the thread that pumps it, and counts the async void handlers still running.
    /// </summary>
    public sealed class CoreDispatcher : SynchronizationContext
    {
        internal static readonly CoreDispatcher Main = new CoreDispatcher();
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private int operations;

        private CoreDispatcher() { }

        /// <summary>Runs the handler at once, on the calling thread.</summary>
        public Task RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            agileCallback();
            return Task.CompletedTask;
        }

        public override void Post(SendOrPostCallback d, object state) { queue.Add(() => d(state)); }
        public override void OperationStarted() { Interlocked.Increment(ref operations); }
        public override void OperationCompleted() { Interlocked.Decrement(ref operations); }

        /// <summary>
        /// Runs the action on the calling thread as the UI thread, then what it posted, until no
        /// handler is left running (or nothing has come for ten seconds).
        /// </summary>
        public void RunUntilIdle(Action action)
        {
            SynchronizationContext previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                Pump(TimeSpan.FromSeconds(10), () => Volatile.Read(ref operations) > 0 || queue.Count > 0);
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        /// <summary>Runs what is posted while the condition holds, until nothing comes in time.</summary>
        internal void Pump(TimeSpan wait, Func<bool> condition)
        {
            Action work;
            while (condition() && queue.TryTake(out work, wait))
                work();
        }
    }
}

namespace Windows.ApplicationModel.Core
{
    public static class CoreApplication
    {
        public static CoreApplicationView MainView { get; } = new CoreApplicationView();
    }

    public sealed class CoreApplicationView
    {
        public CoreWindow CoreWindow { get; } = new CoreWindow();
    }
}

namespace Windows.ApplicationModel.Activation
{
    public sealed class LaunchActivatedEventArgs
    {
        public string Arguments { get; set; } = "";
    }
}

namespace Windows.ApplicationModel
{
    public sealed class SuspendingDeferral
    {
        public void Complete() { }
    }

    public sealed class SuspendingOperation
    {
        public SuspendingDeferral GetDeferral() { return new SuspendingDeferral(); }
    }

    public sealed class SuspendingEventArgs : EventArgs
    {
        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }
}
