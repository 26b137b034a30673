using System;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using System.ComponentModel;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
	/// <summary>
	/// Basis interface of an ViewModel for ArXml Elements.
	/// </summary>
	public interface IEntityPropertyViewModel : IBaseViewModel, ICloneable, IDataErrorInfo
	{
		/// <summary>
		/// Gets the element.
		/// </summary>
		IBaseElement GetElement();

		/// <summary>
		/// Sets the element.
		/// </summary>
		/// <param name="element">The element.</param>
		void SetElement(IBaseElement element);

		/// <summary>
		/// Gets or sets the minimal width of the ValidationView, if ValidationView is given.
		/// </summary>
		/// <value>The width of the validation view.</value>
		double ValidationViewMinWidth { get; set; }

		/// <summary>
		/// Gets or sets the width of the ValidationView, if ValidationView is given.
		/// </summary>
		/// <value>The width of the validation view.</value>
		double ValidationViewWidth { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </value>
		bool IsValid
		{
			// This is get-only, so validity is computed by the implementation. Per-property
			// messages come through the IDataErrorInfo indexer, and ExtendedControl errors are
			// counted separately by IExtendedControlViewModel.
			get;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is validation expandable.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is validation expandable; otherwise, <c>false</c>.
		/// </value>
		bool IsValidationExpandable
		{
			// This is settable, unlike IsValid, so the dialog can decide whether the validation
			// area may expand. The two width properties above apply only when a ValidationView is
			// given.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the extended control.
		/// </summary>
		/// <value>The extended control.</value>
		IExtendedControlViewModel ExtendedControl { get; set; }
	}

  }
