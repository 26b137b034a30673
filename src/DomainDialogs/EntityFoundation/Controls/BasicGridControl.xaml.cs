/*
 * Hosts a DevExpress grid with a toolbar of New, Delete, custom and up/down buttons and a
 * right-click menu, and wires them to commands. Setting ItemsSource to an
 * IBaseGridCollectionViewModel is the main path: its callback feeds the rows to the grid and
 * copies the view model's New, Delete and Properties commands onto buttons, key bindings and a
 * freshly built context menu. For multi-type view models it switches to a combo button for
 * choosing the type. Columns are made once, by reflection over the properties of
 * ElementWrapperType that carry WrapperPropertyAttribute, so IsTextEditable must already be set by
 * then. The other dependency properties push their values onto named XAML elements in their change
 * callbacks, and later assignments overwrite earlier ones on the shared buttons and menu items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper;
using DevExpress.Xpf.Grid;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Markup;
using UserControl = System.Windows.Controls.UserControl;
using System.Windows.Controls.Primitives;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    /// <summary>
    /// Interaktionslogik für BasicGridControl.xaml
    /// </summary>
    public partial class BasicGridControl
    {
        /// <summary>
        /// The context menu built for the grid when ItemsSource is set, and its entries.
        /// </summary>
        private ContextMenu gridContextMenu;
        /// <summary>
        /// All three stay null until a view-model ItemsSource arrives, and the command callbacks
        /// and MouseRightButton check for null before using them. Each new view-model ItemsSource
        /// replaces them with new instances.
        /// </summary>
        private MenuItem gridMenuItemNew, gridMenuItemDelete, gridMenuItemProperties;

        #region constructor

        /// <summary>
        /// Sets the starting button and enabled state, binds IsReadOnly to the data context and
        /// hooks the combo button's selection. InitializeComponent has to run first because every
        /// callback below writes to named XAML elements.
        /// </summary>
        public BasicGridControl()
        {
            InitializeComponent();
            // These set the starting state through the property callbacks. The false values equal
            // the registered defaults and run no callback, so the XAML starts those buttons collapsed.
            SetValue(IsEnabledProperty, true);
            SetValue(ShowNewButtonProperty, true);
            SetValue(ShowDeleteButtonProperty, true);
            SetValue(ShowCustomButtonProperty, false);
            SetValue(ShowUpAndDownButtonProperty, false);
            SetValue(IsReadOnlyProperty, false);
            // SetBinding replaces the local false set just above. The path resolves against
            // DataContext, and whenever it yields true, IsReadOnlyChanged clears ElementClicked.
            var binding = new Binding("IsReadOnly");
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            SetBinding(IsReadOnlyProperty, binding);
            // Passes the type chosen in the combo on to a multi-type view model; see
            // ComboNewOnSelectionChanged.
            comboNew.SelectionChanged += new FocusedRowChangedEventHandler(ComboNewOnSelectionChanged);
        }

        #endregion

        #region attached properties

        /// <summary>
        /// Typed as object with an empty-string default, so the getter returns an empty string
        /// until something is set. Only values implementing IBaseGridCollectionViewModel have any
        /// effect in ItemSourceChanged.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(BasicGridControl),
            new PropertyMetadata(string.Empty, ItemSourceChanged));

        /// <summary>
        /// Runs on every ItemsSource change. A value that is not an IBaseGridCollectionViewModel,
        /// null included, leaves the grid, buttons and menu as they were. For a view model, it
        /// hands rows and commands to the controls and rebuilds the context menu from scratch,
        /// dropping the menu items made for any earlier source.
        /// </summary>
        private static void ItemSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;

            if (e.NewValue != null && e.NewValue is IBaseGridCollectionViewModel)
            {
				var selectedObject = (e.NewValue as IBaseGridCollectionViewModel).SelectedElement;
                // The cast gives null when the view model is not itself enumerable, and that
                // leaves the grid without rows.
                control.Grid.ItemsSource = e.NewValue as System.Collections.IEnumerable;
                // Starts SelectedObject from the view model's own selection, which may be null;
                // after this, FocusedRowChanged keeps the two in step.
                control.SetValue(SelectedObjectProperty, selectedObject);
                // These overwrite commands set earlier through NewCommand or DeleteCommand, and
                // setting those properties afterwards overwrites these in turn.
                control.newButton.Command = (e.NewValue as IBaseGridCollectionViewModel).NewElementCommand;
                control.deleteButton.Command = (e.NewValue as IBaseGridCollectionViewModel).DeleteElementCommand;
                control.keyBindingDelete.Command = (e.NewValue as IBaseGridCollectionViewModel).DeleteElementCommand;
                // A command bound to ElementClicked from outside takes precedence. The view
                // model's properties command fills the double-click binding and Alt+Enter when
                // nothing was bound there first, or when the previous view model's own command is
                // there.
                if (control.ElementClicked == null || (e.OldValue is IBaseGridCollectionViewModel && control.ElementClicked == (e.OldValue as IBaseGridCollectionViewModel).PropertiesElementCommand))
                {
                    control.ElementClicked = (e.NewValue as IBaseGridCollectionViewModel).PropertiesElementCommand;
                    control.keyBinderProperties.Command = (e.NewValue as IBaseGridCollectionViewModel).PropertiesElementCommand;
                }

				// Links the view model back to the control's data context only if that context is
				// already an IBaseViewModel at this moment. A DataContext assigned later is not
				// passed on here.
				if (control.DataContext is IBaseViewModel)
				{
					(e.NewValue as IBaseGridCollectionViewModel).BaseViewModel = (IBaseViewModel)control.DataContext;
				}

                control.gridContextMenu = new ContextMenu();
                control.gridMenuItemNew = new MenuItem();
                // Multi-type sources swap the plain New button for the combo button, and the menu
                // gets one sub-item per new type.
                if (e.NewValue is IMultiGridCollectionViewModel)
                {

                    control.comboNew.Visibility = Visibility.Visible;
                    control.newButton.Visibility = Visibility.Collapsed;
                    control.comboNew.ButtonCommand = (e.NewValue as IBaseGridCollectionViewModel).NewElementCommand;
                    control.comboNew.ItemSource = (e.NewValue as IMultiGridCollectionViewModel).NewTypesList;
                    // First throws InvalidOperationException on an empty NewTypesList, so such a
                    // view model must offer at least one type.
                    control.comboNew.SelectedItem = (e.NewValue as IMultiGridCollectionViewModel).NewTypesList.First<string>();


                    control.gridMenuItemNew = new MenuItem();
                    control.gridMenuItemNew.Header = "New...";
                  MenuItem newMenuItem;
                    // Example: a list holding "A" and "B" gives a New... entry with two children.
                    // Each child runs NewElementCommand with its own string as CommandParameter,
                    // and the parent entry has no command of its own.
                    foreach (var i in (e.NewValue as IMultiGridCollectionViewModel).NewTypesList)
                    {
                        newMenuItem = new MenuItem();

                        newMenuItem.Header = i;
                        newMenuItem.Command = (e.NewValue as IBaseGridCollectionViewModel).NewElementCommand;
                        newMenuItem.CommandParameter = i;
                        control.gridMenuItemNew.Items.Add(newMenuItem);
                    }
                    control.gridContextMenu.Items.Add(control.gridMenuItemNew);
                }
                else
                {
                    // After a multi-type source the plain New button comes back in place of the
                    // combo button.
                    if (e.OldValue is IMultiGridCollectionViewModel)
                    {
                        control.comboNew.Visibility = Visibility.Collapsed;
                        control.newButton.Visibility = Visibility.Visible;
                    }
                    // A single-type source gets a New... entry that runs the command with no
                    // parameter.
                    control.gridMenuItemNew.Header = "New...";
                    control.gridMenuItemNew.Command = (e.NewValue as IBaseGridCollectionViewModel).NewElementCommand;
                    control.gridContextMenu.Items.Add(control.gridMenuItemNew);
                }
                control.gridMenuItemDelete = new MenuItem();
                control.gridMenuItemDelete.Header = "Delete";
                control.gridMenuItemDelete.Command = (e.NewValue as IBaseGridCollectionViewModel).DeleteElementCommand;
                // InputGestureText is display text only; the key itself is handled by
                // keyBindingDelete.
                control.gridMenuItemDelete.InputGestureText = "Shift+Del";
                control.gridContextMenu.Items.Add(control.gridMenuItemDelete);
                control.gridMenuItemProperties = new MenuItem();
                control.gridMenuItemProperties.Header = "Properties";
                control.gridMenuItemProperties.FontWeight = FontWeights.Bold;
                control.gridMenuItemProperties.Command = (e.NewValue as IBaseGridCollectionViewModel).PropertiesElementCommand;
                // This is also only a label. Alt+Enter runs through keyBinderProperties, which was
                // set above only when ElementClicked was free.
                control.gridMenuItemProperties.InputGestureText = "Alt+Enter";
                control.gridContextMenu.Items.Add(control.gridMenuItemProperties);

                // When the table view already has a menu, for example from ContextMenuChange,
                // ShowContextMenuChange or an earlier right click, its items are moved onto
                // basicGridControl's menu and gridContextMenu is not attached here. The items are
                // collected and cleared before they are added, because a WPF item can belong to
                // only one items control at a time. Cast needs every item to be a MenuItem.
                if (control.tableView.ContextMenu != null)
                {
                    var menuitems =
                        control.tableView.ContextMenu.Items.Cast<MenuItem>().ToList();
                    control.tableView.ContextMenu.Items.Clear();
                    foreach (MenuItem item in menuitems)
                        control.basicGridControl.ContextMenu.Items.Add(item);
                }
                else
                    control.basicGridControl.ContextMenu = control.gridContextMenu;
            }
        }

        /// <summary>
        /// Defaults to an empty string, which IsSelectedObject counts as a selection until
        /// ItemsSource or a focused row replaces it.
        /// </summary>
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(object), typeof(BasicGridControl),
            new PropertyMetadata(string.Empty, SelectedObjectChanged));

        /// <summary>
        /// Read only by AddColumns, so it affects columns only when it is set before
        /// ElementWrapperType.
        /// </summary>
        public static readonly DependencyProperty IsTextEditableProperty =
            DependencyProperty.Register("IsTextEditable", typeof (bool), typeof (BasicGridControl),
                                        new PropertyMetadata(IsTextEditableChanged));

        /// <summary>
        /// Takes an object instance whose runtime type supplies the columns; see
        /// ElementWrapperTypeChanged.
        /// </summary>
        public static readonly DependencyProperty ElementWrapperTypeProperty =
           DependencyProperty.Register("ElementWrapperType", typeof(object), typeof(BasicGridControl),
           new PropertyMetadata(null, ElementWrapperTypeChanged));

        /// <summary>
        /// The default true runs no callback, so the "contextmenu" resource is not applied at
        /// start. MouseRightButton also reads this flag on every right click.
        /// </summary>
        public static readonly DependencyProperty ShowContextMenuProperty =
            DependencyProperty.Register("ShowContextMenu", typeof(bool), typeof(BasicGridControl),
            new PropertyMetadata(true, ShowContextMenuChange));

        /// <summary>
        /// Registered on this control under the name ContextMenu; ContextMenuChange forwards a
        /// non-null value to the table view.
        /// </summary>
        public static readonly DependencyProperty ContextMenuProperty =
            DependencyProperty.Register("ContextMenu", typeof(ContextMenu), typeof(BasicGridControl),
            new PropertyMetadata(null, ContextMenuChange));

        /// <summary>
        /// Holds the command that opens an element. ItemSourceChanged fills it from the view model
        /// unless something else was bound first, and IsReadOnlyChanged clears it.
        /// </summary>
        public static readonly DependencyProperty ElementClickedProperty =
            DependencyProperty.Register("ElementClicked", typeof(object), typeof(UserControl),
            new PropertyMetadata(null, ElementClickedChanged));

        /// <summary>
        /// The command properties from here on replace their targets only with non-null commands.
        /// Setting one back to null leaves the previous command in place.
        /// </summary>
        public static readonly DependencyProperty NewCommandProperty =
            DependencyProperty.Register("NewCommand", typeof(ICommand), typeof(BasicGridControl),
            new PropertyMetadata(null, NewCommandsChanged));

        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(BasicGridControl),
            new PropertyMetadata(null, DeleteCommandsChanged));

        public static readonly DependencyProperty CustomCommandProperty =
            DependencyProperty.Register("CustomCommand", typeof(ICommand), typeof(BasicGridControl),
            new PropertyMetadata(null, CustomCommandsChanged));

        public static readonly DependencyProperty UpCommandProperty =
            DependencyProperty.Register("UpCommand", typeof(ICommand), typeof(BasicGridControl),
            new PropertyMetadata(null, UpCommandsChanged));

        public static readonly DependencyProperty DownCommandProperty =
            DependencyProperty.Register("DownCommand", typeof(ICommand), typeof(BasicGridControl),
            new PropertyMetadata(null, DownCommandsChanged));

        public static readonly DependencyProperty PropertiesCommandProperty =
            DependencyProperty.Register("PropertiesCommand", typeof(ICommand), typeof(BasicGridControl),
            new PropertyMetadata(null, PropertiesCommandsChanged));


        /// <summary>
        /// The text properties default to null, so the button content stays as the XAML gives it
        /// until one of them is set.
        /// </summary>
        public static readonly DependencyProperty NewButtonTextProperty =
            DependencyProperty.RegisterAttached("NewButtonText", typeof(string), typeof(BasicGridControl),
            new PropertyMetadata(NewButtonTextChanged));

        public static readonly DependencyProperty DeleteButtonTextProperty =
            DependencyProperty.RegisterAttached("DeleteButtonText", typeof(string), typeof(BasicGridControl),
            new PropertyMetadata(DeleteButtonTextChanged));

        public static readonly DependencyProperty CustomButtonTextProperty =
            DependencyProperty.RegisterAttached("CustomButtonText", typeof(string), typeof(BasicGridControl),
            new PropertyMetadata(CustomButtonTextChanged));

        public static readonly DependencyProperty ShowNewButtonProperty =
            DependencyProperty.RegisterAttached("ShowNewButton", typeof(bool),
            typeof(BasicGridControl), new PropertyMetadata(ShowNewButtonChanged));

        public static readonly DependencyProperty ShowDeleteButtonProperty =
            DependencyProperty.RegisterAttached("ShowDeleteButton", typeof(bool),
            typeof(BasicGridControl), new PropertyMetadata(ShowDeleteButtonChanged));

        public static readonly DependencyProperty ShowCustomButtonProperty =
            DependencyProperty.RegisterAttached("ShowCustomButton", typeof(bool),
            typeof(BasicGridControl), new PropertyMetadata(ShowCustomButtonChanged));

        public static readonly DependencyProperty ShowUpAndDownButtonProperty =
            DependencyProperty.RegisterAttached("ShowUpAndDownButton", typeof(bool),
            typeof(BasicGridControl), new PropertyMetadata(ShowUpAndDownButtonChanged));

        /// <summary>
        /// Registered with the same name as the inherited IsEnabled but as a separate property of
        /// this control; see the IsEnabled wrapper below.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
           DependencyProperty.RegisterAttached("IsEnabled", typeof(bool),
           typeof(BasicGridControl), new PropertyMetadata(IsEnabledChanged));

        /// <summary>
        /// Bound to DataContext.IsReadOnly in the constructor. A true value clears ElementClicked,
        /// applies the read-only row style and disables the editing buttons.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.RegisterAttached("IsReadOnly", typeof(bool),
            typeof(BasicGridControl), new PropertyMetadata(IsReadOnlyChanged));

        public static readonly DependencyProperty IsEnabledNewButtonProperty =
            DependencyProperty.RegisterAttached("IsEnabledNewButton", typeof(bool),
            typeof(BasicGridControl), new PropertyMetadata(IsEnabledNewButtonChanged));

        public static readonly DependencyProperty IsEnabledDeleteButtonProperty =
           DependencyProperty.RegisterAttached("IsEnabledDeleteButton", typeof(bool),
           typeof(BasicGridControl), new PropertyMetadata(IsEnabledDeleteButtonChanged));

        public static readonly DependencyProperty IsEnabledCustomButtonProperty =
            DependencyProperty.RegisterAttached("IsEnabledCustomButton", typeof(bool),
            typeof(BasicGridControl), new PropertyMetadata(IsEnabledCustomButtonChanged));

        public static readonly DependencyProperty IsEnabledUpButtonProperty =
            DependencyProperty.RegisterAttached("IsEnabledUpButton", typeof(bool),
            typeof(BasicGridControl), new PropertyMetadata(IsEnabledUpButtonChanged));

        public static readonly DependencyProperty IsEnabledDownButtonProperty =
            DependencyProperty.RegisterAttached("IsEnabledDownButton", typeof(bool),
            typeof(BasicGridControl), new PropertyMetadata(IsEnabledDownButtonChanged));

        /// <summary>
        /// Defaults to 0 as a double; the combo width changes only when a value is set.
        /// </summary>
        public static readonly DependencyProperty NewComboButtonWidthProperty =
            DependencyProperty.RegisterAttached("NewComboButtonWidth", typeof(double), typeof(BasicGridControl),
            new PropertyMetadata(NewComboButtonWidthChanged));
       

        #endregion

        #region properties

	 	public object ItemsSource
		{
			get { return GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
	     }

         /// <summary>
         /// True whenever SelectedObject is non-null, including its empty-string default.
         /// MouseRightButton uses it to enable Delete and Properties.
         /// </summary>
         public bool IsSelectedObject
         {
            get { return (SelectedObject != null); }            
	     }

        public ICommand ElementClicked
	    {
		    get { return (ICommand)GetValue(ElementClickedProperty);}
		    set { SetValue(ElementClickedProperty, value); }
	    }

         public object ElementWrapperType
         {
             get { return GetValue(ElementWrapperTypeProperty); }
             set { SetValue(ElementWrapperTypeProperty, value); }
         }

        /// <summary>
        /// Hides FrameworkElement.ContextMenu, so only access through BasicGridControl reaches
        /// ContextMenuProperty.
        /// </summary>
        public ContextMenu ContextMenu
        {
            get { return (ContextMenu)GetValue(ContextMenuProperty); }
            set { SetValue(ContextMenuProperty, value); }
        }

        public bool ShowContextMenu
        {
            get { return (bool)GetValue(ShowContextMenuProperty); }
            set { SetValue(ShowContextMenuProperty, value); }
        }


        public ICommand NewCommand
        {
            get { return (ICommand)GetValue(NewCommandProperty); }
            set { SetValue(NewCommandProperty, value); }
        }

        public ICommand DeleteCommand
        {
            get { return (ICommand)GetValue(DeleteCommandProperty); }
            set { SetValue(DeleteCommandProperty, value); }
        }

        public ICommand CustomCommand
        {
            get { return (ICommand)GetValue(CustomCommandProperty); }
            set { SetValue(CustomCommandProperty, value); }
        }

        public ICommand UpCommand
        {
            get { return (ICommand)GetValue(UpCommandProperty); }
            set { SetValue(UpCommandProperty, value); }
        }

        public ICommand DownCommand
        {
            get { return (ICommand)GetValue(DownCommandProperty); }
            set { SetValue(DownCommandProperty, value); }
        }

        public ICommand PropertiesCommand
        {
            get { return (ICommand)GetValue(PropertiesCommandProperty); }
            set { SetValue(PropertiesCommandProperty, value); }
        }

        public string NewButtonText
        {
            get { return (string)GetValue(NewButtonTextProperty); }
            set { SetValue(NewButtonTextProperty, value); }
        }

        public string DeleteButtonText
        {
            get { return (string)GetValue(DeleteButtonTextProperty); }
            set { SetValue(DeleteButtonTextProperty, value); }
        }

        public string CustomButtonText
        {
            get { return (string)GetValue(CustomButtonTextProperty); }
            set { SetValue(CustomButtonTextProperty, value); }
        }

        public bool ShowNewButton
        {
            get { return (bool)GetValue(ShowNewButtonProperty); }
            set { SetValue(ShowNewButtonProperty, value); }
        }

        public bool ShowDeleteButton
        {
            get { return (bool)GetValue(ShowDeleteButtonProperty); }
            set { SetValue(ShowDeleteButtonProperty, value); }
        }

        public bool ShowCustomButton
        {
            get { return (bool)GetValue(ShowCustomButtonProperty); }
            set { SetValue(ShowCustomButtonProperty, value); }
        }

        public bool ShowUpAndDownButton
        {
            get { return (bool)GetValue(ShowUpAndDownButtonProperty); }
            set { SetValue(ShowUpAndDownButtonProperty, value); }
        }

        /// <summary>
        /// Writes this control's own IsEnabledProperty and hides UIElement.IsEnabled for code typed
        /// as BasicGridControl. Code that sees the control as a UIElement reaches the inherited
        /// property instead. IsEnabledChanged copies the value to the grid and the New, Delete,
        /// custom and combo buttons.
        /// </summary>
        public bool IsEnabled
	    {
            get { return (bool)GetValue(IsEnabledProperty); }
            set
            {
                SetValue(IsEnabledProperty, value);
            }
	    }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }

        public bool IsEnabledNewButton
        {
            get { return (bool)GetValue(IsEnabledNewButtonProperty); }
            set { SetValue(IsEnabledNewButtonProperty, value); }
        }

        public bool IsEnabledDeleteButton
        {
            get { return (bool)GetValue(IsEnabledDeleteButtonProperty); }
            set { SetValue(IsEnabledDeleteButtonProperty, value); }
        }

        public bool IsEnabledCustomButton
        {
            get { return (bool)GetValue(IsEnabledCustomButtonProperty); }
            set { SetValue(IsEnabledCustomButtonProperty, value); }
        }

        public bool IsEnabledUpButton
        {
            get { return (bool)GetValue(IsEnabledUpButtonProperty); }
            set { SetValue(IsEnabledUpButtonProperty, value); }
        }

        public bool IsEnabledDownButton
        {
            get { return (bool)GetValue(IsEnabledDownButtonProperty); }
            set { SetValue(IsEnabledDownButtonProperty, value); }
        }

        public bool IsTextEditable
        {
            get { return (bool)GetValue(IsTextEditableProperty); }
            set { SetValue(IsTextEditableProperty, value); }
        }

        public double NewComboButtonWidth
        {
            get { return (double)GetValue(NewComboButtonWidthProperty); }
            set { SetValue(NewComboButtonWidthProperty, value); }
        }
       

        #endregion

        #region events

        /// <summary>
        /// Keeps SelectedObject and the view model's selection in step with the focused grid row.
        /// Sources that are not view models are not told.
        /// </summary>
        private void FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            SelectedObject = e.NewRow;
            if (ItemsSource is IBaseGridCollectionViewModel)
                (this.ItemsSource as IBaseGridCollectionViewModel).SelectedElement = e.NewRow;
        }


        /// <summary>
        /// The combo reports its pick through a FocusedRowChanged-style event. Only a string row on
        /// a multi-type source is passed on, as SelectedNewType.
        /// </summary>
        private void ComboNewOnSelectionChanged(object sender, FocusedRowChangedEventArgs focusedRowChangedEventArgs)
        {
            if (ItemsSource is IMultiGridCollectionViewModel && focusedRowChangedEventArgs.NewRow is string)
                (this.ItemsSource as IMultiGridCollectionViewModel).SelectedNewType = focusedRowChangedEventArgs.NewRow as string;

        }

        /// <summary>
        /// Decides on each right click whether the table view's menu opens and which entries are
        /// enabled. A hit test against the clicked element tells row cells and row indicators apart
        /// from headers and empty space.
        /// </summary>
        private void MouseRightButton(object sender, MouseButtonEventArgs e)
        {
			// Read-only mode marks the click handled, but the menu setup below still runs.
			if (this.IsReadOnly == true)
			{
				e.Handled = true;
			}

			var tableView = (TableView) sender;
			var source = e.OriginalSource as DependencyObject;

			var data = tableView.CalcHitInfo(source); 
            // With ShowContextMenu off, and on clicks outside a row cell or row indicator, the
            // menu is removed, so no context menu opens there.
            if (!this.ShowContextMenu || (!data.InRowCell && data.HitTest != TableViewHitTest.RowIndicator))
            {
                this.tableView.ContextMenu = null;
                return;
            }
            
            // gridContextMenu is null until a view-model ItemsSource arrives, and then no menu
            // opens. This also replaces any menu set through ContextMenu or ShowContextMenu.
            this.tableView.ContextMenu = gridContextMenu;

            if (gridMenuItemDelete != null && gridMenuItemProperties != null)
            {
                // Delete and Properties need a row. They are enabled on a row cell while something
                // is selected, and disabled on the row indicator.
                if (data.InRowCell )
                {
                    gridMenuItemDelete.IsEnabled = IsSelectedObject;
                    gridMenuItemProperties.IsEnabled = IsSelectedObject;
                }
                else
                {
                    gridMenuItemDelete.IsEnabled = false;
                    gridMenuItemProperties.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Marks double clicks outside a row cell as handled, so routed handlers further on do not
        /// act on double clicks on headers or blank areas.
        /// </summary>
        private void OnMouseDoubleClickGrid(object sender, MouseButtonEventArgs e)
        {
			var tableView = (TableView)sender;
			var source = e.OriginalSource as DependencyObject;
			var data = tableView.CalcHitInfo(source);
            if (data.InRowCell == false)
                e.Handled = true;
		}

	    #endregion

        #region implementation

        /// <summary>
        /// Builds one grid column for each public property of wrapperType's runtime type that
        /// carries WrapperPropertyAttribute itself; other properties get no column. Passing a
        /// System.Type instance would reflect over Type itself. The header is TitleCaps of the
        /// property name unless the attribute gives a Header. Columns are appended in the order
        /// GetProperties returns them.
        /// </summary>
        private void AddColumns(object wrapperType)
        {
            var properties = wrapperType.GetType().GetProperties();

            foreach (PropertyInfo propertyInfo in properties)
            {
                var attributes = propertyInfo.GetCustomAttributes(typeof(WrapperPropertyAttribute), false);
                if(attributes!= null && attributes.Count()>0)
                {
                    var header = GuiTextFormat.TitleCaps(propertyInfo.Name);
                    var attr = attributes[0] as WrapperPropertyAttribute;
                    if(attr!= null && attr.Header!= null)
                    {
                        header = attr.Header;
                    }
                    // DevExpress cell content sees the row as RowData.Row, so a property named
                    // Name becomes the path RowData.Row.Name.
                    var path = "RowData.Row." + propertyInfo.Name;
                    var col = new GridColumn();
                    // Each column's ReadOnly follows whatever IsReadOnly value this binding
                    // resolves in the column's context.
                    col.SetBinding(GridColumn.ReadOnlyProperty, new Binding("IsReadOnly"));
                    col.DisplayMemberBinding = new Binding(path);
                    col.Header = header;
                    col.AllowMoving = DevExpress.Utils.DefaultBoolean.False;
                    // Image and ImageSource properties get a fixed 29-pixel column with a 16-pixel
                    // image template in place of text.
                    if(propertyInfo.PropertyType == typeof(System.Drawing.Image) || propertyInfo.PropertyType == typeof(System.Windows.Media.ImageSource))
                    {
                        col.MinWidth = 29;
                        col.Width = 29;
                        col.CellTemplate = ImageCellTemplate(propertyInfo);
                    }
                    else
                    {
                        col.Style = GetProperStyle(propertyInfo);
                        // Editable text uses a two-way binding that writes back on every change,
                        // working together with tableView_CellValueChanging, which posts the
                        // editor's value.
                        if ((bool)GetValue(IsTextEditableProperty))
                        {
                            Binding binding = new Binding(path);
                            binding.Mode = BindingMode.TwoWay;
                            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            col.DisplayMemberBinding = binding;
                            col.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                            // NavigationStyle belongs to the whole view, so the last text column
                            // processed decides it. GetProperStyle also sets Row on every call.
                            tableView.NavigationStyle = GridViewNavigationStyle.Row;
                        }
                        else
                        {
                            tableView.NavigationStyle = GridViewNavigationStyle.None;
                        }
                    }

                    Grid.Columns.Add(col);
                }
            }
        }

        /// <summary>
        /// Builds the template for image columns: a 16 by 16 Image bound one way to the property
        /// and scaled with nearest-neighbour sampling. System.Drawing.Image values go through
        /// ImageConverter, and ImageSource values bind directly.
        /// </summary>
        private DataTemplate ImageCellTemplate(PropertyInfo propertyInfo)
        {
            var binding = new Binding("RowData.Row." + propertyInfo.Name);
            binding.Mode = BindingMode.OneWay;
            if (propertyInfo.PropertyType == typeof(System.Drawing.Image))
            {
                binding.Converter = new torneTec.SystemDesk.DialogFoundationWPF.WPFHelper.ImageConverter();
            }
            var factory = new FrameworkElementFactory(typeof(System.Windows.Controls.Image));
            factory.SetBinding(System.Windows.Controls.Image.SourceProperty, binding);
            factory.SetValue(System.Windows.Controls.Image.MinWidthProperty, 16.0);
            factory.SetValue(System.Windows.Controls.Image.WidthProperty, 16.0);
            factory.SetValue(System.Windows.Controls.Image.MinHeightProperty, 16.0);
            factory.SetValue(System.Windows.Controls.Image.HeightProperty, 16.0);
            factory.SetValue(System.Windows.Media.RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            return new DataTemplate { DataType = typeof(GridColumn), VisualTree = factory };
        }
        
        /// <summary>
        /// Returns a column style whose DataTrigger swaps in a gray TextBlock template when its
        /// IsReadOnly binding yields true; otherwise the column keeps its default cell template.
        /// Each call also sets the table view's navigation to Row.
        /// </summary>
        private Style GetProperStyle( PropertyInfo propertyInfo)
        {
            var binding = new Binding("RowData.Row." + propertyInfo.Name);
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            var factory = new FrameworkElementFactory(typeof(TextBlock));
            factory.SetValue(TextBlock.MarginProperty, new Thickness(2, 0, 2, 0));
            factory.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Gray));
            factory.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            factory.SetBinding(TextBlock.TextProperty, binding);
            var template = new DataTemplate();
            template.DataType = typeof(GridColumn);
            template.VisualTree = factory;
            var trigger = new DataTrigger();
            trigger.Binding = new Binding("IsReadOnly");
            trigger.Value = true;
            trigger.Setters.Add(new Setter(GridColumn.CellTemplateProperty,template));
            var style = new Style(typeof(GridColumnBase));
            style.Triggers.Add(trigger);
            tableView.NavigationStyle = GridViewNavigationStyle.Row;
            return style;
        }
        #endregion

        #region Dependency function

        /// <summary>
        /// PostEditor saves the active editor's value to the row on every change rather than when
        /// the cell is left, so the PropertyChanged bindings see each edit.
        /// </summary>
        private void tableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
			var tableView = sender as TableView;
            tableView.PostEditor();
        }

        /// <summary>
        /// Tab and Shift+Tab leave the grid instead of moving between cells, by moving focus on
        /// from border elements placed before and after it. Other keys pass through untouched.
        /// Shift is read from the live keyboard state, on either side.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
            {
                return;
            }

            if (e.Key == Key.Tab)
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    previousFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    return;

                }
            }
            nextFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// When focus reaches this jumper from outside the grid, it is sent onward in the Next
        /// direction from previousFocusedElementBorder. Focus coming from the table view or a grid
        /// row is left where it is.
        /// </summary>
        private void previousFocusedElementBorderJumper_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.OldFocus is TableView || e.OldFocus is GridRow)
            {
                return;
            }
            previousFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// The mirror of the handler above: focus arriving from outside the grid moves in the
        /// Previous direction from nextFocusedElementBorder.
        /// </summary>
        private void nextFocusedElementBorderJumper_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.OldFocus is TableView || e.OldFocus is GridRow)
            {
                return;
            }
            nextFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
        }

        /// <summary>
        /// Builds columns only while the grid has none, so only the first wrapper value shapes the
        /// grid. Later changes, and columns already declared in XAML, stop it.
        /// </summary>
        private static void ElementWrapperTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;

            if (control.Grid.Columns != null && control.Grid.Columns.Count > 0)
            {
                return;
            }

            control.AddColumns(e.NewValue);
        }

        /// <summary>
        /// Also updates the New... menu entry once the menu exists. In multi-type mode that entry
        /// is the parent of the per-type items, whose own commands stay as they were built.
        /// </summary>
        private static void NewCommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ICommand)
            {
                var basicControl = d as BasicGridControl;
                basicControl.newButton.Command = e.NewValue as ICommand;
                if (basicControl.gridMenuItemNew != null)
                {
                    basicControl.gridMenuItemNew.Command = e.NewValue as ICommand;
                }
            }
        }

       

        /// <summary>
        /// Keeps the button, the key binding and the menu entry on the same delete command.
        /// </summary>
        private static void DeleteCommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ICommand)
            {
                var basicControl = d as BasicGridControl;
                basicControl.deleteButton.Command = e.NewValue as ICommand;
                basicControl.keyBindingDelete.Command = e.NewValue as ICommand;
                if (basicControl.gridMenuItemDelete != null)
                {
                    basicControl.gridMenuItemDelete.Command = e.NewValue as ICommand;
                }
            }
        }

        /// <summary>
        /// The custom, up and down commands each reach only their own button.
        /// </summary>
        private static void CustomCommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ICommand)
            {
                var basicControl = d as BasicGridControl;
                basicControl.customButton.Command = e.NewValue as ICommand;
            }
        }

        private static void UpCommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ICommand)
            {
                var basicControl = d as BasicGridControl;
                basicControl.upButton.Command = e.NewValue as ICommand;
            }
        }

        private static void DownCommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ICommand)
            {
                var basicControl = d as BasicGridControl;
                basicControl.downButton.Command = e.NewValue as ICommand;
            }
        }

        /// <summary>
        /// Sets the text as the button content; a null value clears it.
        /// </summary>
        private static void NewButtonTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var basicControl = d as BasicGridControl;
            basicControl.newButton.Content = e.NewValue as string;
        }

        private static void DeleteButtonTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var basicControl = d as BasicGridControl;
            basicControl.deleteButton.Content = e.NewValue as string;
        }

        private static void CustomButtonTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var basicControl = d as BasicGridControl;
            basicControl.customButton.Content = e.NewValue as string;
        }

        /// <summary>
        /// Toggles only newButton. In multi-type mode, setting this to true shows it next to the
        /// combo button that ItemSourceChanged made visible.
        /// </summary>
        private static void ShowNewButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var basicControl = d as BasicGridControl;
            if ((bool)e.NewValue)
                basicControl.newButton.Visibility = Visibility.Visible;
            else
                basicControl.newButton.Visibility = Visibility.Collapsed;
        }

        private static void ShowDeleteButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var basicControl = d as BasicGridControl;
            if ((bool)e.NewValue)
                basicControl.deleteButton.Visibility = Visibility.Visible;
            else
                basicControl.deleteButton.Visibility = Visibility.Collapsed;
        }

        private static void ShowCustomButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var basicControl = d as BasicGridControl;
            if ((bool)e.NewValue)
                basicControl.customButton.Visibility = Visibility.Visible;
            else
                basicControl.customButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// One flag drives both buttons.
        /// </summary>
        private static void ShowUpAndDownButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var basicControl = d as BasicGridControl;
            if ((bool)e.NewValue)
            {
                basicControl.upButton.Visibility = Visibility.Visible;
                basicControl.downButton.Visibility = Visibility.Visible;
            }
            else
            {
                basicControl.upButton.Visibility = Visibility.Collapsed;
                basicControl.downButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Updates Alt+Enter and the Properties menu entry, but not ElementClicked.
        /// </summary>
        private static void PropertiesCommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ICommand)
            {
                var basicControl = d as BasicGridControl;
                basicControl.keyBinderProperties.Command = e.NewValue as ICommand;
                if (basicControl.gridMenuItemProperties != null)
                {
                    basicControl.gridMenuItemProperties.Command = e.NewValue as ICommand;
                }
            }
        }

        /// <summary>
        /// Only a non-null menu is forwarded, and null leaves the table view's current menu. The
        /// next right click on a row replaces it with gridContextMenu.
        /// </summary>
        private static void ContextMenuChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            var contextMenu = e.NewValue as ContextMenu;
            if (contextMenu != null)
            {
                control.tableView.ContextMenu = contextMenu;
            }
        }

        /// <summary>
        /// Writing the same value back raises no second change in WPF, so this does not loop.
        /// </summary>
        private static void ElementClickedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            if (e.NewValue is ICommand)
            {
                control.ElementClicked = (ICommand)e.NewValue;
            }
        }

        /// <summary>
        /// FindResource throws when no "contextmenu" resource is within reach. The menu set here
        /// lasts until the next right click reassigns it.
        /// </summary>
        private static void ShowContextMenuChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            if ((bool)e.NewValue)
            {
                control.tableView.ContextMenu = control.FindResource("contextmenu") as ContextMenu;
            }
            else
            {
                control.tableView.ContextMenu = null;
            }
  
        }

	    /// <summary>
	    /// Leaves the up and down buttons alone; they follow only IsEnabledUpButton and
	    /// IsEnabledDownButton.
	    /// </summary>
	    private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	    {
            var control = (BasicGridControl)d;
            var enabled = (bool)e.NewValue;
            control.Grid.IsEnabled = enabled;
            control.newButton.IsEnabled = enabled;
            control.deleteButton.IsEnabled = enabled;
            control.customButton.IsEnabled = enabled;
            control.comboNew.IsEnabled = enabled;
	    }

        /// <summary>
        /// Shares the New, Delete, custom and combo buttons with IsEnabledChanged and the
        /// per-button properties, and whichever is set last decides. Going back to false re-enables
        /// the buttons but leaves ElementClicked null and the read-only row style in place. A later
        /// view-model ItemsSource then refills ElementClicked because it is null.
        /// </summary>
        private static void IsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            var isReadOnly = (bool)e.NewValue;
            if (isReadOnly)
            {
                control.ElementClicked = null;
                // The style is looked up by key in the grid's resources; a missing key gives null,
                // which clears the row style.
                control.tableView.RowStyle = (Style) control.Grid.Resources["ReadOnlyBackground"];
            }
            control.newButton.IsEnabled = !isReadOnly;
            control.deleteButton.IsEnabled = !isReadOnly;
            control.customButton.IsEnabled =! isReadOnly;
            control.comboNew.IsEnabled = !isReadOnly;
        }

        private static void IsEnabledNewButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            control.newButton.IsEnabled = (bool) e.NewValue;
        }

        private static void IsEnabledDeleteButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            control.deleteButton.IsEnabled = (bool)e.NewValue;
        }

        private static void IsEnabledCustomButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            control.customButton.IsEnabled = (bool)e.NewValue;
        }

        private static void IsEnabledUpButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            control.upButton.IsEnabled = (bool)e.NewValue;
        }

        private static void IsEnabledDownButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            control.downButton.IsEnabled = (bool)e.NewValue;
        }

        private static void SelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            control.SetValue(SelectedObjectProperty, e.NewValue);
        }

        private static void IsTextEditableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            control.SetValue(IsTextEditableProperty, e.NewValue);
        }

        /// <summary>
        /// Copies the value onto the combo button's Width.
        /// </summary>
        private static void NewComboButtonWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (BasicGridControl)d;
            if (e.NewValue is double)
            {
                control.comboNew.Width = (double)e.NewValue;
            }
        }
        #endregion


    }
}
