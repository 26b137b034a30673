using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.EntityDescriptors;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels
{
    /// <summary>
    ///   View model for a list descriptor whose elements can be created.
    /// </summary>
    public class CreateableListDescriptorViewModel : CollectionDescriptorViewModel<ICreateableListDescriptor>
    {
        /// <summary>
        ///   Initializes a new instance of the 
        ///   <see cref="CreateableListDescriptorViewModel" /> class.
        /// </summary>
        /// <param name="rootViewModel">The root view model.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="descriptor">The descriptor.</param>
        public CreateableListDescriptorViewModel(IRootViewModel rootViewModel, ITreeViewModelElement owner, ICreateableListDescriptor descriptor) :
            base(rootViewModel, owner,
                 descriptor)
        {

        }

        /// <summary>
        ///   Adds the new element.
        /// </summary>
        /// <param name = "obj">The object.</param>
        public override void Add(object obj)
        {
            // The base behaviour runs before the descriptor check, so it is not skipped when the
            // add is refused.
            base.Add(obj);

            // A new element is added only when the descriptor allows it; the result holds the
            // reason shown on refusal.
            var result = this.Descriptor.CheckAddNew();
            if (result)
            {
                this.Descriptor.AddNew();

                this.DeleteValidationError("this");
            }
            else
            {
                this.AddValidationError("this", result);
            }
        }

        /// <summary>
        ///   Deletes a element from this instance.
        /// </summary>
        /// <param name = "obj">The object.</param>
        public override void DeleteElement(object obj)
        {
            base.DeleteElement(obj);

            var element = obj as IBaseElementViewModel;
            if (element == null)
            {
                return;
            }

            // The check and the removal both use the entity behind the view model, not the view
            // model itself.
            var result = this.Descriptor.CheckRemove(element.GetEntity());
            if (result)
            {
               this.Descriptor.Remove(element.GetEntity());

                this.DeleteValidationError("this");
            }
            else
            {
                this.AddValidationError("this", result);
            }
        }

        /// <summary>
        /// Clears the List.
        /// </summary>
        /// <param name="obj"></param>
        public override void Clear(object obj)
        {
            base.Clear(obj);
            var result = this.Descriptor.CheckClear();
            if (result)
            {
                this.Descriptor.Clear();

                this.DeleteValidationError("this");
                // After a successful clear the node is collapsed, since the list has no elements
                // left to show.
                this.IsExpanded = false;
            }
            else
            {
                this.AddValidationError("this", result);
            }
        }


        /// <summary>
        /// Moves a Element in a list up
        /// </summary>
        /// <param name="obj">The element which has to be moved upwards</param>
        public override void MoveUp(object obj)
        {
            base.MoveUp(obj);
            var element = obj as IBaseElementViewModel;
            if (element == null)
            {
                return;
            }

            // The target is one place above; the first element, where this gives -1, is left where
            // it is without a call or an error.
            var index = this.GetElementIndex(element) - 1;
            if (index < 0)
            {
                return;
            }



            // TryMove checks and moves in one call, and its result is shown as the error when the
            // move is refused.
            var result = this.Descriptor.TryMove(element.GetEntity(), index);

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
        /// Moves a Element in a list down
        /// </summary>
        /// <param name="obj">The element which has to be moved down</param>
        public override void MoveDown(object obj)
        {
            base.MoveDown(obj);
            var element = obj as IBaseElementViewModel;
            if (element == null)
            {
                return;
            }

            // The target is one place below; the last element, where this equals the child count,
            // is left without a call or an error.
            var index = this.GetElementIndex(element) + 1;
            if (index >= this.Children.Count)
            {
                return;
            }

            var result = this.Descriptor.TryMove(element.GetEntity(), index);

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
