// Stand-in for the host's model implementation: an in-memory project with AUTOSAR root, packages and files.
using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>A package; it can own packages and files.</summary>
    public class ARPackage : Referrable, IARPackage
    {
        /// <summary>Creates a package in the owner (the root or a package).</summary>
        public ARPackage(BaseElement owner, string shortName, string description = null)
            : base(owner, shortName)
        {
            Description = Hold("Description", description);
        }

        /// <summary>Gets the description.</summary>
        public IPropertyDescriptor<string> Description { get; }

        /// <summary>Gets the custom file attributes.</summary>
        public CustomAttributeCollection<CustomFileAttribute> CustomFileAttributes { get; } = new CustomAttributeCollection<CustomFileAttribute>();

        /// <summary>Gets the custom string attributes.</summary>
        public CustomAttributeCollection<CustomStringAttribute> CustomStringAttributes { get; } = new CustomAttributeCollection<CustomStringAttribute>();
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
