// Stand-in for the host's model base types: elements, check results, object reference states, custom attributes and icons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Media;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using torneTec.SystemDesk.InMemoryModel;

namespace torneTec.SystemDesk.Entities.EntityFoundation
{
    /// <summary>An AUTOSAR file of the project.</summary>
    public interface IARFile : IBaseElement
    {
        /// <summary>Gets the file location.</summary>
        IPropertyDescriptor<Uri> Uri { get; }
    }
}

namespace torneTec.SystemDesk.Entities.EntityFoundation.Core
{
    /// <summary>The message of a check result.</summary>
    public class CheckMessage
    {
        /// <summary>Creates a message.</summary>
        public CheckMessage(string text, Severity severity)
        {
            Text = text;
            Severity = severity;
        }

        /// <summary>Gets the message text.</summary>
        public string Text { get; }

        /// <summary>Gets the severity.</summary>
        public Severity Severity { get; }
    }

    /// <summary>Result of a check on a model element: success, or failure with a message and a severity.</summary>
    public sealed class ElementCheckResult
    {
        private readonly bool success;

        private ElementCheckResult(bool success, string text, Severity severity)
        {
            this.success = success;
            Message = new CheckMessage(text, severity);
        }

        /// <summary>Gets the success without a message.</summary>
        public static ElementCheckResult Empty { get; } = new ElementCheckResult(true, string.Empty, Severity.Info);

        /// <summary>Returns a success (<see cref="Empty"/>).</summary>
        public static ElementCheckResult Success()
        {
            return Empty;
        }

        /// <summary>Returns a failure with the given text and severity.</summary>
        public static ElementCheckResult Failure(string text, Severity severity = Severity.Error)
        {
            return new ElementCheckResult(false, text, severity);
        }

        /// <summary>Gets the message text (empty on success).</summary>
        public string MessageText
        {
            get { return Message.Text; }
        }

        /// <summary>Gets the message; never null.</summary>
        public CheckMessage Message { get; }

        /// <summary>Returns true if the check failed.</summary>
        public bool IsFalse()
        {
            return !success;
        }

        /// <summary>True if the check succeeded.</summary>
        public static implicit operator bool(ElementCheckResult result)
        {
            return !ReferenceEquals(result, null) && result.success;
        }

        /// <summary>Combines two results: the first failure, else the second result.</summary>
        public static ElementCheckResult operator &(ElementCheckResult a, ElementCheckResult b)
        {
            return a ? b : a;
        }
    }

    /// <summary>An element of the model.</summary>
    public interface IBaseElement : INotifyPropertyChanged
    {
        /// <summary>Gets the descriptors of the element's properties.</summary>
        IEnumerable<IBaseDescriptor> Descriptors { get; }

        /// <summary>Gets the descriptors shown to the user.</summary>
        IEnumerable<IBaseDescriptor> VisibleDescriptors { get; }

        /// <summary>Gets the elements this element owns.</summary>
        IEnumerable OwnedEntities { get; }

        /// <summary>Gets the owner, or null for the root.</summary>
        IBaseElement Owner { get; }

        /// <summary>Gets the unique id.</summary>
        Guid SdId { get; }

        /// <summary>Gets the description of the element's class.</summary>
        string AUTOSARClassDescription { get; }

        /// <summary>Gets the element type name.</summary>
        string ElementType { get; }

        /// <summary>Gets whether the element is deleted.</summary>
        bool IsDeleted { get; }

        /// <summary>Gets the element's icon.</summary>
        ElementIcon ActualWpfImage { get; }

        /// <summary>Gets the project the element belongs to.</summary>
        Project GetProject();
    }

    /// <summary>An element with an icon.</summary>
    public interface IContainsIcons
    {
        /// <summary>Gets the icon.</summary>
        ElementIcon ActualWpfImage { get; }
    }

    /// <summary>Marks an element type that has an entity id.</summary>
    public interface IEntityId
    {
    }

    /// <summary>An icon of an element; it has no image in the stand-in.</summary>
    public class ElementIcon
    {
        /// <summary>Gets the image (null).</summary>
        public virtual ImageSource Source
        {
            get { return null; }
        }
    }

    /// <summary>An entry of mixed content: an element, a reference or a string.</summary>
    public interface IMixedContentElement
    {
        /// <summary>Gets the element, if the entry is one.</summary>
        IBaseElement BaseElement { get; }

        /// <summary>Gets the reference, if the entry is one.</summary>
        ObjectReferenceState ObjectReference { get; }

        /// <summary>Gets the string, if the entry is one.</summary>
        string StringElement { get; }

        /// <summary>Gets the primitive value, if the entry is one.</summary>
        object ValueElement { get; }

        /// <summary>Gets the name of the property the entry belongs to.</summary>
        string ArAttribute { get; }

