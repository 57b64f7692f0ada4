// A stand-in for the Windows Runtime: namespaces that the project's files only name in a using
// directive. A namespace is seen from another assembly through a type in it, so each holds one.
namespace Windows.Foundation.Collections { internal static class NamespaceMarker { } }
namespace Windows.System { internal static class NamespaceMarker { } }
namespace Windows.System.Threading { internal static class NamespaceMarker { } }
namespace Windows.ApplicationModel.Contacts { internal static class NamespaceMarker { } }
namespace Windows.Globalization { internal static class NamespaceMarker { } }
namespace Windows.UI { internal static class NamespaceMarker { } }
namespace System.Runtime.InteropServices.WindowsRuntime { internal static class NamespaceMarker { } }
namespace Windows.UI.Xaml.Media.Animation { internal static class NamespaceMarker { } }
