// Stand-in for the host's model implementation: an in-memory project with AUTOSAR root, packages, signals and files.
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.AUTOSAR403.AutosarTopLevelStructure;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.InMemoryModel
{
    /// <summary>An in-memory project with its file path and AUTOSAR root.</summary>
    public class Project
    {
        /// <summary>Creates a project with an empty root.</summary>
        public Project(string file = null)
        {
            File = new ValueHolder<string>(file);
            RootAUTOSAR = new ValueHolder<IAUTOSAR>(new AutosarRoot(this));
        }

        /// <summary>Gets the project file path.</summary>
        public ValueHolder<string> File { get; }

        /// <summary>Gets the AUTOSAR root.</summary>
        public ValueHolder<IAUTOSAR> RootAUTOSAR { get; }

        /// <summary>Gets the root and all elements it owns, directly or indirectly.</summary>
        public IEnumerable<IBaseElement> Elements => Walk(RootAUTOSAR.Value);

        private static IEnumerable<IBaseElement> Walk(IBaseElement element)
        {
            return new[] { element }.Concat(element.OwnedEntities.Cast<IBaseElement>().SelectMany(Walk));
        }
    }

    /// <summary>The AUTOSAR root of a project.</summary>
    public class AutosarRoot : BaseElement, IAUTOSAR
    {
        private readonly Project project;

        /// <summary>Creates the root of a project.</summary>
        public AutosarRoot(Project project)
            : base(null)
        {
            this.project = project;
        }

        /// <summary>Returns the project.</summary>
        public override Project GetProject()
        {
            return project;
        }
    }

    /// <summary>The order of a value's bytes.</summary>
    public enum ByteOrderEnum
    {
        /// <summary>Big endian.</summary>
        MostSignificantByteFirst,
        /// <summary>Little endian.</summary>
        MostSignificantByteLast,
        /// <summary>No order: a byte stream.</summary>
        Opaque
    }

    /// <summary>
    /// A package; it can own packages, signals and files. Beside its short name and description it has a property of
    /// every kind the Advanced tree shows.
    /// </summary>
    public class ARPackage : Identifiable, IARPackage
    {
        /// <summary>Creates a package in the owner (the root or a package).</summary>
        public ARPackage(BaseElement owner, string shortName, string description = null)
            : base(owner, shortName, description)
        {
            Hold("Category", (string)null);
            Hold("Revision", 0);
            Hold("ByteOrder", ByteOrderEnum.MostSignificantByteFirst);
            Add(new PrimitiveListDescriptor<string>(this, "Keywords"));
            Add(new CreateablePropertyDescriptor(this, "MainSignal", typeof(SystemSignal)));
            Add(new PropertyDescriptor(this, "Content", typeof(SystemSignal), typeof(ARPackage)));
            Signals = Add(new CreateableListDescriptor(this, "Signals", typeof(SystemSignal)));
            Add(new ListDescriptor(this, "Elements", typeof(SystemSignal), typeof(ARPackage)));
            BasePackage = Add(new ORPropertyDescriptor(this, "BasePackage", typeof(IARPackage), "AR-PACKAGE"));
            UsedPackages = Add(new ORListDescriptor(this, "UsedPackages", typeof(IARPackage), "AR-PACKAGE"));
            IntroductionRefs = Add(new ORListDescriptor(this, "PackageRef", typeof(IARPackage), "AR-PACKAGE", true));
            Introduction = Add(new MixedContentDescriptor(this, "Introduction", IntroductionRefs, typeof(SystemSignal)));
        }

        /// <summary>Gets the list of the package's signals.</summary>
        public ICreateableListDescriptor Signals { get; }

        /// <summary>Gets the reference to a base package.</summary>
        public IORPropertyDescriptor BasePackage { get; }

        /// <summary>Gets the references to used packages.</summary>
        public IORListDescriptor UsedPackages { get; }

        /// <summary>Gets the introduction: text, signals and package references.</summary>
        public IMixedStringContentDescriptor Introduction { get; }

        /// <summary>Gets the package references of the introduction.</summary>
        public IORListDescriptor IntroductionRefs { get; }

        /// <summary>Returns the failed results of the element's rules, and an info if the package has no description.</summary>
        public override IEnumerable<ElementCheckResult> Check()
        {
            return string.IsNullOrEmpty(Description.Value)
                ? base.Check().Concat(new[] { ElementCheckResult.Failure("The package has no description.", Severity.Info) })
                : base.Check();
        }
    }

    /// <summary>A signal: an identifiable element that is not a package.</summary>
    public class SystemSignal : Identifiable
    {
        /// <summary>Creates a signal in the owner.</summary>
        public SystemSignal(BaseElement owner, string shortName, string description = null)
            : base(owner, shortName, description)
        {
        }
    }

    /// <summary>An AUTOSAR file with a location; the location must not be null.</summary>
    public class ARFile : BaseElement, IARFile
    {
        /// <summary>Creates a file in the owner.</summary>
        public ARFile(BaseElement owner, Uri uri = null)
            : base(owner)
        {
            Uri = Hold("Uri", uri, CheckUri);
        }

        /// <summary>Gets the file location.</summary>
        public IPropertyDescriptor<Uri> Uri { get; }

        /// <summary>Returns the failed result of the location rule, if any.</summary>
        public override IEnumerable<ElementCheckResult> Check()
        {
            return new[] { CheckUri(Uri.Value) }.Where(r => !r);
        }

        private static ElementCheckResult CheckUri(Uri uri)
        {
            return uri == null ? ElementCheckResult.Failure("The file location must not be empty.") : ElementCheckResult.Success();
        }
    }
}
