/*
 * Holds one value of a primitive list as an editable row. The Value setter asks the owner-supplied
 * check delegates whether the old value may be removed and the new one added. It then swaps them
 * in the model through the remove and add delegates while the owner's change notifications are
 * suppressed. A rejected change leaves the value as it was and records a validation error instead.
 * The equality members let the owner find the row that matches a given value or row.
 */
using System;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;
using IViewModel =
	torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base.IViewModel;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Other
{
	public class PrimitiveListElementViewModel : TreeViewModelElement, IPrimitiveValueProvider
	{
		private object currentValue;

		public Action<object> AddPrimitiveContent { get; set; }

		public Func<object, ElementCheckResult> CheckAddPrimitiveContent { get; set; }

		public Func<object, bool> RemovePrimitiveContent { get; set; }

		public Func<object, ElementCheckResult> CheckRemovePrimitiveContent { get; set; }

		public Type ValueType { get; private set; }

		public object Value
		{
			get
			{
				return currentValue;
			}

			set
			{
				// Compares references, so only the same object or two nulls end here.
				if (value == currentValue)
				{
					return; 
				}

				var check = ElementCheckResult.Empty;
				if ((value != null) && (CheckAddPrimitiveContent != null))
				{
					check = CheckAddPrimitiveContent(value);
				}

				var deleteCheck = ElementCheckResult.Empty;
				if ((currentValue != null) && (CheckRemovePrimitiveContent != null))
				{
					deleteCheck = CheckRemovePrimitiveContent(currentValue);
				}

				// The remove check is only folded in when the add check did not fail, so an add
				// failure stays the one that decides.
				var finalCheckResult = check;
				if (!check.IsFalse())
				{
					finalCheckResult &= deleteCheck;
				}

				// The owner's flag is set around the delegate calls so that its collection handler
				// ignores the list changes they cause; the row updates its own value afterwards.
				if (finalCheckResult)
				{
					((ICanSuppressPropertyChangedEvent)Owner).SuppressPropertyChanged = true;

					// Empty strings are never written to the model: changing "" to "abc" skips the
					// remove and only adds "abc".
					if (currentValue != null)
					{
						// Do not delete empty strings...
						if (!(currentValue is string) || !string.IsNullOrEmpty((string)currentValue))
						{
							RemovePrimitiveContent(currentValue);
						}
					}

					if (value != null)
					{
						// Do not add empty values like empty strings...
						if (!(value is string) || !string.IsNullOrEmpty((string)value))
						{
							AddPrimitiveContent(value);
						}
					}
					((ICanSuppressPropertyChangedEvent)Owner).SuppressPropertyChanged = false;

					currentValue = value;
					OnPropertyChanged(@"Value");
				}
				else
				{
					// Reports the add check's result unless it passed, in which case it was the
					// remove check that failed.
					var usedResultForError = check;
					if (check)
					{
						usedResultForError = deleteCheck;
					}

					AddValidationError(@"Value", usedResultForError);
				}
			}
		}

		public override string PropertyName
		{
			get
			{
				// Rows of a mixed-content descriptor report "MixedString"; all others report an
				// empty name.
				if (Owner is MixedContentDescriptorViewModel)
				{
					return @"MixedString";
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public override bool HasChildren
		{
			get
			{
				return false;
			}
		}

		private Guid guid;

		public PrimitiveListElementViewModel(
			IRootViewModel rootViewModel,
			ICanSuppressPropertyChangedEvent owner,
			Type valueType,
			object value = null)
			: base(rootViewModel, owner)
		{
			ValueType = valueType;
			// The initial value is stored without running the checks or calling any delegate.
			currentValue = value;
			guid = System.Guid.NewGuid();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// After the base dispose, the value and all four delegates are dropped.
			currentValue = null;
			AddPrimitiveContent = null;
			RemovePrimitiveContent = null;
			CheckAddPrimitiveContent = null;
			CheckRemovePrimitiveContent = null;
		}

		public override void LoadChildren(bool forceReload = false)
		{
		}

		/// <summary>
		/// Compares an object with this instance to decide if they contain the same content.
		/// </summary>
		/// <param name="obj">The object which is compared.</param>
		public bool CompareToCollectionElement(object obj)
		{
			if (obj is PrimitiveListElementViewModel)
			{
				// Another row matches when it is the same row by its guid or holds an equal value.
				return ((PrimitiveListElementViewModel)obj).guid == this.guid || (this.currentValue != null && this.currentValue.Equals(((PrimitiveListElementViewModel)obj).Value));
			}
			else
			{
				// Any other object matches by string form, so a row holding the number 5 equals
				// the string "5"; a row whose value is null never matches.
				return this.currentValue != null && obj != null && this.currentValue.ToString() == obj.ToString();
			}
		}

		/// <summary>
		/// A row equals the entry it shows, so the owner can match rows to its entries.
		/// </summary>
		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj) || CompareToCollectionElement(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
