using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;

using WPFHelper = torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
    /// <summary>
    /// Generic class of a viewmodel for extended display of a collection in a grid
    /// and provides Commands like Delete, Edit or Remove
    /// </summary>
    /// <typeparam name="TBaseElement">Type this viewmodel contains (not a wrapper) e.g OpenSystemDesk.IPhysicalUnit</typeparam>
    /// <typeparam name="TElementWrapper">Wrapper around TBaseElement implemented as IWrapperBase, e.g Elements.PhysicalUnitWrapper</typeparam>
    public class GridCollectionViewModel<TBaseElement, TElementWrapper>
        : BaseGridCollectionViewModel<TBaseElement, TElementWrapper>, INotifyCollectionChanged, INotifyPropertyChanged
        where TBaseElement : class
        where TElementWrapper: IElementWrapperBase<TBaseElement>,new()
    {
        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="enumerable"></param>
        /// <param name="addNewElement"></param>
        /// <param name="removeElement"></param>
        public GridCollectionViewModel(IEnumerable<TBaseElement> enumerable, AddNewElement addNewElement, RemoveElement removeElement)
            : base(enumerable,removeElement)
        {
            //Almost everythings been done in the base constructor, assigning these delegates is the only thing left to do
            this.addNewElement = addNewElement;
        }
        #endregion

        #region fields

        /// <summary>
        /// Called on every New command; it must return the element it created in the model, or
        /// null.
        /// </summary>
        private AddNewElement addNewElement;

        #endregion


        #region interface functions

        /// <summary>
        /// Calls addNew() in "Model" and returns a wrapper around the new element.
        /// </summary>
        public virtual TElementWrapper AddNew()
        {
            // The model creates the element; the wrapper is not put into the inner list, so Count
            // only changes after the Refresh in NewElement.
            var wrapper = CreateWrapper(addNewElement()) ;

            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            // This is null when the delegate returns null or CreateWrapper cannot build the
            // wrapper type, so callers must check it.
            return (TElementWrapper)wrapper;
        }
        #endregion

        #region inner Functions

        protected override void NewElement(object obj)
        {
            // A new element is created even when BaseViewModel is read-only, because
            // NewElementCommand can always run.
            TElementWrapper element = AddNew();
            if (element != null && BaseViewModel != null)
            {
                BaseViewModel.DialogManager.ShowDialog(element.Element, BaseViewModel);
            }
            // Refresh runs after the dialog closes, so the grid shows the new element along with
            // any edits made in the dialog.
            this.Refresh();
        }
        #endregion

        #region delegates

        /// <summary>
        /// This method has to return the new created element
        /// </summary>
        /// <returns></returns>
        public delegate TBaseElement AddNewElement();
        #endregion
    }
}
