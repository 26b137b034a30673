using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Other;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using IViewModel =
	torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base.IViewModel;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels
{
	/// <summary>
	/// The view model of a single primitive list descriptor.
	/// </summary>
	public class PrimitiveListDescriptorViewModel : CollectionDescriptorViewModel<IPrimitiveListDescriptor>, ICanSuppressPropertyChangedEvent
	{
		/// <summary>
		/// Exposed as SuppressPropertyChanged. Child elements set it around their own remove/add on
		/// the model.
		/// </summary>
		private bool isInternalAddRemoveProcess;
		
		public Type ValueType
		{
			get { return this.Descriptor.ValueType; }
		}

		public bool SuppressPropertyChanged
		{
			get { return isInternalAddRemoveProcess; }
			set { isInternalAddRemoveProcess = value; }
		}


		public PrimitiveListDescriptorViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner,
			IPrimitiveListDescriptor descriptor)
			: base(rootViewModel, owner, descriptor)
		{}

		private void Sort()
		{
			// Sorts by Value ascending, and only when DefaultSorting is on.
			if (FilteredChildCollection != null && DefaultSorting)
			{
				this.FilteredChildCollection.SortDescriptions.Clear();
				this.FilteredChildCollection.SortDescriptions.Add(new SortDescription(@"Value", ListSortDirection.Ascending));
				this.FilteredChildCollection.Refresh();
			}
		}

		/// <summary>
		/// Builds one row per value of the list. The rows write their values back through the
		/// descriptor, and set SuppressPropertyChanged around that.
		/// </summary>
		public override void LoadChildren(bool forceReload = false)
		{
			if (!this.IsLoaded || forceReload)
			{
				if (this.Children.Count > 0)
				{
					this.UnLoadChildren(true);
				}

				foreach (object value in this.Descriptor)
				{
					this.Children.Add(this.CreateRow(value));
				}

				this.IsLoaded = true;
				this.Sort();
				if (this.Children.Count > 0 && !this.IsExpanded)
				{
					this.IsExpanded = true;
				}
			}
		}

		/// <summary>
		/// A change a row made itself is already shown. Values added from elsewhere get a row; the
		/// other changes are handled by the base, which finds a row by its value.
		/// </summary>
		internal override void Descriptor_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (this.SuppressPropertyChanged)
			{
				return;
			}

			if (e.Action == NotifyCollectionChangedAction.Add && this.IsLoaded)
			{
				foreach (object value in e.NewItems)
				{
					this.Children.Add(this.CreateRow(value));
				}

				this.IsExpanded = true;
				return;
			}

			base.Descriptor_CollectionChanged(sender, e);
		}

		/// <summary>
		/// Adds an empty row; the value typed into it is then added to the list. The rows are loaded
		/// first, so expanding does not reload them and drop the new row.
		/// </summary>
		public override void Add(object obj)
		{
			base.Add(obj);

			this.LoadChildren();
			this.Children.Add(this.CreateRow(null));
			this.IsExpanded = true;
		}

		private ITreeViewModelElement CreateRow(object value)
		{
			return ViewModelCreator.CreatePrimitiveViewModel(this, value, this.ValueType, this.Descriptor.Add, this.Descriptor.CheckAdd, this.RemoveValue, this.Descriptor.CheckRemove, true);
		}

		private bool RemoveValue(object value)
		{
			this.Descriptor.Remove(value);
			return true;
		}

		public override void DeleteElement(object element)
		{
			base.DeleteElement(element);

			PrimitiveListElementViewModel elem = element as PrimitiveListElementViewModel;
			if (elem == null)
			{
				return;
			}

			// A null or empty value is a placeholder that was never written to the model, so it is
			// only removed from Children. The list collapses once it is empty.
			if (elem.Value == null || string.Empty.Equals(elem.Value))
			{
				// an empty nullable value was added and has to be removed from children
				this.Children.Remove(elem);
				if (!this.Children.Any())
				{
					this.IsExpanded = false;
				}

				return;
			}

			// The model is changed only when CheckRemove allows it. Otherwise the error is
			// recorded on "this" and the model is unchanged.
			var removeResult = this.Descriptor.CheckRemove(elem.Value);
			if (removeResult)
			{
				this.Descriptor.Remove(elem.Value);
				this.DeleteValidationError("this");
			}
			else
			{
				this.AddValidationError("this", removeResult);
			}
		}

		public override void Clear(object nothing)
		{
			base.Clear(nothing);

			// Same pattern as delete: the model is cleared only if CheckClear passes.
			var clearResult = this.Descriptor.CheckClear();
			if (clearResult)
			{
				this.Descriptor.Clear();
				this.DeleteValidationError("this");
			}
			else
			{
				this.AddValidationError("this", clearResult);
			}
		}

		/// <summary>
		/// Logic for moving an element in the entity up by one.
		/// </summary>
		/// <param name="obj">The element to be moved.</param>
		public override void MoveUp(object obj)
		{
			base.MoveUp(obj);

			PrimitiveListElementViewModel item = obj as PrimitiveListElementViewModel;
			if (item == null)
				return;
			// Target is one slot up, e.g. an item at index 3 is moved to 2. The first item and
			// null placeholders are left alone.
			int indexOf = GetElementIndex(item) - 1;

			if (indexOf < 0 || item.Value == null)
				return;

			ElementCheckResult result = Descriptor.TryMove(item.Value, indexOf);
			if (result)
			{
				this.DeleteValidationError("this");
			}
			else
			{
				this.AddValidationError("this", result);
			}
		}

		/// <summary>
		/// Logic for moving an element in the entity down by one.
		/// </summary>
		/// <param name="obj">The element to be moved.</param>
		public override void MoveDown(object obj)
		{
			base.MoveDown(obj);

			PrimitiveListElementViewModel item = obj as PrimitiveListElementViewModel;
			if (item == null)
				return;
			int indexOf = GetElementIndex(item) + 1;

			// The last item cannot move down, and null placeholders are never moved in the model.
			if (indexOf >= Children.Count || item.Value == null)
				return;

			ElementCheckResult result = Descriptor.TryMove(item.Value, indexOf);
			if (result)
			{
				this.DeleteValidationError("this");
			}
			else
			{
				this.AddValidationError("this", result);
			}
		}
	}
}
