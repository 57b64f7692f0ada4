// A stand-in for the Windows Runtime's XAML framework. It is plain: no renderer and no binding
// engine. Controls keep the properties that the code reads and writes and raise no events of their
// own; a Frame raises a page's navigation, Loaded and SizeChanged, and the host (Application.Start)
// runs the launch, the background tasks that a trigger names, and the timers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Background;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Windows.Foundation
{
    public struct Size
    {
        public Size(double width, double height) : this() { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) : this() { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace Windows.UI.ViewManagement
{
    public enum ApplicationViewState { FullScreenLandscape, Filled, Snapped, FullScreenPortrait }

    public sealed class ApplicationView
    {
        /// <summary>
        /// The view state is fixed at FullScreenLandscape here, and TryUnsnap always reports
        /// success without changing anything, whereas the real view reports its actual state.
        /// </summary>
        public static ApplicationViewState Value { get { return ApplicationViewState.FullScreenLandscape; } }
        public static bool TryUnsnap() { return true; }
    }
}

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible, Collapsed }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) : this() { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);
    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
        public SizeChangedEventArgs(Size newSize) { NewSize = newSize; }
        public Size NewSize { get; private set; }
    }

    public sealed class ApplicationInitializationCallbackParams { }

    public sealed class DebugSettings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public sealed class ResourceDictionary : Dictionary<object, object> { }

    public sealed class PropertyPath
    {
        public PropertyPath(string path) { Path = path; }
        public string Path { get; private set; }
    }

    public class DependencyObject { }
    public sealed class DependencyProperty { }
    public sealed class VisualStateGroup : DependencyObject { }
    public sealed class VisualState : DependencyObject { }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope;
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public object DataContext { get; set; }
        public DependencyObject Parent { get; internal set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public event RoutedEventHandler Loaded;
        public event SizeChangedEventHandler SizeChanged;

        /// <summary>The element that the XAML of this page or user control names so.</summary>
        public object FindName(string name)
        {
            object element = null;
            if (NameScope != null)
                NameScope.TryGetValue(name, out element);
            return element;
        }

        /// <summary>There is no binding engine: a binding is accepted and not evaluated.</summary>
        public void SetBinding(DependencyProperty dp, BindingBase binding) { }

        internal void RaiseLoadedAndSizeChanged(Size size)
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs { OriginalSource = this });
            if (SizeChanged != null)
                SizeChanged(this, new SizeChangedEventArgs(size) { OriginalSource = this });
        }
    }

    public sealed class Window
    {
        public static Window Current { get; } = new Window();
        public UIElement Content { get; set; }
        /// <summary>
        /// The bounds are a fixed 1366 by 768, whatever the screen, and Activate does nothing.
        /// </summary>
        public Rect Bounds { get { return new Rect(0, 0, 1366, 768); } }
        public void Activate() { }
    }

    public static class VisualStateManager
    {
        /// <summary>
        /// GoToState changes nothing and returns true even for a state name the control does not
        /// define, whereas the real method returns false when the state is not found.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions) { return true; }
    }

    public class DispatcherTimer
    {
        private static readonly List<DispatcherTimer> running = new List<DispatcherTimer>();
        private DateTime due;
        public TimeSpan Interval { get; set; }
        public event EventHandler<object> Tick;

        public void Start()
        {
            due = DateTime.Now + Interval;
            lock (running)
                if (!running.Contains(this))
                    running.Add(this);
        }

        public void Stop()
        {
            lock (running)
                running.Remove(this);
        }

        /// <summary>The host's loop: runs the started timers, and what they post, on this thread until the process is stopped.</summary>
        internal static void RunForever()
        {
            SynchronizationContext.SetSynchronizationContext(CoreDispatcher.Main);
            while (true)
            {
                List<DispatcherTimer> timers;
                lock (running)
                    timers = running.ToList();
                foreach (DispatcherTimer timer in timers.Where(t => t.due <= DateTime.Now))
                {
                    timer.due = DateTime.Now + timer.Interval;
                    if (timer.Tick != null)
                        timer.Tick(timer, null);
                }
                TimeSpan wait = timers.Count == 0 ? TimeSpan.FromSeconds(1) : timers.Min(t => t.due) - DateTime.Now;
                CoreDispatcher.Main.Pump(wait < TimeSpan.Zero ? TimeSpan.Zero : wait, () => true);
            }
        }
    }

    public class Application
    {
        public Application() { Current = this; }
        public static Application Current { get; private set; }
        public DebugSettings DebugSettings { get; } = new DebugSettings();
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        /// <summary>
        /// Nothing in this stub raises Suspending, so a handler attached to it never runs.
        /// </summary>
        public event SuspendingEventHandler Suspending;

        protected internal virtual void OnLaunched(LaunchActivatedEventArgs args) { }

        /// <summary>Reads the XAML at ms-appx:///file and builds it into the component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        /// <summary>
        /// The host's start: creates the app and launches it, runs once every background task
        /// registered with a system trigger named on the command line (as when the network comes
        /// up), then runs the timers until the process is stopped.
        /// </summary>
        public static void Start(ApplicationInitializationCallback callback)
        {
            CoreDispatcher.Main.RunUntilIdle(() =>
            {
                callback(new ApplicationInitializationCallbackParams());
                Current.OnLaunched(new LaunchActivatedEventArgs());
            });
            foreach (string argument in Environment.GetCommandLineArgs().Skip(1))
            {
                SystemTriggerType trigger;
                if (Enum.TryParse(argument, out trigger))
                    BackgroundTaskRegistration.RunTriggered(trigger);
            }
            DispatcherTimer.RunForever();
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public sealed class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object parameter) { Parameter = parameter; }
        public object Parameter { get; private set; }
    }
}

