/*
 * Builds the root tree of child view models for an element and aggregates their validation state.
 * Assigning a non-null Element calls Initialize, which hooks the dialog's closing event and
 * creates one child per visible descriptor, sorted by property name, through ViewModelCreator.
 * DialogViewModel must be set before Element, because Initialize dereferences it. IsReadOnly
 * follows the dialog view model's IsReadOnly through a property-changed subscription. Closing the
 * dialog disposes this model, which disposes the children and commands and unhooks the events.
 * OpenSubDialog opens the entity behind a node, collapsing the node while the dialog is shown and
 * restoring it afterwards.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using System.Collections.ObjectModel;

using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

using System.Windows.Input;


using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Other;

using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;


using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl
{
	public class ExtendedControlViewModel : ViewModel, IRootViewModel, IExtendedControlViewModel
	{
		#region fields

		/// <summary>
		/// Starts as an empty collection, so ErrorCount and WarningCount can be read before any
		/// element is assigned.
		/// </summary>
		private ObservableCollection<ITreeViewModelElement> items = new ObservableCollection<ITreeViewModelElement>();

		private RelayCommand<object> openSubDialogCommand;
		private RelayCommand<object> loadChildrenCommand;
		private RelayCommand<object> unloadChildrenCommand;

		private Action<IViewModel> updateNodeExpandState;

		private IBaseElement element;
		private IEntityPropertyViewModel dialogViewModel;
		private IInteractionServiceProvider interactionService;

		#endregion

		#region commands

		public ICommand OpenSubDialogCommand
		{
			get
			{
				if (this.openSubDialogCommand == null)
				{
					this.openSubDialogCommand = new RelayCommand<Object>(this.OpenSubDialog);
				}
				return this.openSubDialogCommand;
			}
		}

		public ICommand LoadChildrenCommand
		{
			get
			{
				if (this.loadChildrenCommand == null)
				{
					this.loadChildrenCommand = new RelayCommand<Object>(this.LoadChildren);
				}
				return this.loadChildrenCommand;
			}
		}

		public ICommand UnloadChildrenCommand
		{
			get
			{
				if (this.unloadChildrenCommand == null)
				{
					this.unloadChildrenCommand = new RelayCommand<Object>(this.UnloadChildren);
				}
				return this.unloadChildrenCommand;
			}
		}

		#endregion

		#region properties

		public IBaseElement Element
		{
			get
			{
				return element;
			}
			set
			{
				element = value;
				// Only a non-null element rebuilds the children and raises the notification.
				// Dispose assigns null, so nothing is rebuilt there.
				if (value != null)
				{
					Initialize();
					OnPropertyChanged("Element");
				}
			}
		}

		public ObservableCollection<ITreeViewModelElement> Items
		{
			get
			{
				return items;
			}
			private set
			{
				items = value;
				OnPropertyChanged("Items");
			}
		}

		public IEntityPropertyViewModel DialogViewModel
		{
			get
			{
				return dialogViewModel;
			}
			set
			{
				// The handler is removed from the old dialog view model first, so a replaced one
				// no longer forwards IsReadOnly changes here.
				if (dialogViewModel is INotifyPropertyChanged)
				{
					((INotifyPropertyChanged)dialogViewModel).PropertyChanged -= DialogViewModel_PropertyChanged;
				}

				dialogViewModel = value;
				// IsReadOnly derives from the dialog view model, so its binding is refreshed
				// whenever the dialog view model is replaced or its own IsReadOnly changes.
				if (value is INotifyPropertyChanged)
				{
					((INotifyPropertyChanged)value).PropertyChanged += DialogViewModel_PropertyChanged;
				}

				OnPropertyChanged("IsReadOnly");
			}
		}

		private void DialogViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsReadOnly")
			{
				OnPropertyChanged("IsReadOnly");
			}
		}


		public Boolean IsReadOnly
		{
			get
			{
				// Read-only is false while no dialog view model is set.
				return DialogViewModel != null && DialogViewModel.IsReadOnly;
			}
		}

		public Action<IViewModel> UpdateNodeExpandState
		{
			get
			{
				return updateNodeExpandState;
			}
			internal set
			{
				updateNodeExpandState = value;
			}
		}

		public IInteractionServiceProvider InteractionService
		{
			get
			{
				return interactionService;
			}
			set
			{
				interactionService = value;
			}
		}

		public Int32 ErrorCount
		{
			get
			{
				// Recomputed on each read and never cached. For example, children with 1 and 2
				// errors plus one validation error of this model give 4.
				return Items.Sum(item => item.ErrorCount) + ValidationErrors.Count;
			}
		}

		public Boolean HasValidationErrors
		{
			get
			{
				return ErrorCount > 0;
			}
		}

		public Boolean HasValidationWarnings
		{
			get
			{
				return WarningCount > 0;
			}
		}

		public Int32 WarningCount
		{
			get
			{
				return Items.Sum(item => item.WarningCount) + ValidationWarnings.Count;
			}
		}

		#endregion

		#region ctor

		public ExtendedControlViewModel()
			: base()
		{

		}

		#endregion

		#region methods

		private void DialogViewModel_BeforeClosing(object sender, EventArgs e)
		{
			Dispose();
		}

		private void Initialize()
		{
			// Removed first, so a second element subscribes no second handler.
			DialogViewModel.BeforeClosingDialogEvent -= new EventHandler(DialogViewModel_BeforeClosing);
			DialogViewModel.BeforeClosingDialogEvent += new EventHandler(DialogViewModel_BeforeClosing);

			if (Element != null)
			{
				// The children of a replaced element are disposed before the new ones are built.
				foreach (ITreeViewModelElement item in this.Items)
					item.Dispose();

				this.Items = new ObservableCollection<ITreeViewModelElement>();

				// Sorting by PropertyName fixes the child order. Descriptors for which the creator
				// returns null get no child.
				foreach (IBaseDescriptor descriptor in this.Element.VisibleDescriptors.OrderBy(x => x.PropertyName))
				{
					var newItem = ViewModelCreator.CreateViewModel(this, null, descriptor, false );

					if (newItem != null)
					{
						this.items.Add(newItem);
					}
				}
			}
		}

		protected override void Dispose(Boolean disposing)
		{
			// Base cleanup runs before the children and commands are released.
			base.Dispose(disposing);

			foreach (ITreeViewModelElement item in Items)
				item.Dispose();

			Items.Clear();
			items = null;

			if (this.openSubDialogCommand != null)
				this.openSubDialogCommand.Dispose();
			if (this.loadChildrenCommand != null)
				this.loadChildrenCommand.Dispose();
			if (this.unloadChildrenCommand != null)
				this.unloadChildrenCommand.Dispose();

			this.UpdateNodeExpandState = null;

			// Unhooked while the reference still exists. The following null assignment also
			// removes the property-changed handler through the setter.
			DialogViewModel.BeforeClosingDialogEvent -= new EventHandler(DialogViewModel_BeforeClosing);

			DialogViewModel = null;
			// A null element skips Initialize, so disposal does not build new children.
			Element = null;
		}

		/// <summary>
		/// Does nothing without a DialogManager. The argument is tested as IBaseElementViewModel
		/// first, then IHasValue, then ObjectReferenceListElement, and only the first matching
		/// branch runs.
		/// </summary>
		public void OpenSubDialog(object obj)
		{
			if (DialogViewModel.DialogManager != null)
			{
				if (obj is IBaseElementViewModel)
				{
					IBaseElementViewModel realObj = (obj as IBaseElementViewModel);
					// The expansion state is saved and the node is collapsed before the dialog is
					// shown. Once ShowDialog returns, OnPropertyChanged with an empty name
					// refreshes every binding of the node, and the saved state is restored.
					Boolean isExpanded = realObj.IsExpanded;

					realObj.IsExpanded = false;

					Object entity = realObj.GetEntity();
					DialogViewModel.DialogManager.ShowDialog(entity, DialogViewModel);
					realObj.OnPropertyChanged("");

					realObj.IsExpanded = isExpanded;
				}
				else
				{
					if (obj is IHasValue)
					{
						// Stays false for a value holder that is not a tree element, so only tree
						// elements are collapsed and restored.
						Boolean isExpanded = false;

						if (obj is ITreeViewModelElement)
						{
							isExpanded = (obj as ITreeViewModelElement).IsExpanded;
							(obj as ITreeViewModelElement).IsExpanded = false;
						}

						IHasValue realObj = obj as IHasValue;

						// With a null value no dialog opens, but a tree element is still refreshed
						// and its expansion state restored.
						if (realObj.Value != null)
						{
							DialogViewModel.DialogManager.ShowDialog(realObj.Value.GetEntity(), DialogViewModel);
						}

						if (obj is ITreeViewModelElement)
						{
							(obj as ITreeViewModelElement).OnPropertyChanged("");

							(obj as ITreeViewModelElement).IsExpanded = isExpanded;
						}
					}
					else if (obj is ObjectReferenceListElement)
					{
						ObjectReferenceListElement realObj = obj as ObjectReferenceListElement;
						// A reference list element gets the same collapse, refresh and restore
						// sequence, and its target opens only when HasValue is true.
						Boolean isExpanded = realObj.IsExpanded;

						// invalidate cache of tab item headers in view!
						// necessary to refresh view for current object
						realObj.IsExpanded = false;

						// Open object reference
						if (realObj.HasValue)
							this.DialogViewModel.DialogManager.ShowDialog(realObj.Target, DialogViewModel);

						realObj.OnPropertyChanged("");

						realObj.IsExpanded = isExpanded;
					}
				}
			}
		}

		private void LoadChildren(object obj)
		{
		}

		private void UnloadChildren(object obj)
		{
		}

		#endregion
	}
}
