// Stand-in for the host's model implementation: in-memory reference descriptors, whose AUTOSAR paths resolve against
// the project's elements.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.InMemoryModel
{
    /// <summary>The rules of references from an owner to elements of one type with one destination name.</summary>
    internal class ReferenceRules
    {
        private readonly BaseElement owner;

        /// <summary>Creates the rules of references to elements of <paramref name="refType"/>, written with <paramref name="dest"/>.</summary>
        public ReferenceRules(BaseElement owner, Type refType, string dest)
        {
            this.owner = owner;
            ORefType = refType;
            PossibleDests = new[] { dest };
        }

        /// <summary>Gets the type of the referenced elements.</summary>
        public Type ORefType { get; }

        /// <summary>Gets the one destination name.</summary>
        public IEnumerable<string> PossibleDests { get; }

        /// <summary>Only elements of <see cref="ORefType"/> may be referenced.</summary>
        public ElementCheckResult Check(IBaseElement element)
        {
            return ORefType.IsInstanceOfType(element)
                ? ElementCheckResult.Success()
                : ElementCheckResult.Failure("Only elements of type " + ORefType.Name + " can be referenced here.");
        }

        /// <summary>A path must not be empty and the destination must be a possible one.</summary>
        public ElementCheckResult Check(string path, string dest)
        {
            if (string.IsNullOrEmpty(path))
            {
                return ElementCheckResult.Failure("The reference path must not be empty.");
            }
            return PossibleDests.Contains(dest)
                ? ElementCheckResult.Success()
                : ElementCheckResult.Failure("'" + dest + "' is not a possible destination; use " + string.Join(", ", PossibleDests) + ".");
        }

        /// <summary>Returns the absolute path and the destination of an element.</summary>
        public ExportInformation Export(IBaseElement element)
        {
            return new ExportInformation(PathOf(element), PossibleDests.First(), null);
        }

        /// <summary>
        /// Finds the element of <see cref="ORefType"/> at the path among the project's elements: accessible if found,
        /// else defined but not available. A path without a leading '/' is read below its base.
        /// </summary>
        public ObjectReferenceState Resolve(ExportInformation reference)
        {
            string path = reference.Path.StartsWith("/") ? reference.Path : (reference.Base ?? string.Empty).TrimEnd('/') + "/" + reference.Path;
            IReferrable target = owner.GetProject().Elements.OfType<IReferrable>()
                .FirstOrDefault(e => ORefType.IsInstanceOfType(e) && PathOf(e) == path);
            return new ObjectReferenceState(reference, target, target == null
                ? ORTargetAccessErrorKind.AUTOSARTargetDefinedButNotAvailable
                : ORTargetAccessErrorKind.Accessible);
        }

        /// <summary>Returns whether two references have the same path, destination and base.</summary>
        public static bool Same(ExportInformation a, ExportInformation b)
        {
            return a.Path == b.Path && a.Dest == b.Dest && (a.Base ?? string.Empty) == (b.Base ?? string.Empty);
        }

        private static string PathOf(IBaseElement element)
        {
            return element is IReferrable referrable ? PathOf(element.Owner) + "/" + referrable.ShortName.Value : string.Empty;
        }
    }

    /// <summary>A reference to one element.</summary>
    public class ORPropertyDescriptor : Descriptor, IORPropertyDescriptor
    {
        private readonly ReferenceRules rules;
        private ExportInformation reference;

        /// <summary>Creates the descriptor of the owner's reference to an element of <paramref name="refType"/>, written with <paramref name="dest"/>.</summary>
        public ORPropertyDescriptor(BaseElement owner, string name, Type refType, string dest)
            : base(typeof(IORPropertyDescriptor), owner, name)
        {
            rules = new ReferenceRules(owner, refType, dest);
        }

        /// <summary>Gets the resolved reference, or the empty state when there is none.</summary>
        public ObjectReferenceState AUTOSARReference => reference == null ? ObjectReferenceState.Empty : rules.Resolve(reference);

        /// <summary>Gets the one destination name.</summary>
        public IEnumerable<string> PossibleDests => rules.PossibleDests;

        /// <summary>Gets the type of the referenced element.</summary>
        public Type ORefType => rules.ORefType;

        /// <summary>Gets no types: a reference creates no element.</summary>
        public IEnumerable<ICreationDelegate> CreateableTypes => Enumerable.Empty<ICreationDelegate>();

        /// <summary>Returns the referenced element if it is found, else null.</summary>
        public object GetValue()
        {
            return AUTOSARReference.Target;
        }

        /// <summary>Only elements of <see cref="ORefType"/> may be referenced.</summary>
        public ElementCheckResult CheckSet(IBaseElement element)
        {
            return rules.Check(element);
        }

        /// <summary>References the element if the check allows it.</summary>
        public ElementCheckResult TrySet(IBaseElement element)
        {
            ElementCheckResult result = CheckSet(element);
            return result ? Put(rules.Export(element)) : result;
        }

        /// <summary>Sets the reference by path if the path and the destination are accepted.</summary>
        public ElementCheckResult TrySet(string arPath, string dest, string @base)
        {
            ElementCheckResult result = rules.Check(arPath, dest);
            return result ? Put(new ExportInformation(arPath, dest, @base)) : result;
        }

        /// <summary>Returns success: the reference may always be cleared.</summary>
        public ElementCheckResult CheckClear()
        {
            return ElementCheckResult.Success();
        }

        /// <summary>Clears the reference.</summary>
        public void Clear()
        {
            Put(null);
        }

        /// <summary>Clears the reference.</summary>
        public ElementCheckResult TryClear()
        {
            return Put(null);
        }

        private ElementCheckResult Put(ExportInformation value)
        {
            reference = value;
            OnChanged();
            return ElementCheckResult.Success();
        }
    }

    /// <summary>A list of references to elements; the same reference is not added twice.</summary>
    public class ORListDescriptor : ListDescriptor, IORListDescriptor
    {
        private readonly ReferenceRules rules;

        /// <summary>
        /// Creates the descriptor of the owner's references to elements of <paramref name="refType"/>, written with
        /// <paramref name="dest"/>; <paramref name="isMixedContent"/> for the references of the owner's mixed content.
        /// </summary>
        public ORListDescriptor(BaseElement owner, string name, Type refType, string dest, bool isMixedContent = false)
            : base(typeof(IORListDescriptor), owner, name, new Type[0])
        {
            rules = new ReferenceRules(owner, refType, dest);
            IsMixedContent = isMixedContent;
        }

        /// <summary>Gets whether the references belong to the owner's mixed content and are shown there.</summary>
        public override bool IsMixedContent { get; }

        /// <summary>Gets the resolved references.</summary>
        public IEnumerable<ObjectReferenceState> AUTOSARReferences => Items.Cast<ExportInformation>().Select(rules.Resolve);

        /// <summary>Gets the one destination name.</summary>
        public IEnumerable<string> PossibleDests => rules.PossibleDests;

        /// <summary>Gets the type of the referenced elements.</summary>
        public Type ORefType => rules.ORefType;

        /// <summary>An element of <see cref="ORefType"/> may be referenced once.</summary>
        public ElementCheckResult CheckAdd(IBaseElement element)
        {
            ElementCheckResult result = rules.Check(element);
            return result ? CheckNew(rules.Export(element)) : result;
        }

        /// <summary>A path may be added once, with a possible destination.</summary>
        public ElementCheckResult CheckAdd(string arPath, string dest, string @base)
        {
            ElementCheckResult result = rules.Check(arPath, dest);
            return result ? CheckNew(new ExportInformation(arPath, dest, @base)) : result;
        }

        /// <summary>Adds a reference to the element if the check allows it.</summary>
        public ElementCheckResult TryAdd(IBaseElement element)
        {
            ElementCheckResult result = CheckAdd(element);
            return result ? Insert(rules.Export(element)) : result;
        }

        /// <summary>Adds a reference by path if the check allows it.</summary>
        public ElementCheckResult TryAdd(string arPath, string dest, string @base)
        {
            ElementCheckResult result = CheckAdd(arPath, dest, @base);
            return result ? Insert(new ExportInformation(arPath, dest, @base)) : result;
        }

        /// <summary>Removes the reference if it is in the list.</summary>
        public ElementCheckResult TryRemove(ObjectReferenceState state)
        {
            ElementCheckResult result = CheckRemove(state);
            if (result)
            {
                Remove(state);
            }
            return result;
        }

        /// <summary>Removes every reference.</summary>
        public ElementCheckResult TryClear()
        {
            Clear();
            return ElementCheckResult.Success();
        }

        /// <summary>Returns the index of the reference with the path, destination and base of a state or export information, or -1.</summary>
        protected override int IndexOf(object item)
        {
            ExportInformation reference = (item as ObjectReferenceState)?.ExportInformation ?? item as ExportInformation;
            return reference == null ? -1 : Items.FindIndex(x => ReferenceRules.Same((ExportInformation)x, reference));
        }

        private ElementCheckResult CheckNew(ExportInformation reference)
        {
            return IndexOf(reference) < 0
                ? ElementCheckResult.Success()
                : ElementCheckResult.Failure("'" + reference.Path + "' is already in '" + PropertyName + "'.");
        }
    }
}
