using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels
{
    /// <summary>
    /// Interface for all elements within the tree.
    /// </summary>
    public interface ITreeElementViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The children of this element.
        /// </summary>
        ObservableCollection<ITreeElementViewModel> Children { get; }

        /// <summary>
        /// The owner of this element.
        /// </summary>
        ITreeElementViewModel Owner { get; set; }

        /// <summary>
        /// Indicates wether this element has children.
        /// </summary>
        bool HasChildren { get; }

        /// <summary>
        /// Indicates wether this element is visible within the tree.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// The name of this element.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// The icon of this element.
        /// </summary>
        ImageSource Icon { get; }

        /// <summary>
        /// Indicates wether this element is selected.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Indicates wether this element is selectable.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Method to handle selection changes.
        /// </summary>
        void SelectionChanged(bool newValue);

        /// <summary>
        /// Method to select the children of this element.
        /// </summary>
        void SelectAllChildren(bool newValue);

        /// <summary>
        /// Method to select the minimum branch of parent node.
        /// </summary>
        void SelectMinBranchOfParents(bool newValue);
    }
}
