// Stand-in for the host's entity descriptors: the interfaces through which the dialogs read and edit element properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors
{
    /// <summary>Describes one property of an element.</summary>
    public interface IBaseDescriptor
    {
        /// <summary>Gets whether the property has mixed content.</summary>
        bool IsMixedContent { get; }

        /// <summary>Gets whether this is an <see cref="ICreateableListDescriptor"/>.</summary>
        bool IsCreateableListDescriptor { get; }

        /// <summary>Gets whether this is an <see cref="ICreateablePropertyDescriptor"/>.</summary>
        bool IsCreateablePropertyDescriptor { get; }

        /// <summary>Gets whether this is an <see cref="IListDescriptor"/>.</summary>
        bool IsListDescriptor { get; }

        /// <summary>Gets whether this is an <see cref="IORListDescriptor"/>.</summary>
        bool IsORListDescriptor { get; }

        /// <summary>Gets whether this is an <see cref="IORPropertyDescriptor"/>.</summary>
        bool IsORPropertyDescriptor { get; }

        /// <summary>Gets whether this is an <see cref="IPrimitiveDescriptor"/>.</summary>
        bool IsPrimitiveDescriptor { get; }

        /// <summary>Gets whether this is an <see cref="IPrimitiveListDescriptor"/>.</summary>
        bool IsPrimitiveListDescriptor { get; }

        /// <summary>Gets whether this is an <see cref="IPropertyDescriptor"/>.</summary>
        bool IsPropertyDescriptor { get; }

        /// <summary>Gets whether this is an <see cref="IMixedContentDescriptor"/>.</summary>
        bool IsMixedContentDescriptor { get; }

        /// <summary>Gets whether this is an <see cref="IMixedStringContentDescriptor"/>.</summary>
        bool IsMixedStringContentDescriptor { get; }

        /// <summary>Gets the property name shown to the user.</summary>
        string GetGuiPropertyName { get; }

        /// <summary>Gets the property name.</summary>
        string PropertyName { get; }

        /// <summary>Gets the description.</summary>
        string Description { get; }
    }

    /// <summary>Creates a new element of one type.</summary>
    public interface ICreationDelegate
    {
        /// <summary>Gets the type name.</summary>
        string TypeName { get; }

        /// <summary>Gets the interface type of the created element.</summary>
        Type InterfaceType { get; }

        /// <summary>Creates the element.</summary>
        object CreateNew();

        /// <summary>Checks whether the element may be created.</summary>
        ElementCheckResult CheckCreateNew();
    }

    /// <summary>A property holding one element.</summary>
    public interface IPropertyDescriptor : IBaseDescriptor, INotifyPropertyChanged
    {
        /// <summary>Returns the value.</summary>
        object GetValue();

        /// <summary>Gets the types that can be created as value.</summary>
        IEnumerable<ICreationDelegate> CreateableTypes { get; }

        /// <summary>Checks whether the value may be cleared.</summary>
        ElementCheckResult CheckClear();

        /// <summary>Clears the value.</summary>
        void Clear();
    }

    /// <summary>A property holding a value of type <typeparamref name="T"/>.</summary>
    public interface IPropertyDescriptor<T> : INotifyPropertyChanged
    {
        /// <summary>Gets the value.</summary>
        T Value { get; }

        /// <summary>Sets the value if the check allows it.</summary>
        ElementCheckResult TrySet(T value);
    }

    /// <summary>A property whose element can be created new.</summary>
    public interface ICreateablePropertyDescriptor : IPropertyDescriptor
    {
        /// <summary>Checks whether a new element may be set.</summary>
        ElementCheckResult CheckSetNew();

        /// <summary>Sets a new element.</summary>
        void SetNew();
    }

    /// <summary>A property holding an object reference.</summary>
    public interface IORPropertyDescriptor : IPropertyDescriptor
    {
        /// <summary>Gets the reference state.</summary>
        ObjectReferenceState AUTOSARReference { get; }

        /// <summary>Gets the possible destination types.</summary>
        IEnumerable<string> PossibleDests { get; }

        /// <summary>Gets the type of the referenced elements.</summary>
        Type ORefType { get; }

        /// <summary>Checks whether the element may be referenced.</summary>
        ElementCheckResult CheckSet(IBaseElement element);

        /// <summary>References the element.</summary>
        ElementCheckResult TrySet(IBaseElement element);

        /// <summary>Sets the reference by path.</summary>
        ElementCheckResult TrySet(string arPath, string dest, string @base);

        /// <summary>Clears the reference.</summary>
        ElementCheckResult TryClear();
    }

    /// <summary>A property holding a primitive value.</summary>
    public interface IPrimitiveDescriptor : IBaseDescriptor, INotifyPropertyChanged
    {
        /// <summary>Returns the value.</summary>
        object GetValue();

        /// <summary>Gets the value type.</summary>
        Type ValueType { get; }

        /// <summary>Checks whether the value may be set.</summary>
        ElementCheckResult CheckSet(object value);

        /// <summary>Sets the value.</summary>
        void Set(object value);
    }

    /// <summary>A property holding a list.</summary>
    public interface IListDescriptor : IBaseDescriptor, IEnumerable, INotifyCollectionChanged
    {
        /// <summary>Gets the number of entries.</summary>
        int Count { get; }

        /// <summary>Gets whether the list keeps its default order.</summary>
        bool IsDefaultSorting { get; }

        /// <summary>Gets the types that can be created as entries.</summary>
        IEnumerable<ICreationDelegate> CreateableTypes { get; }

        /// <summary>Checks whether the entry may be removed.</summary>
        ElementCheckResult CheckRemove(object element);

        /// <summary>Removes the entry.</summary>
        void Remove(object element);

        /// <summary>Checks whether the list may be cleared.</summary>
        ElementCheckResult CheckClear();

        /// <summary>Clears the list.</summary>
        void Clear();

        /// <summary>Moves the entry to a new index.</summary>
        ElementCheckResult TryMove(object element, int newIndex);
    }

    /// <summary>A list whose entries can be created new.</summary>
    public interface ICreateableListDescriptor : IListDescriptor
    {
        /// <summary>Checks whether a new entry may be added.</summary>
        ElementCheckResult CheckAddNew();

        /// <summary>Adds a new entry.</summary>
        void AddNew();
    }

    /// <summary>A list of object references.</summary>
    public interface IORListDescriptor : IListDescriptor
    {
        /// <summary>Gets the reference states.</summary>
        IEnumerable<ObjectReferenceState> AUTOSARReferences { get; }

        /// <summary>Gets the possible destination types.</summary>
        IEnumerable<string> PossibleDests { get; }

        /// <summary>Gets the type of the referenced elements.</summary>
        Type ORefType { get; }

        /// <summary>Checks whether a reference to the element may be added.</summary>
        ElementCheckResult CheckAdd(IBaseElement element);

        /// <summary>Checks whether a reference by path may be added.</summary>
        ElementCheckResult CheckAdd(string arPath, string dest, string @base);

        /// <summary>Adds a reference to the element.</summary>
        ElementCheckResult TryAdd(IBaseElement element);

        /// <summary>Adds a reference by path.</summary>
        ElementCheckResult TryAdd(string arPath, string dest, string @base);

        /// <summary>Removes the reference.</summary>
        ElementCheckResult TryRemove(ObjectReferenceState state);

        /// <summary>Clears the list.</summary>
        ElementCheckResult TryClear();
    }

    /// <summary>A list of primitive values.</summary>
    public interface IPrimitiveListDescriptor : IListDescriptor
    {
        /// <summary>Gets the value type.</summary>
        Type ValueType { get; }

        /// <summary>Checks whether the value may be added.</summary>
        ElementCheckResult CheckAdd(object value);

        /// <summary>Adds the value.</summary>
        void Add(object value);
    }

    /// <summary>A property with mixed content: elements, references and strings.</summary>
    public interface IMixedContentDescriptor : IBaseDescriptor, IEnumerable<object>, INotifyCollectionChanged
    {
        /// <summary>Gets the types that can be created as entries.</summary>
        IEnumerable<ICreationDelegate> CreateableTypes { get; }

        /// <summary>Gets the entries.</summary>
        IEnumerable<IMixedContentElement> MixedContentElements { get; }

        /// <summary>Clears the content.</summary>
        void Clear();
    }

    /// <summary>Mixed content that can hold strings.</summary>
    public interface IMixedStringContentDescriptor : IMixedContentDescriptor
    {
        /// <summary>Adds a string.</summary>
        void AddStringContent(string value);

        /// <summary>Removes a string.</summary>
        void RemoveStringContent(string value);
    }
}
