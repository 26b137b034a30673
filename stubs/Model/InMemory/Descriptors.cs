// Stand-in for the host's model implementation: the in-memory descriptors of primitive values, element properties
// and lists, and the creation delegates that make new in-memory elements for them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.InMemoryModel
{
    /// <summary>
    /// The base of the in-memory descriptors: one property of an element. Each Is…Descriptor flag is true for the
    /// descriptor's own kind only; changes are raised under the property's GUI name.
    /// </summary>
    public abstract class Descriptor : IBaseDescriptor, INotifyPropertyChanged
    {
        private readonly Type kind;
        private readonly BaseElement owner;

        /// <summary>Creates the descriptor of the owner's property; <paramref name="kind"/> is the descriptor interface it implements.</summary>
        protected Descriptor(Type kind, BaseElement owner, string name)
        {
            this.kind = kind;
            this.owner = owner;
            PropertyName = name;
        }

        /// <summary>Raised under <see cref="GetGuiPropertyName"/> when the value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Gets false: the property is shown on its own.</summary>
        public virtual bool IsMixedContent => false;

        /// <summary>Gets whether this is an <see cref="ICreateableListDescriptor"/>.</summary>
        public bool IsCreateableListDescriptor => kind == typeof(ICreateableListDescriptor);

        /// <summary>Gets whether this is an <see cref="ICreateablePropertyDescriptor"/>.</summary>
        public bool IsCreateablePropertyDescriptor => kind == typeof(ICreateablePropertyDescriptor);

        /// <summary>Gets whether this is an <see cref="IListDescriptor"/> of elements.</summary>
        public bool IsListDescriptor => kind == typeof(IListDescriptor);

        /// <summary>Gets whether this is an <see cref="IORListDescriptor"/>.</summary>
        public bool IsORListDescriptor => kind == typeof(IORListDescriptor);

        /// <summary>Gets whether this is an <see cref="IORPropertyDescriptor"/>.</summary>
        public bool IsORPropertyDescriptor => kind == typeof(IORPropertyDescriptor);

        /// <summary>Gets whether this is an <see cref="IPrimitiveDescriptor"/>.</summary>
        public bool IsPrimitiveDescriptor => kind == typeof(IPrimitiveDescriptor);

        /// <summary>Gets whether this is an <see cref="IPrimitiveListDescriptor"/>.</summary>
        public bool IsPrimitiveListDescriptor => kind == typeof(IPrimitiveListDescriptor);

        /// <summary>Gets whether this is an <see cref="IPropertyDescriptor"/> whose element type is chosen.</summary>
        public bool IsPropertyDescriptor => kind == typeof(IPropertyDescriptor);

        /// <summary>Gets whether this is an <see cref="IMixedContentDescriptor"/> without strings.</summary>
        public bool IsMixedContentDescriptor => kind == typeof(IMixedContentDescriptor);

        /// <summary>Gets whether this is an <see cref="IMixedStringContentDescriptor"/>.</summary>
        public bool IsMixedStringContentDescriptor => kind == typeof(IMixedStringContentDescriptor);

        /// <summary>Gets the property name.</summary>
        public string GetGuiPropertyName => PropertyName;

        /// <summary>Gets the property name.</summary>
        public string PropertyName { get; }

        /// <summary>Gets the owner's type and the property name.</summary>
        public string Description => owner.ElementType + "." + PropertyName;

        /// <summary>Raises <see cref="PropertyChanged"/> under <see cref="GetGuiPropertyName"/>.</summary>
        protected void OnChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(GetGuiPropertyName));
        }

        /// <summary>Parses a value to <typeparamref name="T"/>: a T is taken as it is, text is read with the current culture.</summary>
        protected static ElementCheckResult Parse<T>(object value, out T parsed)
        {
            parsed = default(T);
            try
            {
                parsed = value is T || (value == null && parsed == null)
                    ? (T)value
                    : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(null, CultureInfo.CurrentCulture, value);
                return ElementCheckResult.Success();
            }
            catch (Exception)
            {
                // The converters throw Exception, FormatException, ArgumentException or NotSupportedException.
                return ElementCheckResult.Failure("'" + value + "' is not a valid " + typeof(T).Name + ".");
            }
        }
    }

    /// <summary>A primitive property that stores into one of the element's value holders, so the element's rule applies.</summary>
    public class PrimitiveDescriptor<T> : Descriptor, IPrimitiveDescriptor
    {
        private readonly ValueHolder<T> holder;

        /// <summary>Creates the descriptor of the owner's property held in <paramref name="holder"/>.</summary>
        public PrimitiveDescriptor(BaseElement owner, string name, ValueHolder<T> holder)
            : base(typeof(IPrimitiveDescriptor), owner, name)
        {
            this.holder = holder;
            holder.PropertyChanged += (s, e) => OnChanged();
        }

        /// <summary>Gets <typeparamref name="T"/>.</summary>
        public Type ValueType => typeof(T);

        /// <summary>Returns the held value.</summary>
        public object GetValue()
        {
            return holder.Value;
        }

        /// <summary>Returns the parse failure, else the holder rule's result for the parsed value.</summary>
        public ElementCheckResult CheckSet(object value)
        {
            T parsed;
            ElementCheckResult result = Parse(value, out parsed);
            return result ? holder.Check(parsed) : result;
        }

        /// <summary>Stores the parsed value if the holder's rule allows it.</summary>
        public void Set(object value)
        {
            T parsed;
            if (Parse(value, out parsed))
            {
                holder.TrySet(parsed);
            }
        }
    }

    /// <summary>Creates an in-memory element of one type in an owner, with a free short name, and hands it on.</summary>
    public class CreationDelegate : ICreationDelegate
    {
        private readonly Type type;
        private readonly BaseElement owner;
        private readonly Func<ElementCheckResult> check;
        private readonly Action<BaseElement> place;

        /// <summary>
        /// Creates the delegate of an in-memory element type with a (owner, short name, description) constructor;
        /// <paramref name="check"/> says whether a new element may be placed, <paramref name="place"/> places it.
        /// </summary>
        public CreationDelegate(Type type, BaseElement owner, Func<ElementCheckResult> check, Action<BaseElement> place)
        {
            this.type = type;
            this.owner = owner;
            this.check = check;
            this.place = place;
        }

        /// <summary>Gets the type name.</summary>
        public string TypeName => type.Name;

        /// <summary>Gets the model interface of the type: the one that derives from the most others.</summary>
        public Type InterfaceType => type.GetInterfaces().OrderByDescending(i => i.GetInterfaces().Length).First();

        /// <summary>Returns whether a new element may be placed.</summary>
        public ElementCheckResult CheckCreateNew()
        {
            return check();
        }

        /// <summary>Creates the element in the owner, places it and returns it.</summary>
        public object CreateNew()
        {
            var element = (BaseElement)Activator.CreateInstance(type, owner, owner.NewShortName(type.Name), null);
            place(element);
            return element;
        }
    }

    /// <summary>A property that holds one element, created from a type chosen among <see cref="CreateableTypes"/>.</summary>
    public class PropertyDescriptor : Descriptor, IPropertyDescriptor
    {
        private readonly List<ICreationDelegate> types;
        private BaseElement value;

        /// <summary>Creates the descriptor of the owner's property with the element types it can hold.</summary>
        public PropertyDescriptor(BaseElement owner, string name, params Type[] types)
            : this(typeof(IPropertyDescriptor), owner, name, types)
        {
        }

        /// <summary>Creates the descriptor of a kind derived from this one.</summary>
        protected PropertyDescriptor(Type kind, BaseElement owner, string name, Type[] types)
            : base(kind, owner, name)
        {
            this.types = types.Select(t => (ICreationDelegate)new CreationDelegate(t, owner, CheckSetNew, Put)).ToList();
        }

        /// <summary>Gets the types a new element can have.</summary>
        public IEnumerable<ICreationDelegate> CreateableTypes => types;

        /// <summary>Returns the element, or null.</summary>
        public object GetValue()
        {
            return value;
        }

        /// <summary>Returns success: a new element replaces the one held, which is deleted.</summary>
        public ElementCheckResult CheckSetNew()
        {
            return ElementCheckResult.Success();
        }

        /// <summary>Returns success: the property may always be cleared.</summary>
        public ElementCheckResult CheckClear()
        {
            return ElementCheckResult.Success();
        }

        /// <summary>Deletes the element from the model.</summary>
        public void Clear()
        {
            Put(null);
        }

        private void Put(BaseElement element)
        {
            value?.Delete();
            value = element;
            OnChanged();
        }
    }

    /// <summary>A property that holds one element of a fixed type, created new.</summary>
    public class CreateablePropertyDescriptor : PropertyDescriptor, ICreateablePropertyDescriptor
    {
        /// <summary>Creates the descriptor of the owner's property with the element type it holds.</summary>
        public CreateablePropertyDescriptor(BaseElement owner, string name, Type type)
            : base(typeof(ICreateablePropertyDescriptor), owner, name, new[] { type })
        {
        }

        /// <summary>Creates the element and sets it.</summary>
        public void SetNew()
        {
            CreateableTypes.Single().CreateNew();
        }
    }

    /// <summary>
    /// A list of elements, created from a type chosen among <see cref="CreateableTypes"/>; the base of the other lists.
    /// Add and Remove are raised for one entry, Reset for <see cref="Clear"/> and <see cref="TryMove"/>.
    /// </summary>
    public class ListDescriptor : Descriptor, IListDescriptor
    {
        private readonly List<ICreationDelegate> types;

        /// <summary>Creates the descriptor of the owner's list with the element types it can hold.</summary>
        public ListDescriptor(BaseElement owner, string name, params Type[] types)
            : this(typeof(IListDescriptor), owner, name, types)
        {
        }

        /// <summary>Creates the descriptor of a kind derived from this one.</summary>
        protected ListDescriptor(Type kind, BaseElement owner, string name, Type[] types)
            : base(kind, owner, name)
        {
            this.types = types.Select(t => (ICreationDelegate)new CreationDelegate(t, owner, ElementCheckResult.Success, e => Insert(e))).ToList();
        }

        /// <summary>Raised when entries are added, removed, cleared or moved.</summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>Gets the number of entries.</summary>
        public int Count => Items.Count;

        /// <summary>Gets false: the entries keep the order they are given.</summary>
        public bool IsDefaultSorting => false;

        /// <summary>Gets the types a new entry can have.</summary>
        public IEnumerable<ICreationDelegate> CreateableTypes => types;

        /// <summary>Gets the entries.</summary>
        protected List<object> Items { get; } = new List<object>();

        /// <summary>Returns success: an entry may always be removed, and removing one that is not there changes nothing.</summary>
        public ElementCheckResult CheckRemove(object element)
        {
            return ElementCheckResult.Success();
        }

        /// <summary>Removes the entry; an element is deleted from the model.</summary>
        public void Remove(object element)
        {
            int index = IndexOf(element);
            if (index >= 0)
            {
                object item = Items[index];
                Items.RemoveAt(index);
                (item as BaseElement)?.Delete();
                Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            }
        }

        /// <summary>Returns success: the list may always be cleared.</summary>
        public ElementCheckResult CheckClear()
        {
            return ElementCheckResult.Success();
        }

        /// <summary>Removes every entry; elements are deleted from the model.</summary>
        public void Clear()
        {
            Items.OfType<BaseElement>().ToList().ForEach(e => e.Delete());
            Items.Clear();
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>Moves an entry of the list to an index within it.</summary>
        public ElementCheckResult TryMove(object element, int newIndex)
        {
            int index = IndexOf(element);
            if (index < 0 || newIndex < 0 || newIndex >= Count)
            {
                return ElementCheckResult.Failure("'" + element + "' cannot be moved to position " + (newIndex + 1) + " of '" + PropertyName + "'.");
            }
            object item = Items[index];
            Items.RemoveAt(index);
            Items.Insert(newIndex, item);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            return ElementCheckResult.Success();
        }

        /// <summary>Returns an enumerator over the entries.</summary>
        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        /// <summary>Returns the index of the entry an argument stands for, or -1.</summary>
        protected virtual int IndexOf(object item)
        {
            return Items.IndexOf(item);
        }

        /// <summary>Appends an entry.</summary>
        protected ElementCheckResult Insert(object item)
        {
            Items.Add(item);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, Items.Count - 1));
            return ElementCheckResult.Success();
        }

        private void Raise(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
    }

    /// <summary>A list of elements of a fixed type, created new.</summary>
    public class CreateableListDescriptor : ListDescriptor, ICreateableListDescriptor
    {
        /// <summary>Creates the descriptor of the owner's list with the element type it holds.</summary>
        public CreateableListDescriptor(BaseElement owner, string name, Type type)
            : base(typeof(ICreateableListDescriptor), owner, name, new[] { type })
        {
        }

        /// <summary>Returns whether a new element may be added.</summary>
        public ElementCheckResult CheckAddNew()
        {
            return CreateableTypes.Single().CheckCreateNew();
        }

        /// <summary>Creates an element and appends it.</summary>
        public void AddNew()
        {
            CreateableTypes.Single().CreateNew();
        }
    }

    /// <summary>A list of primitive values of type <typeparamref name="T"/>; text is parsed with the current culture.</summary>
    public class PrimitiveListDescriptor<T> : ListDescriptor, IPrimitiveListDescriptor
    {
        /// <summary>Creates the descriptor of the owner's list.</summary>
        public PrimitiveListDescriptor(BaseElement owner, string name)
            : base(typeof(IPrimitiveListDescriptor), owner, name, new Type[0])
        {
        }

        /// <summary>Gets <typeparamref name="T"/>.</summary>
        public Type ValueType => typeof(T);

        /// <summary>A value may be added if it parses.</summary>
        public ElementCheckResult CheckAdd(object value)
        {
            T parsed;
            return Parse(value, out parsed);
        }

        /// <summary>Appends the parsed value.</summary>
        public void Add(object value)
        {
            T parsed;
            if (Parse(value, out parsed))
            {
                Insert(parsed);
            }
        }

        /// <summary>Returns the index of the first entry equal to the parsed value, or -1.</summary>
        protected override int IndexOf(object item)
        {
            T parsed;
            return Parse(item, out parsed) ? Items.IndexOf(parsed) : -1;
        }
    }
}