namespace Windows.UI.Xaml.Input
{
    public sealed class PointerRoutedEventArgs : RoutedEventArgs { }
}

namespace Windows.UI.Xaml.Data
{
    public enum BindingMode { OneWay = 1, OneTime = 2, TwoWay = 3 }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, string language);
        object ConvertBack(object value, Type targetType, object parameter, string language);
    }

    public class BindingBase : DependencyObject { }

    public sealed class Binding : BindingBase
    {
        public object Source { get; set; }
        public BindingMode Mode { get; set; }
        public PropertyPath Path { get; set; }
        public IValueConverter Converter { get; set; }
    }

    public sealed class CollectionViewSource : DependencyObject
    {
        public object Source { get; set; }
    }
}

namespace Windows.UI.Xaml.Media
{
    public class ImageSource : DependencyObject { }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public sealed class BitmapImage : ImageSource
    {
        public int DecodePixelHeight { get; set; }
        public int DecodePixelWidth { get; set; }

        /// <summary>Nothing is decoded, as nothing is drawn.</summary>
        public Task SetSourceAsync(IRandomAccessStream streamSource) { return Task.CompletedTask; }
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        public static DependencyProperty SelectedItemProperty { get; } = new DependencyProperty();
        public object SelectedItem { get; set; }
        /// <summary>With no SelectedValuePath the selected value is the selected item.</summary>
        public object SelectedValue { get { return SelectedItem; } set { SelectedItem = value; } }
        public event SelectionChangedEventHandler SelectionChanged;
    }

    public class ButtonBase : ContentControl
    {
        public ICommand Command { get; set; }
        public event RoutedEventHandler Click;
    }

