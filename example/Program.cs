using System;
using System.IO;
using System.Linq;
using System.Windows;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.ARPackage;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using torneTec.SystemDesk.InMemoryModel;

namespace DomainDialogs.Example
{
    /// <summary>
    /// Does the host application's part: builds a small in-memory project and opens the dialogs of a package, a
    /// signal, a file and the AUTOSAR root through the dialog manager, as the host does, and a grid of the package's
    /// element list.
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

            // A grid of the package's element list, as the host's dialogs place one: a New entry per type the list can
            // create, and the grid follows the list. The grid control's DataContext, the package's view model from the
            // dialog manager, is set before ItemsSource, so it becomes the grid's BaseViewModel that opens the dialogs.
            var elements = package.Descriptors.OfType<IListDescriptor>().Single(d => d.PropertyName == "Elements");
            MultiGridCollectionViewModel<IReferrable, NameWrapper>.AddNewElement create =
                type => (IReferrable)elements.CreateableTypes.Single(t => t.TypeName == type).CreateNew();
            var grid = new MultiGridCollectionViewModel<IReferrable, NameWrapper>(
                elements.Cast<IReferrable>(),
                elements.CreateableTypes.ToDictionary(t => t.TypeName, t => create),
                e => { elements.Remove(e); return e.IsDeleted; });
            elements.CollectionChanged += grid.OnCollectionChanged;
            var gridControl = new BasicGridControl
            {
                DataContext = dialogManager.GetViewModelForBaseElement(package),
                ElementWrapperType = new NameWrapper(),
                ItemsSource = grid
            };
            new Window { Title = "Elements", Width = 320, Height = 240, Content = gridControl }.ShowDialog();

            application.Shutdown();
        }
    }

    /// <summary>
    /// A row of the example's element grid: the element's short name, under the name its changes are passed on with.
    /// </summary>
    public class NameWrapper : ElementWrapperBase<IReferrable>
    {
        /// <summary>Gets the element's short name.</summary>
        [WrapperProperty(Header = "Name")]
        public string ShortName => Element.ShortName.Value;
    }
}
