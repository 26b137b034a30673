namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl
{
    /// <summary>
    /// Enumeration for different selection modes.
    /// </summary>
    public enum SelectionMode
    {
        /// <summary>
        /// SingleSelection mode. No multiple elements can be selected.
        /// </summary>
        SingleSelection = 0,
        /// <summary>
        /// MultiSelection mode. Multiple elements can be selected.
        /// </summary>
        MultiSelection = 1,
        /// <summary>
        /// CheckboxSelection mode. Multiple elements can be checked in combination with maximal one single selected element.
        /// </summary>
        CheckboxSelection = 2
    }
}
