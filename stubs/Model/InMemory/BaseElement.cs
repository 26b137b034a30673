// Stand-in for the host's model implementation: the base of the in-memory elements, their value holders and descriptors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.InMemoryModel
{
    /// <summary>Holds a value; <see cref="TrySet"/> sets it unless the rule refuses it with an error.</summary>
    public class ValueHolder<T> : IPropertyDescriptor<T>
    {
        private readonly Func<T, ElementCheckResult> rule;

        /// <summary>Creates a holder with an initial value and an optional rule for new values.</summary>
        public ValueHolder(T value, Func<T, ElementCheckResult> rule = null)
        {
            Value = value;
            this.rule = rule;
        }

        /// <summary>Raised when the value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Gets the value.</summary>
        public T Value { get; private set; }

        /// <summary>Returns the rule's result for a new value.</summary>
        public ElementCheckResult Check(T value)
        {
            return rule == null ? ElementCheckResult.Success() : rule(value);
        }

        /// <summary>Sets the value unless the rule fails with an error (a warning or info still sets it) and returns the rule's result.</summary>
        public ElementCheckResult TrySet(T value)
        {
            ElementCheckResult result = Check(value);
            if ((result || result.Message.Severity != Severity.Error) && !Equals(Value, value))
            {
                Value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
            return result;
        }
    }

    /// <summary>An in-memory model element; it adds itself to its owner and keeps the descriptors of its properties.</summary>
    public abstract class BaseElement : IBaseElement, IContainsIcons
    {
        private readonly List<BaseElement> owned = new List<BaseElement>();
        private readonly List<IBaseDescriptor> descriptors = new List<IBaseDescriptor>();
        private readonly BaseElement owner;

        /// <summary>Creates the element and adds it to the owner's owned elements.</summary>
        protected BaseElement(BaseElement owner)
        {
            this.owner = owner;
            owner?.owned.Add(this);
        }

        /// <summary>Raised when a property of the element changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Gets the descriptors of the element's properties.</summary>
        public IEnumerable<IBaseDescriptor> Descriptors => descriptors;

        /// <summary>Gets the descriptors of the element's properties; all are shown.</summary>
        public IEnumerable<IBaseDescriptor> VisibleDescriptors => descriptors;

        /// <summary>Gets the owned elements.</summary>
        public IEnumerable OwnedEntities => owned;

        /// <summary>Gets the owner.</summary>
        public IBaseElement Owner => owner;

        /// <summary>Gets the unique id.</summary>
        public Guid SdId { get; } = Guid.NewGuid();

        /// <summary>Gets the class description (the type name).</summary>
        public string AUTOSARClassDescription => ElementType;

        /// <summary>Gets the type name.</summary>
        public string ElementType => GetType().Name;

        /// <summary>Gets or sets whether the element is deleted.</summary>
        public bool IsDeleted { get; set; }

        /// <summary>Gets the icon (without image).</summary>
        public ElementIcon ActualWpfImage { get; } = new ElementIcon();

        /// <summary>Returns the project of the element's root.</summary>
        public virtual Project GetProject()
        {
            return owner?.GetProject();
        }

        /// <summary>Returns the failed results of the element's rules.</summary>
        public virtual IEnumerable<ElementCheckResult> Check()
        {
            return Enumerable.Empty<ElementCheckResult>();
        }

        /// <summary>
        /// Creates a value holder whose changes raise <see cref="PropertyChanged"/> under the given name, and the
        /// primitive descriptor of that name that stores into it.
        /// </summary>
        protected ValueHolder<T> Hold<T>(string propertyName, T value, Func<T, ElementCheckResult> rule = null)
        {
            var holder = new ValueHolder<T>(value, rule);
            holder.PropertyChanged += (s, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            Add(new PrimitiveDescriptor<T>(this, propertyName, holder));
            return holder;
        }

        /// <summary>Adds a descriptor to the element's descriptors and returns it.</summary>
        protected T Add<T>(T descriptor)
            where T : IBaseDescriptor
        {
            descriptors.Add(descriptor);
            return descriptor;
        }

        /// <summary>Returns "<paramref name="prefix"/>1", "2", ... whichever is first not a short name of an owned element.</summary>
        internal string NewShortName(string prefix)
        {
            return Enumerable.Range(1, int.MaxValue).Select(i => prefix + i)
                .First(name => !owned.OfType<IReferrable>().Any(x => x.ShortName.Value == name));
        }

        /// <summary>Removes the element from its owner and marks it deleted.</summary>
        internal void Delete()
        {
            owner?.owned.Remove(this);
            IsDeleted = true;
        }
    }

    /// <summary>An in-memory element with a short name that is non-empty and unique among its owner's elements.</summary>
    public abstract class Referrable : BaseElement, IReferrable
    {
        /// <summary>Creates the element with a short name.</summary>
        protected Referrable(BaseElement owner, string shortName)
            : base(owner)
        {
            ShortName = Hold("ShortName", shortName, CheckShortName);
        }

        /// <summary>Gets the short name.</summary>
        public IPropertyDescriptor<string> ShortName { get; }

        /// <summary>Gets the icon (without image).</summary>
        public ElementIcon DefaultWpfImage => ActualWpfImage;

        /// <summary>Returns the failed result of the short-name rule, if any.</summary>
        public override IEnumerable<ElementCheckResult> Check()
        {
            return new[] { CheckShortName(ShortName.Value) }.Where(r => !r);
        }

        private ElementCheckResult CheckShortName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return ElementCheckResult.Failure("The short name must not be empty.");
            }
            bool taken = Owner != null && Owner.OwnedEntities.OfType<IReferrable>()
                .Any(x => x != this && x.ShortName.Value == name);
            return taken ? ElementCheckResult.Failure("The short name '" + name + "' is already used.") : ElementCheckResult.Success();
        }
    }

    /// <summary>An in-memory referrable with a description and custom attributes.</summary>
    public abstract class Identifiable : Referrable, IIdentifiable
    {
        /// <summary>Creates the element with a short name and a description.</summary>
        protected Identifiable(BaseElement owner, string shortName, string description)
            : base(owner, shortName)
        {
            Description = Hold("Description", description, CheckDescription);
        }

        /// <summary>Gets the description.</summary>
        public IPropertyDescriptor<string> Description { get; }

        /// <summary>Gets the custom file attributes.</summary>
        public CustomAttributeCollection<CustomFileAttribute> CustomFileAttributes { get; } = new CustomAttributeCollection<CustomFileAttribute>();

        /// <summary>Gets the custom string attributes.</summary>
        public CustomAttributeCollection<CustomStringAttribute> CustomStringAttributes { get; } = new CustomAttributeCollection<CustomStringAttribute>();

        /// <summary>Returns the failed results of the short-name and description rules.</summary>
        public override IEnumerable<ElementCheckResult> Check()
        {
            return base.Check().Concat(new[] { CheckDescription(Description.Value) }.Where(r => !r));
        }

        private static ElementCheckResult CheckDescription(string description)
        {
            return description != null && (description.StartsWith(" ") || description.EndsWith(" "))
                ? ElementCheckResult.Failure("The description starts or ends with a space.", Severity.Warning)
                : ElementCheckResult.Success();
        }
    }
}
