/*
 * Opens the element selection dialog for a given element type and returns what the user picked.
 * The dialog's ShowDialog method takes the element type as a generic argument, but this service
 * only receives it as a runtime Type. So CreateNewCaller writes C# source for a small
 * ISelectionDialogCaller class with that type spelled out, compiles it in memory and instantiates
 * it. Callers are cached per type, separately for single and multi selection, so each type and
 * mode is compiled once per service instance.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using System.Text;
using Microsoft.CSharp;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.SelectionDialog;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.SelectionDialogService
{
    /// <summary>
    /// Concrete implementation of the <see cref="ISelectionDialogService"/>
    /// </summary>
    public class SelectionDialogService : ISelectionDialogService
    {
        /// <summary>
        /// Dictionary containing single selection dialog callers and the corresponding element type
        /// </summary>
        Dictionary<Type, ISelectionDialogCaller> singleSelectCallers = new Dictionary<Type, ISelectionDialogCaller>();
        /// <summary>
        /// Dictionary containing multi selection dialog callers and the corresponding element type
        /// </summary>
        Dictionary<Type, ISelectionDialogCaller> multiSelectCallers = new Dictionary<Type, ISelectionDialogCaller>();

        /// <summary>
        /// Opens the selection dialog single select.
        /// </summary>
        /// <param name="DialogViewModel">The dialog view model.</param>
        /// <param name="type">Element type filter</param>
        /// <param name="preselectedElement">The preselected element.</param>
        /// <returns>selected element</returns>
        public IBaseElement OpenSelectionDialogSingleSelect(IBaseViewModel DialogViewModel, Type type, IReferrable preselectedElement = null)
        {
            // Looks up the cached single-select caller; a type not seen before is compiled now and
            // stored, so later calls for it skip compilation. A null type makes ContainsKey throw
            // ArgumentNullException.
            ISelectionDialogCaller caller;
            if (singleSelectCallers.ContainsKey(type))
                caller = singleSelectCallers[type];
            else
            {
                caller = CreateNewCaller(type);
                singleSelectCallers.Add(type, caller);
            }

            // The preselected element is always wrapped in a one-item list, so with no
            // preselection the dialog receives a list holding a single null.
            var selection = caller.OpenSelectionDialog(DialogViewModel, new List<IReferrable>() { preselectedElement });

            // The generated caller returns null when the dialog is not confirmed, and
            // FirstOrDefault yields null for an empty selection, so both cases give null here;
            // when several elements come back only the first is returned.
            IBaseElement selectedElement = null;
            if (selection != null)
                selectedElement = selection.FirstOrDefault();

            return selectedElement;
        }

        /// <summary>
        /// Opens the selection dialog multi select.
        /// </summary>
        /// <param name="DialogViewModel">The dialog view model.</param>
        /// <param name="type">Element type filter</param>
        /// <param name="preselectedElements">The preselected elements.</param>
        /// <returns>List of selected elements</returns>
        public IEnumerable<IBaseElement> OpenSelectionDialogMultiSelect(IBaseViewModel DialogViewModel, Type type, List<IReferrable> preselectedElements = null)
        {
            ISelectionDialogCaller caller;
            // Multi-select callers have their own cache because the generated source sets a
            // different SelectionMode, so one type can have a caller of each kind.
            if (multiSelectCallers.ContainsKey(type))
                caller = multiSelectCallers[type];
            else
            {
                caller = CreateNewCaller(type, true);
                multiSelectCallers.Add(type, caller);
            }

            // Passes preselectedElements through unchanged, null included, and returns null when
            // the dialog is not confirmed.
            return caller.OpenSelectionDialog(DialogViewModel, preselectedElements);
        }

        /// <summary>
        /// Creates the new caller.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="allowMultiSelect">if set to <c>true</c> [allow multi select].</param>
        /// <returns></returns>
        private ISelectionDialogCaller CreateNewCaller(Type type, bool allowMultiSelect = false)
        {
            CSharpCodeProvider provider = new CSharpCodeProvider();

            // The number comes from the single-select cache count even for multi-select callers,
            // e.g. with two cached single-select types the name is SelectionDialogHelper2. Each
            // compile yields its own in-memory assembly, and CreateInstance searches only that
            // one.
            string className = string.Format("SelectionDialogHelper{0}", singleSelectCallers.Count);

            // FullName is null for types such as generic type parameters; then no source is built
            // and null is returned. Nested types show '+' in FullName, e.g. Outer+Inner, which
            // Replace turns into the C# form Outer.Inner.
            if (type != null && type.FullName != null)
            {
                // insert nested class syntax only if needed
                string showDialogCall = string.Format("complexSelectionDialog.ShowDialog<{0}>(viewModel, null, preselected);", type.FullName.Replace('+', '.'));

                StringBuilder source = new StringBuilder();
                source.AppendLine("using System;");
                source.AppendLine("using System.ComponentModel;");
                source.AppendLine("using System.Collections.Generic;");
                source.AppendLine("using torneTec.SystemDesk.Entities.EntityFoundation.Core;");
                source.AppendLine("using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.SelectionDialogService;");
                source.AppendLine("using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;");
                source.AppendLine("using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;");
                source.AppendLine("using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.SelectionDialog;");
                source.AppendLine("using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl;");
                source.AppendLine("using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels;");
                // The generated class sits in the global namespace, so its plain name is enough
                // for CreateInstance at the end.
                source.AppendFormat("public class {0} : ISelectionDialogCaller", className);
                source.AppendLine("{");
                source.AppendLine("public IEnumerable<IBaseElement> OpenSelectionDialog(IBaseViewModel viewModel, List<IReferrable> preselected)");
                source.AppendLine("{");
                source.AppendLine("ComplexSelectionViewModel complexSelectionDialog = new ComplexSelectionViewModel();");

                // This mode line is the only part of the source that differs between single- and
                // multi-select callers.
                source.AppendLine(allowMultiSelect ? "complexSelectionDialog.SelectionMode = SelectionMode.MultiSelection;" : "complexSelectionDialog.SelectionMode = SelectionMode.SingleSelection;");

                source.AppendLine("complexSelectionDialog.IsExpanded = true;");

                // The formatted call already ends in a semicolon; the nullable result counts as
                // confirmed only when it is true, while false or null lead to the return null
                // below.
                source.AppendFormat("bool? result = {0}", showDialogCall);
                source.AppendLine("if (result.HasValue && result.Value)");
                source.AppendLine("{");
                source.AppendLine("return complexSelectionDialog.GetSelectedElements();");
                source.AppendLine("}");

                source.AppendLine("return null;");
                source.AppendLine("}");
                source.AppendLine("}");

                CompilerParameters compilerParameters = new CompilerParameters();

                // needed for definition of the interface
                compilerParameters.ReferencedAssemblies.Add(typeof(System.ComponentModel.INotifyPropertyChanged).Assembly.Location);

                // needed for the ISelectionDialogCaller
                compilerParameters.ReferencedAssemblies.Add(typeof(ISelectionDialogCaller).Assembly.Location);
                compilerParameters.ReferencedAssemblies.Add(typeof(IDialogManagerWPF).Assembly.Location);

                // needed to access the type
                compilerParameters.ReferencedAssemblies.Add(type.Assembly.Location);

                compilerParameters.GenerateExecutable = false;
                compilerParameters.GenerateInMemory = true;
                CompilerResults results = provider.CompileAssemblyFromSource(compilerParameters, source.ToString());

                return results.CompiledAssembly.CreateInstance(className) as ISelectionDialogCaller;
            }
            return null;
        }
    }
}