    public class ToggleButton : ButtonBase
    {
        private bool? isChecked = false;
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnToggled(); }
        }

        internal virtual void OnToggled() { }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public sealed class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList<object> removedItems, IList<object> addedItems) { RemovedItems = removedItems; AddedItems = addedItems; }
        public IList<object> AddedItems { get; private set; }
        public IList<object> RemovedItems { get; private set; }
    }

    public sealed class ItemClickEventArgs : RoutedEventArgs
    {
        public object ClickedItem { get; set; }
    }

    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
    }

    public class Page : UserControl
    {
        public Frame Frame { get; internal set; }
        public AppBar BottomAppBar { get; set; }
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }
    }

    public class Frame : ContentControl
    {
        private readonly Stack<Tuple<Type, object>> backStack = new Stack<Tuple<Type, object>>();
        private object parameter;
        public int CacheSize { get; set; }
        public bool CanGoBack { get { return backStack.Count > 0; } }

        public bool Navigate(Type sourcePageType) { return Navigate(sourcePageType, null); }

        /// <summary>Creates the page and shows it with the parameter, keeping the page left on the back stack.</summary>
        public bool Navigate(Type sourcePageType, object parameter)
        {
            // A new page instance is made on every navigation, going back included, and CacheSize
            // is never read. The real Frame can reuse a page whose NavigationCacheMode asks for
            // it.
            var page = (Page)Activator.CreateInstance(sourcePageType);
            if (Content != null)
                backStack.Push(Tuple.Create(Content.GetType(), this.parameter));
            Show(page, parameter);
            return true;
        }

        public void GoBack()
        {
            Tuple<Type, object> entry = backStack.Pop();
            Show((Page)Activator.CreateInstance(entry.Item1), entry.Item2);
        }

        private void Show(Page page, object parameter)
        {
            var args = new NavigationEventArgs(parameter);
            var previous = Content as Page;
            if (previous != null)
                previous.OnNavigatedFrom(args);
            page.Frame = this;
            Content = page;
            this.parameter = parameter;
            Console.WriteLine("Navigated to " + page.GetType().FullName);
            page.OnNavigatedTo(args);
            Rect bounds = Window.Current.Bounds;
            page.RaiseLoadedAndSizeChanged(new Size(bounds.Width, bounds.Height));
        }
    }

    public class Panel : FrameworkElement
    {
        public IList<UIElement> Children { get; } = new List<UIElement>();
    }

    public sealed class Grid : Panel { }
    public sealed class StackPanel : Panel { }
    public sealed class RowDefinition : DependencyObject { }
    public sealed class ColumnDefinition : DependencyObject { }

    public sealed class Border : FrameworkElement
    {
        public UIElement Child { get; set; }
    }

    public sealed class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public sealed class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public sealed class DatePicker : Control
    {
        public DateTimeOffset Date { get; set; } = DateTimeOffset.Now;
    }

    public sealed class TimePicker : Control
    {
        public TimeSpan Time { get; set; } = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
    }

    public class Button : ButtonBase { }

    public sealed class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        /// <summary>Checking one button unchecks the others of its group in the same panel.</summary>
        internal override void OnToggled()
        {
            // A group reaches only the buttons that share this button's parent panel, even when
            // GroupName is set. In the real control, a named group spans the whole visual tree.
            var panel = Parent as Panel;
            if (IsChecked == true && panel != null)
                foreach (RadioButton other in panel.Children.OfType<RadioButton>().Where(b => b != this && b.GroupName == GroupName))
                    other.IsChecked = false;
        }
    }

    public class ItemsControl : Control
    {
        /// <summary>
        /// ItemsSource and Items are independent here. Setting ItemsSource leaves Items unchanged,
        /// unlike the real control, where items come from ItemsSource once it is set.
        /// </summary>
        public object ItemsSource { get; set; }
        public IList<object> Items { get; } = new List<object>();
    }

    public sealed class ComboBox : Selector
    {
        /// <summary>What the closed box shows: the selected item's content, or null with nothing selected.</summary>
        public object SelectionBoxItem
        {
            get { var item = SelectedItem as ComboBoxItem; return item != null ? item.Content : SelectedItem; }
        }

        public event EventHandler<object> DropDownClosed;
    }

    public sealed class ComboBoxItem : ContentControl { }

    public class ListViewBase : Selector
    {
        /// <summary>
        /// SelectedItems is a list of its own that SelectedItem never updates, whereas the real
        /// control keeps the two in step.
        /// </summary>
        public IList<object> SelectedItems { get; } = new List<object>();
        public bool IsItemClickEnabled { get; set; }
        public event ItemClickEventHandler ItemClick;
    }

    public sealed class ListView : ListViewBase { }
    public sealed class GridView : ListViewBase { }

    public class AppBar : ContentControl { }

    public sealed class CommandBar : AppBar
    {
        public IList<object> PrimaryCommands { get; } = new List<object>();
    }

    public sealed class AppBarButton : Button { }
}
