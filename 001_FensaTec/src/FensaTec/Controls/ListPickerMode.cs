namespace FensaTec.Controls
{
    /// <summary>
    /// Specifies the visual appearance of a <see cref="LoopingPicker"/>.
    /// </summary>
    public enum ListPickerMode
    {
        /// <summary>
        /// Indicates that there is a four-line display with the selected item highlighted in the center.
        /// </summary>
        Normal,

        /// <summary>
        /// Indicates that the items in the picker are pulled out in an overlay window and display up to seven items.
        /// </summary>
        Expanded,

        /// <summary>
        /// Indicates that the whole screen becomes the list picker while the user is making selections.
        /// </summary>
        Full,
    }
}
