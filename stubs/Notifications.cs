// A stand-in for the Windows Runtime's toasts and message dialogs: a toast that is shown, and a
// dialog with its commands, are written to standard output; a dialog answers with its default
// command, the first, as Enter would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Data.Xml.Dom;

namespace Windows.UI.Notifications
{
    public enum ToastTemplateType { ToastImageAndText01, ToastImageAndText02, ToastImageAndText03, ToastImageAndText04, ToastText01, ToastText02, ToastText03, ToastText04 }

    public static class ToastNotificationManager
    {
        /// <summary>The documented template XML: an image element for the image templates, then the text lines.</summary>
        public static XmlDocument GetTemplateContent(ToastTemplateType type)
        {
            string name = type.ToString();
            int lines = name.EndsWith("01") ? 1 : name.EndsWith("02") || name.EndsWith("03") ? 2 : 3;
            string image = name.StartsWith("ToastImage") ? "<image id=\"1\" src=\"\"/>" : "";
            string texts = string.Concat(Enumerable.Range(1, lines).Select(i => "<text id=\"" + i + "\"></text>"));
            var document = new XmlDocument();
            document.LoadXml("<toast><visual><binding template=\"" + name + "\">" + image + texts + "</binding></visual></toast>");
            return document;
        }

        public static ToastNotifier CreateToastNotifier() { return new ToastNotifier(); }
    }

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content) { Content = content; }
        public XmlDocument Content { get; private set; }
    }

    public sealed class ToastNotifier
    {
        public void Show(ToastNotification notification)
        {
            Console.WriteLine("Toast: " + notification.Content.GetXml());
        }
    }
}

namespace Windows.UI.Popups
{
    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        string Label { get; }
        UICommandInvokedHandler Invoked { get; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand(string label) { Label = label; }
        public string Label { get; set; }
        public UICommandInvokedHandler Invoked { get; set; }
    }

    public sealed class MessageDialog
    {
        public MessageDialog(string content) { Content = content; }
        public string Content { get; set; }
        public IList<IUICommand> Commands { get; } = new List<IUICommand>();

        public Task<IUICommand> ShowAsync()
        {
            Console.WriteLine("Dialog: " + Content + string.Concat(Commands.Select(c => " [" + c.Label + "]")));
            // With no commands this stub returns null, unlike Windows, which shows a Close button
            // and returns that command.
            IUICommand command = Commands.FirstOrDefault();
            if (command != null && command.Invoked != null)
                command.Invoked(command);
            return Task.FromResult(command);
        }
    }
}
