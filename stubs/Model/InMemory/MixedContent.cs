// Stand-in for the host's model implementation: in-memory mixed content of elements, strings and references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.InMemoryModel
{
    /// <summary>
    /// Mixed content: elements and strings, followed by the references of the owner's reference list that is marked
    /// as mixed content. Add and Remove are raised for one entry, Reset for <see cref="Clear"/>; the reference list's
    /// changes are raised here too.
    /// </summary>
    public class MixedContentDescriptor : Descriptor, IMixedStringContentDescriptor
    {
        private static readonly ObjectReferenceState NoReference =
            new ObjectReferenceState(new ExportInformation(null, null, null), null, ORTargetAccessErrorKind.Important);

        private readonly List<IMixedContentElement> entries = new List<IMixedContentElement>();
        private readonly IORListDescriptor references;
        private readonly List<ICreationDelegate> types;

        /// <summary>Creates the descriptor of the owner's mixed content with its reference list and the element types it can hold.</summary>
        public MixedContentDescriptor(BaseElement owner, string name, IORListDescriptor references, params Type[] types)
            : base(typeof(IMixedStringContentDescriptor), owner, name)
        {
            this.references = references;
            references.CollectionChanged += (s, e) => CollectionChanged?.Invoke(this, e);
            this.types = types.Select(t => (ICreationDelegate)new CreationDelegate(t, owner, ElementCheckResult.Success, e => Insert(e, null))).ToList();
        }

        /// <summary>Raised when entries are added, removed or cleared.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Gets the types a new element entry can have.</summary>
        public IEnumerable<ICreationDelegate> CreateableTypes => types;

        /// <summary>Gets the element and string entries, then one entry per reference.</summary>
        public IEnumerable<IMixedContentElement> MixedContentElements => entries.Concat(references.AUTOSARReferences.Select(
            r => new MixedContentEntry(null, null, r, references.PropertyName, () => references.TryRemove(r))));

        /// <summary>Appends a string entry.</summary>
        public void AddStringContent(string value)
        {
            Insert(null, value);
        }

        /// <summary>Removes the first string entry with the value.</summary>
        public void RemoveStringContent(string value)
        {
            entries.FirstOrDefault(x => x.BaseElement == null && x.StringElement == value)?.DeleteContent();
        }

        /// <summary>Removes every entry; elements are deleted from the model.</summary>
        public void Clear()
        {
            entries.Select(x => x.BaseElement).OfType<BaseElement>().ToList().ForEach(e => e.Delete());
            entries.Clear();
            // The reference list's Reset reaches the view through this descriptor.
            references.Clear();
        }

        /// <summary>Returns an enumerator over the entries.</summary>
        public IEnumerator<object> GetEnumerator()
        {
            return MixedContentElements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Insert(BaseElement element, string text)
        {
            MixedContentEntry entry = null;
            entry = new MixedContentEntry(element, text, NoReference, PropertyName, () => Remove(entry));
            entries.Add(entry);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, entry));
        }

        private void Remove(MixedContentEntry entry)
        {
            entries.Remove(entry);
            (entry.BaseElement as BaseElement)?.Delete();
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, entry));
        }
    }

    /// <summary>An entry of mixed content: an element, a string or a reference; entries that are not references carry an Important access error.</summary>
    public class MixedContentEntry : IMixedContentElement
    {
        private readonly Action delete;

        /// <summary>Creates the entry of the property <paramref name="arAttribute"/>; <paramref name="delete"/> removes it.</summary>
        public MixedContentEntry(IBaseElement element, string text, ObjectReferenceState reference, string arAttribute, Action delete)
        {
            BaseElement = element;
            StringElement = text;
            ObjectReference = reference;
            ArAttribute = arAttribute;
            this.delete = delete;
        }

        /// <summary>Gets the element, if the entry is one.</summary>
        public IBaseElement BaseElement { get; }

        /// <summary>Gets the reference, or a state with an Important access error.</summary>
        public ObjectReferenceState ObjectReference { get; }

        /// <summary>Gets the string, if the entry is one.</summary>
        public string StringElement { get; }

        /// <summary>Gets the string: the only primitive value mixed content holds.</summary>
        public object ValueElement => StringElement;

        /// <summary>Gets the name of the property the entry belongs to.</summary>
        public string ArAttribute { get; }

        /// <summary>Removes the entry.</summary>
        public void DeleteContent()
        {
            delete();
        }
    }
}
