using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace FensaTec.Controls
{
    /// <summary>
    /// Shows the selected item; a tap expands the list, and choosing an item collapses it again.
    /// The first item is selected as soon as items are set.
    /// </summary>
    public class ListPicker : Selector
    {
        public ListPicker()
        {
            this.Tap += OnTap;
            this.SelectionChanged += OnSelectionChanged;
        }

        public ListPickerMode ListPickerMode { get; set; }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (this.Items.Count > 0)
            {
                this.SelectedIndex = 0;
            }
        }

        private void OnTap(object sender, GestureEventArgs e)
        {
            if (this.ListPickerMode == ListPickerMode.Normal)
            {
                this.ListPickerMode = ListPickerMode.Expanded;
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ListPickerMode = ListPickerMode.Normal;
        }
    }
}
