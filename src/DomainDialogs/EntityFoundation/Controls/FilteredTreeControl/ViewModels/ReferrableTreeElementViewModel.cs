/*
 * Tree element view model backed by an IReferrable. The display name is read from the element's
 * short name on every get, and its protected setter does nothing.
 */
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using System.Linq;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using System.Windows.Media;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels
{
    public class ReferrableTreeElementViewModel : TreeElementViewModel
    {
        private IReferrable element;
        private ImageSource icon;

        public ReferrableTreeElementViewModel(IReferrable element)
        {
            this.Element = element;
        }

        #region ITreeElementViewModel Members

        public override string DisplayName
        {
            get
            {
                return this.Element.ShortName.Value;
            }
            protected set
            {
                // implicit from element
            }
        }

        public override ImageSource Icon
        {
            get
            {
                // An icon that has been set takes precedence. Without one, the icon comes from the
                // element, which must then implement IContainsIcons, or the cast throws.
                return this.icon == null ? ((IContainsIcons)this.Element).ActualWpfImage.Source : this.icon;
            }
            protected set
            {
                this.icon = value;
            }
        }
        #endregion

        #region ReferrableTreeElementViewModel Members

        /// <summary>
        /// Replacing Element raises only Element. DisplayName and Icon change with it, but no
        /// notification is raised for them.
        /// </summary>
        public IReferrable Element
        {
            get
            {
                return this.element;
            }
            set
            {
                this.element = value;
                OnPropertyChanged("Element");
            }
        }
        #endregion
    }
}
