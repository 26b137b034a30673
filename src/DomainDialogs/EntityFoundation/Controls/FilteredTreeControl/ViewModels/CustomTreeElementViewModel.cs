/*
 * Tree element view model that stores a display name and an optional icon given at construction.
 * The constructor sets the name field directly but the icon through its property, so only the icon
 * raises a change notification. The one-argument constructor passes a null icon. Both setters are
 * protected, so only subclasses can change the values later.
 */
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Proxies;
using System.Windows.Media;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels
{
    public class CustomTreeElementViewModel : TreeElementViewModel
    {
        private string displayName;
        private ImageSource icon;

        public CustomTreeElementViewModel(string displayName, ImageSource icon)
        {
            this.displayName = displayName;
            this.Icon = icon;
        }

        public CustomTreeElementViewModel(string displayName)
            : this(displayName, null)
        {
        }

        #region ITreeElementViewModel Members

        public override string DisplayName
        {
            get
            {
                return this.displayName;
            }

            protected set
            {
                this.displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        public override ImageSource Icon
        {
            get
            {
                return this.icon;
            }
            protected set
            {
                this.icon = value;
                OnPropertyChanged("Icon");
            }
        }
        #endregion
    }
}
