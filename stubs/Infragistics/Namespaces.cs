// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012.
// Some caller files import these namespaces but use no type from them; a namespace exists in an
// assembly only through a type, so each holds one internal marker.
namespace Infragistics.Shared { internal static class NamespaceMarker { } }
namespace Infragistics.Win.UltraWinDataSource { internal static class NamespaceMarker { } }
namespace Infragistics.Win.UltraWinTabs { internal static class NamespaceMarker { } }
namespace Infragistics.Win.UltraWinTabbedMdi { internal static class NamespaceMarker { } }
namespace Infragistics.Win.UltraWinCalendarCombo { internal static class NamespaceMarker { } }
namespace Infragistics.Win.FormattedLinkLabel { internal static class NamespaceMarker { } }
