namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl
{
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows.Media;
  using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels;


  /// <summary>
  /// Base for tree nodes whose selection spreads down to enabled, visible children and up through
  /// the owner chain; derived types supply the display name and icon.
  /// </summary>
  public abstract class TreeElementViewModel : ITreeElementViewModel, INotifyPropertyChanged
  {
    #region Fields

    /// <summary>
    /// The collection instance is never replaced, so bindings to Children keep working; add and
    /// remove items instead of assigning a new one.
    /// </summary>
    private ObservableCollection<ITreeElementViewModel> children = new ObservableCollection<ITreeElementViewModel>();

    private ITreeElementViewModel owner;
    private bool isSelected;
    private bool showElement = true;
    private bool isEnabled = true;
    #endregion // Fields

    #region Properties

    public abstract string DisplayName { get; protected set; }

    public abstract ImageSource Icon { get; protected set; }

    public ObservableCollection<ITreeElementViewModel> Children 
    { 
      get
      {
        return this.children;
      }
    }

    public ITreeElementViewModel Owner
    {
      get
      {
        return this.owner;
      }

      set
      {
        this.owner = value;
        OnPropertyChanged("Owner");
      }
    }

    public bool HasChildren
    {
      get
      {
        // Counts every child, including hidden or disabled ones.
        return this.children.Count > 0;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is visible.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is visible; otherwise, <c>false</c>.
    /// </value>
    public bool IsVisible
    {
      // Raises no change notification, so a bound view does not see later changes to this value.
      get
      {
        return showElement;
      }
      set
      {
        this.showElement = value;
      }
    }

    /// <summary>
    /// The setter only stores and notifies; propagation to children and owners happens only through
    /// SelectionChanged.
    /// </summary>
    public virtual bool IsSelected
    {
      get
      {
        return this.isSelected;
      }

      set
      {
        this.isSelected = value;
        OnPropertyChanged("IsSelected");
      }
    }


    public bool IsEnabled
    {
      get
      {
        return this.isEnabled;
      }

      set
      {
        this.isEnabled = value;
        OnPropertyChanged("IsEnabled");
      }
    }

    #endregion // Properties

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;


    #endregion INotifyPropertyChanged Members


    #region Protected Methods

    /// <summary>
    /// Notifies only when at least one handler is attached.
    /// </summary>
    protected virtual void OnPropertyChanged(string s)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(s));
      }
    }

    #endregion // Protected Methods

    /// <summary>
    /// Called when [property changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
    public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, e);
      }
    }

    /// <summary>
    /// Called when [is selected changed].
    /// </summary>
    /// <param name="newValue">if set to <c>true</c> [new value].</param>
    public void SelectionChanged(bool newValue)
    {
      this.SelectAllChildren(newValue);
      this.SelectMinBranchOfParents(newValue);
    }

    /// <summary>
    /// Selects all children.
    /// </summary>
    /// <param name="newValue">if set to <c>true</c> [new value].</param>
    public void SelectAllChildren(bool newValue)
    {
      // A disabled or hidden child is skipped together with its whole subtree, so its descendants
      // keep their state.
      foreach (ITreeElementViewModel model in this.Children)
      {
        if (model.IsEnabled && model.IsVisible)
        {
          model.IsSelected = newValue;
          model.SelectAllChildren(newValue);
        }
      }
    }

    /// <summary>
    /// Selects the min branch of parents.
    /// </summary>
    /// <param name="newValue">if set to <c>true</c> [new value].</param>
    public void SelectMinBranchOfParents(bool newValue)
    {
      // Selecting marks every ancestor up to the root as selected.
      if (this.Owner != null)
      {
        if (newValue)
        {
          this.Owner.IsSelected = true;
          this.Owner.SelectMinBranchOfParents(newValue);
        }
      }

      // Deselecting clears the owner only when none of its children is still selected, and then
      // repeats the check one level up; a selected sibling stops the walk.
      if (this.Owner != null && !newValue)
      {
        if (
          this.Owner.Children.All(model => !model.IsSelected))
        {
          this.Owner.IsSelected = false;
          this.Owner.SelectMinBranchOfParents(newValue);
        }
      }
    }
  }
}