        /// <summary>Removes the entry.</summary>
        void DeleteContent();
    }

    /// <summary>Whether and why the target of an object reference is accessible.</summary>
    public enum ORTargetAccessErrorKind
    {
        /// <summary>The target is accessible.</summary>
        Accessible,
        /// <summary>The target is defined but not available.</summary>
        AUTOSARTargetDefinedButNotAvailable,
        /// <summary>The target has the wrong destination type.</summary>
        WrongDestinationType,
        /// <summary>The reference has no path.</summary>
        Undefined,
        /// <summary>The path fits several targets.</summary>
        Ambiguous,
        /// <summary>The entry is not a reference.</summary>
        Important
    }

    /// <summary>The path, destination and base of an object reference as written in a file.</summary>
    public class ExportInformation
    {
        /// <summary>Creates the export information.</summary>
        public ExportInformation(string path, string dest, string @base)
        {
            Path = path;
            Dest = dest;
            Base = @base;
        }

        /// <summary>Gets the path.</summary>
        public string Path { get; }

        /// <summary>Gets the destination type.</summary>
        public string Dest { get; }

        /// <summary>Gets the base.</summary>
        public string Base { get; }
    }

    /// <summary>The state of an object reference: its path, target and access error.</summary>
    public class ObjectReferenceState
    {
        /// <summary>Creates a state.</summary>
        public ObjectReferenceState(ExportInformation exportInformation, IReferrable target, ORTargetAccessErrorKind accessError, string messageText = "")
        {
            ExportInformation = exportInformation;
            Target = target;
            AccessError = accessError;
            MessageText = messageText;
        }

        /// <summary>Gets the state of an undefined reference.</summary>
        public static ObjectReferenceState Empty { get; } =
            new ObjectReferenceState(new ExportInformation(string.Empty, string.Empty, string.Empty), null, ORTargetAccessErrorKind.Undefined);

        /// <summary>Gets the path, destination and base.</summary>
        public ExportInformation ExportInformation { get; }

        /// <summary>Gets the access error.</summary>
        public ORTargetAccessErrorKind AccessError { get; }

        /// <summary>Gets the message describing the state.</summary>
        public string MessageText { get; }

        /// <summary>Gets the target, or null.</summary>
        public IReferrable Target { get; }
    }

    /// <summary>A named custom attribute of an element.</summary>
    public abstract class CustomAttribute
    {
        /// <summary>Creates the attribute.</summary>
        protected CustomAttribute(string name)
        {
            Name = name;
        }

        /// <summary>Gets the name.</summary>
        public string Name { get; }
    }

    /// <summary>A custom attribute with a string value.</summary>
    public class CustomStringAttribute : CustomAttribute
    {
        /// <summary>Creates the attribute.</summary>
        public CustomStringAttribute(string name, string value)
            : base(name)
        {
            StringAttributeValue = value;
        }

        /// <summary>Gets the value.</summary>
        public string StringAttributeValue { get; }
    }

    /// <summary>A custom attribute with a file location.</summary>
    public class CustomFileAttribute : CustomAttribute
    {
        /// <summary>Creates the attribute.</summary>
        public CustomFileAttribute(string name, Uri value)
            : base(name)
        {
            FileAttributeValue = value;
        }

        /// <summary>Gets the file location.</summary>
        public Uri FileAttributeValue { get; }
    }

    /// <summary>The custom attributes of an element; names are non-empty.</summary>
    public class CustomAttributeCollection<T> : IEnumerable<T>, INotifyCollectionChanged
        where T : CustomAttribute
    {
        private readonly List<T> items = new List<T>();

        /// <summary>Raised when an attribute is added or removed.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Checks whether the attribute may be added.</summary>
        public ElementCheckResult CheckAdd(T item)
        {
            return string.IsNullOrEmpty(item.Name)
                ? ElementCheckResult.Failure("The attribute name must not be empty.")
                : ElementCheckResult.Success();
        }

        /// <summary>Adds the attribute if the check allows it.</summary>
        public ElementCheckResult TryAdd(T item)
        {
            ElementCheckResult result = CheckAdd(item);
            if (result)
            {
                items.Add(item);
                Raise(NotifyCollectionChangedAction.Add, item, items.Count - 1);
            }
            return result;
        }

        /// <summary>Removes the attribute if it is in the collection.</summary>
        public ElementCheckResult TryRemove(T item)
        {
            int index = items.IndexOf(item);
            if (index < 0)
            {
                return ElementCheckResult.Failure("The attribute is not in the collection.");
            }
            items.RemoveAt(index);
            Raise(NotifyCollectionChangedAction.Remove, item, index);
            return ElementCheckResult.Success();
        }

        /// <summary>Returns an enumerator over the attributes.</summary>
        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Raise(NotifyCollectionChangedAction action, T item, int index)
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, item, index));
        }
    }
}
