// Stand-in for the host's dialog manager: opens the library's element dialogs over the in-memory model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.InMemoryModel
{
    /// <summary>
    /// The dialog manager of the in-memory model. It finds an element's dialog view model in a library by the
    /// [EntityTypeAttributeWPF] type that the element implements, the most specific first.
    /// </summary>
    public class DialogManager : IDialogManagerWPF
    {
        private readonly Project project;
        private readonly Assembly library;

        /// <summary>Creates the dialog manager of a project, with the assembly that holds the dialog view models.</summary>
        public DialogManager(Project project, Assembly library)
        {
            this.project = project;
            this.library = library;
        }

        /// <summary>Opens the element's dialog modally, owned by the owner's dialog if there is one.</summary>
        public void ShowDialog(object element, IBaseViewModel owner)
        {
            var viewModel = GetViewModelForBaseElement(element as IBaseElement) as IElementDialog;
            viewModel?.ShowDialog(owner?.Dialog);
        }

        /// <summary>Returns the element itself.</summary>
        public IBaseElement GetOriginalForPrefetch(IBaseElement element)
        {
            return element;
        }

        /// <summary>Returns the elements themselves.</summary>
        public IEnumerable<object> CopyElementsToDialog(List<IBaseElement> elements)
        {
            return elements;
        }

        /// <summary>Creates the element's dialog view model, with the element and this manager; null if none fits.</summary>
        public IBaseViewModel GetViewModelForBaseElement(IBaseElement element)
        {
            Type type = ViewModelTypes()
                .Select(t => new { Type = t, Attribute = t.GetCustomAttribute<EntityTypeAttributeWPFAttribute>(false) })
                .Where(c => c.Attribute != null && c.Attribute.EntityType.IsInstanceOfType(element))
                .OrderByDescending(c => c.Attribute.EntityType.GetInterfaces().Length)
                .Select(c => c.Type)
                .FirstOrDefault();
            if (type == null)
            {
                return null;
            }

            var viewModel = (IBaseViewModel)Activator.CreateInstance(type, true);
            ((IElementDialog)viewModel).Element = element;
            viewModel.DialogManager = this;
            return viewModel;
        }

        /// <summary>Returns the project's elements of type T.</summary>
        public IEnumerable<IBaseElement> QueryElements<T>()
        {
            return project.Elements.Where(e => e is T);
        }

        /// <summary>Does nothing: there is no main window.</summary>
        public void AttatchToMainForm(object dialog)
        {
        }

        /// <summary>Returns one message per failed check of an in-memory element; none for other elements.</summary>
        public IEnumerable<ValidationMessage> Validate(IBaseElement element)
        {
            var baseElement = element as BaseElement;
            return baseElement == null
                ? Enumerable.Empty<ValidationMessage>()
                : baseElement.Check().Select(r => new ValidationMessage(r.Message.Severity, r.MessageText)).ToList();
        }

        private IEnumerable<Type> ViewModelTypes()
        {
            Type[] types;
            try
            {
                types = library.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }

            return types.Where(t => t != null && !t.IsAbstract && !t.ContainsGenericParameters && typeof(IBaseViewModel).IsAssignableFrom(t));
        }
    }
}
