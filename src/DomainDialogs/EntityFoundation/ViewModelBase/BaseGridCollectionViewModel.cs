using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;

using WPFHelper = torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using System.Collections.Specialized;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase
{
    /// <summary>
    /// Baseclass of a viewmodel for GridCollectionControl or CustomAttributeCollectionControl
    /// </summary>
    /// <typeparam name="TBaseElement">Type this collectionview contains (not a wrapper) e.g OpenSystemDesk.IPhysicalUnit</typeparam>
    /// <typeparam name="TElementWrapper">Wrapper around TBaseElement implemented as IElementWrapperBase, e.g Elements.PhysicalUnitWrapper</typeparam>
    public abstract class BaseGridCollectionViewModel<TBaseElement, TElementWrapper> : IBaseGridCollectionViewModel<TElementWrapper>
        where TBaseElement : class
        where TElementWrapper : IElementWrapperBase<TBaseElement>, new()
    {
        #region constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="enumerable"></param>
        /// <param name="removeElement"></param>
        public BaseGridCollectionViewModel(IEnumerable<TBaseElement> enumerable,RemoveElement removeElement)
        {
            // The source sequence is kept so that Refresh and OnCollectionChanged can rebuild the
            // wrappers from the current model state later, not from a snapshot.
            this.enumerable = enumerable;
            innerCollection = new List<TElementWrapper>();
            this.removeElement = removeElement;
            

            // The wrappers are built here in the base constructor, before derived constructors
            // assign their delegates, so CreateWrapper overrides must not depend on derived
            // fields.
            InitializeInnerCollectionOfEnumerable(enumerable);
            // The first wrapper is preselected so Delete and Properties are enabled at once; on an
            // empty sequence this stays null and both commands stay disabled.
            this.SelectedElement = innerCollection.FirstOrDefault();
        }

        #endregion

        #region fields

        public object SelectedElement { get; set; }
        public IBaseViewModel BaseViewModel { get; set; }

        #endregion

        #region commands

        WPFHelper.RelayCommand newElementCommand;
        WPFHelper.RelayCommand deleteElementCommand;
        WPFHelper.RelayCommand propertiesElementCommand;

        public ICommand NewElementCommand
        {
            get
            {
                if (newElementCommand == null)
                {
                    // Creating new elements is always allowed, even when BaseViewModel is null or
                    // read-only; NewElement overrides must handle those cases themselves.
                    newElementCommand = new WPFHelper.RelayCommand(obj => NewElement(obj), can => true);
                }

                return newElementCommand;
            }
        }

        public ICommand DeleteElementCommand
        {
            get
            {
                if (deleteElementCommand == null)
                {
                    // Delete needs a selection and a writable, attached BaseViewModel;
                    // DeleteElement itself does not check again, so it relies on this guard.
                    deleteElementCommand = new WPFHelper.RelayCommand(obj => DeleteElement(obj),
                                                                         can => SelectedElement != null &&
                                                                         BaseViewModel != null &&
                                                                         !BaseViewModel.IsReadOnly);
                }

                return deleteElementCommand;
            }
        }

        public ICommand PropertiesElementCommand
        {
            get
            {
                if (propertiesElementCommand == null)
                {
                    propertiesElementCommand = new WPFHelper.RelayCommand(obj => PropertiesElement(obj),
                                                                          can => SelectedElement != null &&
                                                                        BaseViewModel != null &&
                                                                        !BaseViewModel.IsReadOnly);
                }

                return propertiesElementCommand;
            }
        }

        protected virtual void NewElement(object obj)
        {
        }
        private void DeleteElement(object obj)
        {
            // The cast assumes the grid only ever selects items of this collection; any other
            // selected object would throw here.
            this.Remove((TElementWrapper)SelectedElement);
        }
        private void PropertiesElement(object obj)
        {
            if (BaseViewModel != null && SelectedElement != null)
            {
                // The dialog edits the model element, not the wrapper, so the wrappers are rebuilt
                // afterwards to show the changes.
                BaseViewModel.DialogManager.ShowDialog(((TElementWrapper)SelectedElement).Element, BaseViewModel);
            }
            // Refresh also runs when no dialog was shown, so the grid is reset in every case.
            Refresh();
        }

        #endregion


        #region Dependency Collections and methods

        protected List<TElementWrapper> innerCollection;
        private IEnumerable<TBaseElement> enumerable;


        /// <summary>
        /// Creates a wrapper around the element, deriving from IElementWrapperBase
        /// </summary>
        /// <param name="element"> is a TBaseElement</param>
        /// <returns>Wrapper which is derived from IElementWrapperBase, or null if the element is null or childtype is not derived from IElementWrapperBase</returns>
        public virtual IElementWrapperBase<TBaseElement> CreateWrapper(TBaseElement element)
        {
            // Only wrappers deriving from ElementWrapperBase can be filled in; any other
            // TElementWrapper type makes this return null, and such elements are then left out of
            // the grid.
            var wrapperImpl = new TElementWrapper() as ElementWrapperBase<TBaseElement>;
            
            if (wrapperImpl != null)
            {
                wrapperImpl.Element = element;
                // The wrapper subscribes to the element's PropertyChanged so that edits to a
                // single element reach the grid row without a full refresh.
                if (wrapperImpl.Element is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)wrapperImpl.Element).PropertyChanged += new PropertyChangedEventHandler(wrapperImpl.OnPropertyChanged);
                }
                return wrapperImpl;
            }
            return null;
        }

        /// <summary>
        /// Clears the Collection and searches for the existing elements in "Model", afterwards calls OnCollectionReset()
        /// </summary>
        public void Refresh()
        {
            // The old wrappers are dropped, and stop listening to their elements.
            this.InitializeInnerCollectionOfEnumerable(enumerable);
            this.OnCollectionReset();
        }

        /// <summary>
        /// Number of item in structure.
        /// </summary>
        public int Count
        {
            //Note Needed by XAML, but cannot be in IBaseGridCollectionViewModel because it is TElementWrapper
            get { return innerCollection.Count; }
        }

        /// <summary>
        /// Needed for remove in InnerCollection which is TElementWrapper until IElementWrapper is changed from TElement, TElementWrapper in IBaseGridCollectionViewModel
        /// </summary>
        /// <param name="item"></param>
        /// <returns>true if successfull</returns>
        public virtual bool Remove(TElementWrapper item)
        {
            // The model is changed through the delegate first; the wrapper is then removed from
            // the local list whatever the delegate returns.
            removeElement(item.Element);
            int index = this.innerCollection.IndexOf(item);
            // The return value only says whether the wrapper was in the local list, not whether
            // the model removal succeeded.
            bool returnvalue = this.innerCollection.Remove(item);
            
            // A wrapper still in the list is reported as removed at its index. One that a
            // rebuild from the model's own change notice already dropped was reported then.
            OnPropertyChanged(CountString);
            OnPropertyChanged(IndexerName);
            if (returnvalue)
            {
                OnCollectionChanged(NotifyCollectionChangedAction.Remove, item, index);
            }
            return returnvalue;
        }


        /// <summary>
        /// Returns the "InnerCollection" so that the XAML has something to look at
        /// </summary>
        /// <returns> List of TElementWrapper wich can be Null if there aren't any elements</returns>
        public IEnumerator<TElementWrapper> GetEnumerator()
        {
            //Note needed by XAML
            return innerCollection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            //Note needed by XAML
            return GetEnumerator();
        }


        #endregion

        #region CollectionChanged Stuff

        protected const string CountString = "Count";
        protected const string IndexerName = "Item[]";
        #region INotifyCollectionChanged Members

        /// <summary>
        /// Represents the method that will handle the System.Windows.Data.INotifyCollectionChanged.Collec
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        /// <summary>
        /// Only NotifyCollectionChangedEventArgs cause a rebuild from the model; any other
        /// EventArgs merely raise a Reset on the existing list.
        /// </summary>
        public void OnCollectionChanged(object sender, EventArgs e)
        {
            if (e is NotifyCollectionChangedEventArgs)
            {
                InitializeInnerCollectionOfEnumerable(enumerable);
            }
            OnCollectionReset();

        }

        
        /// <summary>
        /// Raises a CollectionChanged event to reset.
        /// </summary>
        private void OnCollectionReset()
        {
            // Every change is reported as Reset, so listeners must reload the whole list rather
            // than apply single item changes.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Raises a CollectionChanged event to the specified action of the specified item.
        /// </summary>
        /// <param name="action">The action of the changed item.</param>
        /// <param name="item">The item that was changed.</param>
        /// <remarks>Calls CollectionChanged.</remarks>
        private void OnCollectionChanged(NotifyCollectionChangedAction action, object item)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item));
        }

        /// <summary>
        /// Raises a CollectionChanged event to the specified action of the specified item and index.
        /// </summary>
        /// <param name="action">The action of the changed item.</param>
        /// <param name="item">The item that was changed.</param>
        /// <param name="index">The index of the changed item.</param>
        /// <remarks>Calls CollectionChanged.</remarks>
        protected void OnCollectionChanged(
            NotifyCollectionChangedAction action, object item, int index)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
        }

        /// <summary>
        /// Raises a CollectionChanged event.
        /// </summary>
        /// <param name="e">The NotifyCollectionChangedEventArgs.</param>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }
        #endregion

        #endregion

        #region Property Changed Stuff

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
   

        #endregion

        #endregion

        #region Inner Functions

        /// <summary>
        /// Fills the inner collection with wrappers around the elements of the enumerable
        /// </summary>
        protected void InitializeInnerCollectionOfEnumerable(IEnumerable<TBaseElement> enumerable)
        {
            // The old wrappers stop listening to their elements before they are dropped.
            foreach (TElementWrapper item in innerCollection)
            {
                var oldWrapper = item as ElementWrapperBase<TBaseElement>;
                if (oldWrapper != null && oldWrapper.Element is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)oldWrapper.Element).PropertyChanged -= oldWrapper.OnPropertyChanged;
                }
            }

            // Clearing first means a null sequence leaves an empty grid rather than stale rows.
            innerCollection.Clear();
            if (enumerable != null)
            {
                foreach (TBaseElement element in enumerable)
                {
                    var wrapper = CreateWrapper(element) as ElementWrapperBase<TBaseElement>;
                    if (wrapper != null)
                    {
                        // The cast through object is needed because the compiler cannot convert
                        // ElementWrapperBase directly to the generic TElementWrapper.
                        innerCollection.Add((TElementWrapper)(object)wrapper);
                    }
                }
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Returns whether the model removed the element; BaseGridCollectionViewModel.Remove
        /// ignores this value.
        /// </summary>
        public delegate bool RemoveElement(TBaseElement element);

        private RemoveElement removeElement;

        #endregion

    }
}
