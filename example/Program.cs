using System;
using System.IO;
using System.Windows;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.ARPackage;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.InMemoryModel;

namespace DomainDialogs.Example
{
    /// <summary>
    /// Does the host application's part: builds a small in-memory project and opens the dialogs of
    /// a package and a file through the dialog manager, as the host does.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };

            var project = new Project(Path.GetFullPath("Example.sdp"));
            var root = (BaseElement)project.RootAUTOSAR.Value;
            var package = new ARPackage(root, "Signals", "The signals of the example ECU");
            package.CustomStringAttributes.TryAdd(new CustomStringAttribute("Owner", "Team A"));
            package.CustomFileAttributes.TryAdd(new CustomFileAttribute("Specification", new Uri(Path.GetFullPath("Signals.pdf"))));
            var file = new ARFile(root, new Uri("Signals.arxml", UriKind.Relative));

            // The dialog manager finds ARPackageViewModel and ARFileViewModel by their
            // EntityTypeAttributeWPF.
            var dialogManager = new DialogManager(project, typeof(ARPackageViewModel).Assembly);
            dialogManager.ShowDialog(package, null);
            dialogManager.ShowDialog(file, null);

            application.Shutdown();
        }
    }
}
