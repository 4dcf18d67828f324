/*
 * Holds one entry of a list picker and shows whether it is selected through the Selected and
 * Unselected visual states. Only internal code can change the private selection flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace FensaTec.Controls
{
    [TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
    [TemplateVisualState(Name = "Unselected", GroupName = "SelectionStates")]
    public class ListPickerItem : ContentControl
    {
        private bool _isSelected;

        public ListPickerItem()
        {
            this.DefaultStyleKey = typeof(ListPickerItem);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template can be applied after SetIsSelected has run, so the stored flag is
            // applied again here, without a transition.
            VisualStateManager.GoToState(this, GetIsSelected() ? "Selected" : "Unselected", false);
        }

        internal bool GetIsSelected()
        {
            return _isSelected;
        }

        internal void SetIsSelected(bool value)
        {
            _isSelected = value;
            VisualStateManager.GoToState(this, _isSelected ? "Selected" : "Unselected", true);
        }
    }
}
