using System;
using System.IO;
using System.Linq;
using System.Windows;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.ARPackage;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.InMemoryModel;

namespace DomainDialogs.Example
{
    /// <summary>
    /// Does the host application's part: builds a small in-memory project and opens the dialogs of a package, a
    /// signal, a file and the AUTOSAR root through the dialog manager, as the host does.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };

            var project = new Project(Path.GetFullPath("Example.sdp"));
            var root = (BaseElement)project.RootAUTOSAR.Value;
            var common = new ARPackage(root, "Common", "Definitions shared by the example's packages");
            var package = new ARPackage(root, "Signals", "The signals of the example ECU");
            package.CustomStringAttributes.TryAdd(new CustomStringAttribute("Owner", "Team A"));
            package.CustomFileAttributes.TryAdd(new CustomFileAttribute("Specification", new Uri(Path.GetFullPath("Signals.pdf"))));
            package.BasePackage.TrySet(common);
            package.UsedPackages.TryAdd(common);
            package.Introduction.AddStringContent("Signals built on ");
            package.IntroductionRefs.TryAdd(common);
            package.Signals.AddNew();
            var signal = package.Signals.Cast<SystemSignal>().Single();
            signal.ShortName.TrySet("VehicleSpeed");
            var file = new ARFile(root, new Uri("Signals.arxml", UriKind.Relative));

            // The dialog manager finds ARPackageViewModel, IdentifiableViewModel, ARFileViewModel and, for the root,
            // the fallback BaseViewModel by their EntityTypeAttributeWPF.
            var dialogManager = new DialogManager(project, typeof(ARPackageViewModel).Assembly);
            dialogManager.ShowDialog(package, null);
            dialogManager.ShowDialog(signal, null);
            dialogManager.ShowDialog(file, null);
            dialogManager.ShowDialog(root, null);

            application.Shutdown();
        }
    }
}
