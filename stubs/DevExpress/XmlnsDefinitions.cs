// Stand-in for the XAML namespace mapping of DevExpress's WPF assemblies: maps the editors and grid URIs
// used by the library's XAML to the stand-in namespaces.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/editors", "DevExpress.Xpf.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
