/*
 * Base class for the designer's controls: each instance carries a Guid identity fixed at
 * construction, raises PropertyChanged through Changed, and holds parent, group and selection
 * state as dependency properties. A preview mouse press updates the selection held by a WorkSpace
 * parent, with Shift or Ctrl toggling. The constructor merges one shared style dictionary, loaded
 * once for the class, into every instance's resources. Subclasses raise WriteChange through
 * OnWrite.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ObjectLibrary
{
    public class ControlBase : UserControl, ISelectable, IGroupable, INotifyPropertyChanged
    {
        private Guid id;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; each caller does its own equality check
        /// first.
        /// </summary>
        protected void Changed(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }

        public Guid ID { get { return id; } }

        public static readonly DependencyProperty ParentIDProperty = DependencyProperty.Register("ParentID", typeof(Guid), typeof(ControlBase));
        public Guid ParentID
        {
            get { return (Guid)GetValue(ParentIDProperty); }
            // The CLR setter raises PropertyChanged after SetValue, but a value set through
            // SetValue or a binding directly does not.
            set { SetValue(ParentIDProperty, value); Changed("ParentID"); }
        }
        public static readonly DependencyProperty IsGroupProperty = DependencyProperty.Register("IsGroup", typeof(bool), typeof(ControlBase));
        public bool IsGroup
        {
            get { return (bool)GetValue(IsGroupProperty); }
            set { SetValue(IsGroupProperty, value); Changed("IsGroup"); }
        }
        /// <summary>
        /// Registered with an explicit default of false; ParentID defaults to an empty Guid and
        /// IsGroup to false.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(ControlBase), new FrameworkPropertyMetadata(false));
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); Changed("IsSelected"); }
        }
        /// <summary>
        /// Starts with a no-op handler, so OnWrite always invokes at least that one; outside code
        /// cannot remove it.
        /// </summary>
        public event EventHandler<WriteDataChangeEvent> WriteChange = (e, x) => { };
        #region IDrag
        protected virtual void OnWrite(WriteDataChangeEvent e)
        {
            if (WriteChange != null) WriteChange(this, e);
        }

        private bool _Run = false;
        public bool Run
        {
            get { return _Run; }
            set { if (Run != value) { _Run = value; Changed("Run"); } }
        }
        #endregion

        /// <summary>
        /// A new control gets a fresh Guid; the second constructor lets a caller supply one.
        /// </summary>
        public ControlBase() : this(Guid.NewGuid())
        {
        }
        public ControlBase(Guid id)
        {
            this.id = id;
            Resources.MergedDictionaries.Add(ControlStyles);
        }

        /// <summary>
        /// The drag thumb and resize decorator styles and ResizeDecoratorTemplate, shared by every
        /// control.
        /// </summary>
        private static readonly ResourceDictionary ControlStyles = (ResourceDictionary)Application.LoadComponent(new Uri("/ObjectLibrary;component/src/ControlStyles.xaml", UriKind.Relative));

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            // Only a control whose direct visual parent is a WorkSpace reacts; otherwise the press
            // passes on unchanged.
            WorkSpace parent = VisualTreeHelper.GetParent(this) as WorkSpace;
            if (parent != null)
            {
                // Shift and Ctrl both toggle this control in the selection; Shift is checked
                // first, with the same result.
                if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                {
                    if (IsSelected)
                    {
                        parent.SelectionService.RemoveFromSelection(this);
                    }
                    else
                    {
                        parent.SelectionService.AddToSelection(this);
                    }
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                {
                    if (IsSelected)
                    {
                        parent.SelectionService.RemoveFromSelection(this);
                    }
                    else
                    {
                        parent.SelectionService.AddToSelection(this);
                    }
                }
                else if (!IsSelected)
                {
                    // A plain press on an unselected control calls SelectItem; on a selected one
                    // the selection is kept as it is.
                    parent.SelectionService.SelectItem(this);
                }
                this.Focus();
            }
            // Leaves the event unhandled so the press keeps routing down to the elements inside
            // the control.
            e.Handled = false;
        }
    }
}
