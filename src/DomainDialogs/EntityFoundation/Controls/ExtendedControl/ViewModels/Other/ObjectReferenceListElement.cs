using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;
using IViewModel =
	torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base.IViewModel;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Other
{
	/// <summary>
	/// List entry for one object reference. Path, base, dest, access error and target are taken
	/// once from the ObjectReferenceState at construction. Setting ARPath later does not re-resolve
	/// Target.
	/// </summary>
	public class ObjectReferenceListElement : TreeViewModelElement, IIsFilterable, IDescriptionProvider, IORElement,
											  ICanEditARPath, IHasPopup
	{
		private string descriptorPropertyName;
		#region RelayCommands
		private RelayCommand replaceARPathBySelection;
		public ICommand ReplaceARPathBySelectionCommand
		{
			get
			{
				// Created on first access and then reused. Dispose only disposes the commands that
				// were actually created.
				if (replaceARPathBySelection == null)
				{
					replaceARPathBySelection = new RelayCommand(ReplaceARPathBySelection);
				}
				return replaceARPathBySelection;
			}
		}

		private RelayCommand<object> showSubDialogCommand;
		public ICommand ShowSubDialogCommand
		{
			get
			{
				if (showSubDialogCommand == null)
				{
					showSubDialogCommand = new RelayCommand<object>(ShowSubDialog);
				}
				return showSubDialogCommand;
			}
		}
		#endregion

		#region DepedencyProperties
		private string arPath;
		private string @base;
		private string dest;
		private IReferrable target;
		private ORTargetAccessErrorKind accessError;

		private ARPathEditInfo arPathEditInfo;

		/// <summary>
		/// Bound to a property where a context menu should be opened or not.
		/// </summary>
		public ARPathEditInfo ARPathEditInfo
		{
			get { return arPathEditInfo; }
		}

		public bool IsPopupOpened
		{
			get
			{
				// Follows the edit mode of ARPathEditInfo. After Dispose sets that to null, this
				// returns false.
				if (arPathEditInfo != null)
					return arPathEditInfo.ARPathEditMode;
				else
					return false;
			}
		}
		/// <summary>
		/// The ARPath to the target of the object reference.
		/// </summary>
		public string ARPath
		{
			get
			{
				return arPath;
			}
			set
			{
				arPath = value;
				OnPropertyChanged(@"ARPath");
			}
		}

		/// <summary>
		/// Optional specification of the base of an object reference.
		/// </summary>
		public string Base
		{
			get
			{
				return @base;
			}
			set
			{
				@base = value;
				OnPropertyChanged(@"Base");
			}
		}

		/// <summary>
		/// Optional specification of the destination of an object reference.
		/// </summary>
		public string Dest
		{
			get
			{
				return dest;
			}
			set
			{
				dest = value;
				OnPropertyChanged(@"Dest");
			}
		}

		/// <summary>
		/// The cached target of the object reference.
		/// </summary>
		public IReferrable Target
		{
			get
			{
				return target;
			}
		}
		#endregion

		#region ReadOnlyProperties

		public string Description
		{
			get
			{
				// Description and Image both need a resolved Target, so they are null for
				// unresolved references.
				return HasValue ? Target.AUTOSARClassDescription : null;
			}
		}

		public ImageSource Image
		{
			get
			{
				return HasValue ? Target.DefaultWpfImage.Source : null;
			}
		}

		public override string PropertyName
		{
			get
			{
				// Falls back to the raw ARPath text, so an unresolved reference still shows its
				// path.
				return HasValue ? Target.ShortName.Value : ARPath;
			}
		}

		public override bool HasChildren
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Is true if the represented object reference points to an element.
		/// </summary>
		public bool HasValue
		{
			get
			{
				return target != null;
			}
		}

		/// <summary>
		/// Is true if the represented object reference is defined with an ARPath syntax.
		/// </summary>
		public bool HasARPath
		{
			// Only Undefined counts as having no path. Ambiguous or wrong-type references still
			// have one.
			get { return accessError != ORTargetAccessErrorKind.Undefined; }
		}

		private string infoText;
		/// <summary>
		/// Text shown in tooltip of descriptor.
		/// </summary>
		public string InfoText
		{
			get
			{
				// The tooltip depends only on the access error kind. Kinds not listed here give an
				// empty string.
				switch (accessError)
				{
					case torneTec.SystemDesk.Entities.EntityFoundation.Core.ORTargetAccessErrorKind.Accessible:
						return torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties.Resources.AdvancedTab_ToolTip_TargetAvailable;
					case torneTec.SystemDesk.Entities.EntityFoundation.Core.ORTargetAccessErrorKind.AUTOSARTargetDefinedButNotAvailable:
						return torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties.Resources.AdvancedTab_ToolTip_AUTOSARTargetDefinedButNotAvailable;
					case torneTec.SystemDesk.Entities.EntityFoundation.Core.ORTargetAccessErrorKind.WrongDestinationType:
						return torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties.Resources.AdvancedTab_ToolTip_WrongDestinationType;
					case torneTec.SystemDesk.Entities.EntityFoundation.Core.ORTargetAccessErrorKind.Undefined:
						return torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties.Resources.AdvancedTab_ToolTip_UndefinedReference;
					case torneTec.SystemDesk.Entities.EntityFoundation.Core.ORTargetAccessErrorKind.Ambiguous:
						return torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties.Resources.AdvancedTab_ToolTip_AmbiguousReference;
					default:
						return string.Empty;
				}
			}
		}

		/// <summary>
		/// Name of the descriptor where an object reference filter or sorting has to apply
		/// </summary>
		public string DescriptorPropertyName
		{
			get
			{
				return descriptorPropertyName;
			}
			internal set
			{
				descriptorPropertyName = value;
			}
		}

		private bool isEmpty;
		public bool IsEmpty
		{
			get { return isEmpty; }
		}

		#endregion

		private Guid guid;

		#region Ctors/Dtor/Boiler plate
		/// <summary>
		/// Constructor of an <see cref="ObjectReferenceListElement"/>
		/// </summary>
		/// <param name="rootViewModel">The root view model.</param>
		/// <param name="owner">The owner.</param>
		/// <param name="orRefState">The state of the object reference.</param>
		public ObjectReferenceListElement(IRootViewModel rootViewModel, IObjectReferenceOwner owner,
												ObjectReferenceState orRefState, bool isEmpty = false)
			: base(rootViewModel, owner)
		{

			ARPath = orRefState.ExportInformation.Path;
			Dest = orRefState.ExportInformation.Dest;
			Base = orRefState.ExportInformation.Base;
			accessError = orRefState.AccessError;
			infoText = orRefState.MessageText;
			target = orRefState.Target;
			// Needs a non-null owner, because its PossibleDests are read here.
			this.arPathEditInfo = new ARPathEditInfo(this, owner.PossibleDests);

			OnPropertyChanged(@"ARPathEditInfo");
			this.isEmpty = isEmpty;
			// Gives each instance its own identity, which Equals(object) uses to tell apart
			// elements with the same path, base and dest.
			guid = Guid.NewGuid();
		}

		protected override void Dispose(bool disposing)
		{
			// After this, ARPathEditInfo returns null and IsPopupOpened returns false.
			target = null;
			arPathEditInfo.Dispose();
			arPathEditInfo = null;

			if (replaceARPathBySelection != null)
				replaceARPathBySelection.Dispose();
			if (showSubDialogCommand != null)
				showSubDialogCommand.Dispose();

			base.Dispose(disposing);
		}
		#endregion

		#region Methods
		private void ShowSubDialog(object obj)
		{
			if (RootViewModel != null)
				RootViewModel.OpenSubDialog(this);
		}

		public override void LoadChildren(bool forceReload = false)
		{
		}

		private void ReplaceARPathBySelection(object obj)
		{
			// Does nothing unless the owner is an IObjectReferenceOwner.
			if (Owner as IObjectReferenceOwner != null)
				(Owner as IObjectReferenceOwner).ReplaceARPathBySelection(this);
		}

		/// <summary>
		/// Tries to set an ARPath to a changed aRPath of the element.
		/// </summary>
		/// <param name="aRPath">The new ARPath to an element.</param>
		/// <param name="actualDest">The role of the reference.</param>
		/// <param name="actualBase">The base of the reference.</param>
		/// <returns>Returns true if the prefix and aRPath is valid with the entity structure and false if otherwise.</returns>
		public ElementCheckResult SetARPath(string aRPath,
			string actualDest, string actualBase)
		{
			// The owner validates and applies the path. It receives base before dest, the reverse
			// of this method's parameter order. A non-reference owner gives
			// ElementCheckResult.Empty.
			if (Owner as IObjectReferenceOwner != null)
				return (Owner as IObjectReferenceOwner).ReplaceARPathManually(this, aRPath,
					actualBase, actualDest);
			return ElementCheckResult.Empty;
		}

		public override bool Equals(object obj)
		{
			var result = base.Equals(obj);
			if (result)
				return result;

			if (obj is ObjectReferenceListElement)
			{
				// Another list element matches only by identity, not by content.
				return ((ObjectReferenceListElement)obj).guid == guid;
			}
			else if (obj is ObjectReferenceState)
			{
				// A state is compared by content through the typed overload.
				return Equals((ObjectReferenceState)obj);
			}

			return false;
		}

		public bool Equals(ObjectReferenceListElement obj)
		{
			// Matches on the same resolved target, or else on identical path, base and dest
			// strings. Two unresolved references with equal strings are equal here.
			return (Target != null && obj.Target == Target) ||
			       (obj.ARPath == ARPath && obj.Base == Base && obj.Dest == Dest);
		}

		public bool Equals(ObjectReferenceState obj)
		{
			return (Target != null && obj.Target == Target) ||
			       (obj.ExportInformation.Path == ARPath && obj.ExportInformation.Base == Base &&
			        obj.ExportInformation.Dest == Dest);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion
	}
}
