using System;
using System.Collections.Generic;
using System.Windows.Controls;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
    /// <summary>
    /// Base class for all mixed entity view models.
    /// </summary>
    /// <typeparam name="TBaseElement">The type of the base element.</typeparam>
    /// <typeparam name="TDialog">The type in the dialog.</typeparam>
    public abstract class BaseEntityPropertyViewModel<TBaseElement, TDialog> :
        EntityPropertyViewModel<TBaseElement, TDialog> where TBaseElement : IBaseElement where TDialog : BaseView, new()
    {
        private RelayCommand validateCommand;
        private List<ValidationMessage> validationMessages = new List<ValidationMessage>();
        private bool isValidationExpandable;
        private bool initialValidationState;
        private bool isValidated;
        private bool isReadOnly;
        private TabItem selectedTabItem;
        private int generalTabContextId;
        private int advancedTabContextId;
        private int specialDataTabContextId;
        private double validationViewMinWidth = 250;
        private double validationViewWidth = 370;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseEntityPropertyViewModel{TBaseElement, TDialog}"/> class.
        /// </summary>
        protected BaseEntityPropertyViewModel()
        {
            // The unshifted dialog minimum width is kept here so the dialog can later be restored
            // to it, for example after the width is changed for the validation view.
            OriginalDialogMinWith = DialogMinWidth;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                OnPropertyChanged("IsReadOnly");
            }
        }

        /// <summary>
        /// Gets or sets the selected tab item.
        /// </summary>
        /// <value>The selected tab item.</value>
        public TabItem SelectedTabItem
        {
            get { return selectedTabItem; }
            set
            {
                selectedTabItem = value;
                OnPropertyChanged("SelectedTabItem");
                // Runs after the SelectedTabItem notification, so that handlers of the broader
                // refresh already see the new tab.
                OnSelectedTabChange();
            }
        }

        /// <summary>
        /// Gets or sets the context id of the general tab.
        /// </summary>
        /// <value>
        /// The context id of the general tab.
        /// </value>
        protected int GeneralContextId
        {
            get { return generalTabContextId; }
            set
            {
                generalTabContextId = value;
                OnPropertyChanged("GeneralContextId");
            }
        }

        /// <summary>
        /// Gets or sets the context id of the advanced tab.
        /// </summary>
        /// <value>
        /// The context id of the advanced tab.
        /// </value>
        protected int AdvancedContextId
        {
            get { return advancedTabContextId; }
            set
            {
                advancedTabContextId = value;
                OnPropertyChanged("AdvancedContextId");
            }
        }

        /// <summary>
        /// Gets or sets the context id of the special data tab.
        /// </summary>
        /// <value>
        /// The context id of the special data tab.
        /// </value>
        protected int SpecialDataContextId
        {
            get { return specialDataTabContextId; }
            set
            {
                specialDataTabContextId = value;
                OnPropertyChanged("SpecialDataContextId");
            }
        }

        /// <summary>
        /// Picks the help context id from the selected tab before deferring to the base check. With
        /// no tab selected, or when a module number is set but no context id can be found for the
        /// tab, help stays disabled.
        /// </summary>
        protected override bool CanHitHelpButton()
        {
            if (SelectedTabItem == null)
            {
                return false;
            }

            // When either module number is zero, the tab is not used to choose a context id and
            // the current ContextId is kept.
            if (MainModuleNumber != 0 && SubModuleNumber != 0)
            {
                int tag;
                // A numeric Tag on the tab takes priority over the name mapping. For example, Tag
                // "205" gives ContextId 205, even on a tab named "General".
                if (SelectedTabItem.Tag != null && Int32.TryParse(SelectedTabItem.Tag.ToString(), out tag))
                {
                    ContextId = tag;
                }
                else if (GeneralContextId != 0 && SelectedTabItem.Name == "General")
                {
                    // The name checks are exact and case-sensitive. A context id of zero counts as
                    // "not configured", so the search falls through to the next case.
                    ContextId = generalTabContextId;
                }
                else if (SpecialDataContextId != 0 &&
                         SelectedTabItem.Name == "SpecialData")
                {
                    ContextId = SpecialDataContextId;
                }
                else if (AdvancedContextId != 0 &&
                         SelectedTabItem.Name == "Advanced")
                {
                    ContextId = AdvancedContextId;
                }
                else
                {
                    return false;
                }
            }

            return base.CanHitHelpButton();
        }

        protected virtual void OnSelectedTabChange()
        {
            // An empty property name tells WPF bindings that every property may have changed, so
            // all tab-dependent bindings are re-read.
            OnPropertyChanged("");
        }

    }
}
