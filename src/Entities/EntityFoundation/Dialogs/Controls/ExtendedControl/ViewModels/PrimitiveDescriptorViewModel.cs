/*
 * Wraps one primitive descriptor for editing. Value reads the descriptor's value and writes only
 * after the descriptor's CheckSet passes. A rejected input is kept aside and shown with a
 * validation error until a later valid set or any descriptor property change clears it. The
 * handler subscribed in the constructor is removed again in Dispose.
 */
using System;
using System.ComponentModel;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using IViewModel =
	torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base.IViewModel;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels
{
	public class PrimitiveDescriptorViewModel : BaseDescriptorViewModel<IPrimitiveDescriptor>,
												IPrimitiveValueProvider
	{
		public override bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool HasValue
		{
			get
			{
				return Descriptor != null && Descriptor.GetValue() != null;
			}
		}

		public Type ValueType
		{
			get
			{
				if (Descriptor != null)
				{
					return Descriptor.ValueType;
				}

				return null;
			}
		}

		private bool hasInvalidValue;
		private object tempInvalidDescriptorValue;

		public object Value
		{
			get
			{
				object result = null;
				if (Descriptor != null)
				{
					// Returning the rejected input keeps the user's entry visible instead of the
					// stored value.
					if (hasInvalidValue)
					{
						return tempInvalidDescriptorValue;
					}

					result = Descriptor.GetValue();
					// An unset nullable date is shown as DateTime.MinValue rather than null.
					if (result == null)
					{
						// return default date
						if (ValueType == typeof(DateTime?))
							return DateTime.MinValue;
					}
				}

				return result;
			}

			set
			{
				var result = Descriptor.CheckSet(value);
				if (result)
				{
					Descriptor.Set(value);
					tempInvalidDescriptorValue = null;
					hasInvalidValue = false;
					DeleteValidationError("Value");
					OnPropertyChanged("Value");
				}
				else
				{
					tempInvalidDescriptorValue = value;
					hasInvalidValue = true;
					AddValidationError("Value", result);
				}
			}
		}

		public PrimitiveDescriptorViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner,
			IPrimitiveDescriptor descriptor)
			: base(rootViewModel, owner, descriptor)
		{
			Descriptor.PropertyChanged += Descriptor_PropertyChanged;
		}

		/// <summary>
		/// Any descriptor property change discards pending invalid input and its error, then
		/// re-raises Value so the view reads the stored value.
		/// </summary>
		private void Descriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.DeleteValidationError("Value");
			this.tempInvalidDescriptorValue = null;
			this.hasInvalidValue = false;
			this.OnPropertyChanged("Value");
		}

		protected override void Dispose(bool disposing)
		{
			Descriptor.PropertyChanged -= Descriptor_PropertyChanged;
			base.Dispose(disposing);
		}

		public override void LoadChildren(bool forceReload = false)
		{
			// There are no children to build, so loading only marks the element loaded.
			IsLoaded = true;
		}
	}
}
