/*
 * Manages a stack of native menu buttons inside a container. Each registered button gets an action
 * path, a registration index, a state and one image URI per state. Callers register each button,
 * then set its content before any state change, because every state change loads the stored image
 * for that state. Taps on buttons that are not disabled are passed to the handler with the
 * button's path. Selection keeps track of a single highlighted button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BRIRETO.platform1;
using BRIRETO.platform1.xaml;
using System.Windows.Input;
using System.Windows.Media.Imaging;

/// <summary>
/// Helper class for native menu gui widgets.
/// 
/// This class handles the state of a stack of native menu buttons.
/// Call the RegisterButton method to add a new button, then SetButtonContent to set its text
/// and the button images to use for its states.
/// 
/// </summary>
sealed class NativeMenuController
{
    private bool m_isNativeMenuVisible = false;

    FrameworkElement m_container;
    private Action<NativeMenuController, string> m_buttonTapHandler;
    /// <summary>
    /// ButtonEntry is a class, so writing through m_Buttons[button] changes the stored entry
    /// itself.
    /// </summary>
    private Dictionary<NativeMenuButton, ButtonEntry> m_Buttons;
    private NativeMenuButton m_highlightedButton = null;

    // Constructor
    public NativeMenuController(FrameworkElement container, Action<NativeMenuController, string> buttonTapHandler)
    {
        m_container = container;
        m_buttonTapHandler = buttonTapHandler;
        m_Buttons = new Dictionary<NativeMenuButton, ButtonEntry>();
    }

    // Associate an action name with a button, and add the button to the managed set of buttons.
    public void RegisterButton(NativeMenuButton button, string path)
    {
        if (m_Buttons.ContainsKey(button))
        {
            throw new InvalidOperationException(StringResolver.LookupString(-1662083674));
        }
        ButtonEntry entry = new ButtonEntry();
        entry.Button = button;

        entry.Path = path;
        entry.State = MenuButtonState.Normal;
        // One slot per public field of MenuButtonState; SetButtonContent and SetButtonImage index
        // it by the state cast to int.
        entry.imageUris = new string[typeof(MenuButtonState).GetFields().Length];

        // Indexes follow registration order, so the first registered button is 0.
        // SelectButtonByIndex relies on them.
        entry.index = m_Buttons.Count;
        m_Buttons[button] = entry;
        // hook tap event for reporting changes back to the game.
        button.Tap += button_Tap;
    }

    public void SetButtonContent(NativeMenuButton button, string menuText, string normalImage, string highlightedImage, string disabledImage)
    {
        // An unregistered button makes the dictionary indexer throw here, not the
        // InvalidOperationException used elsewhere.
        ButtonEntry entry = m_Buttons[button];
        entry.imageUris[(int)MenuButtonState.Normal] = normalImage;
        entry.imageUris[(int)MenuButtonState.Highlighted] = highlightedImage;
        entry.imageUris[(int)MenuButtonState.Disabled] = disabledImage;
        button.MenuText = menuText;
        // Refreshes the image for the button's current state, so changing content keeps a
        // highlighted or disabled look.
        SetButtonImage(button, m_Buttons[button].State);
    }

    // Select a button from the game logic, giving it the highlighted button image
    public void SelectButton(NativeMenuButton button)
    {
        if (!m_Buttons.ContainsKey(button))
        {
            throw new InvalidOperationException(StringResolver.LookupString(-1662083994));
        }

        // A highlighted button that was disabled since keeps its disabled image.
        if (m_highlightedButton != null && m_Buttons[m_highlightedButton].State == MenuButtonState.Highlighted)
        {
            SetButtonImage(m_highlightedButton, MenuButtonState.Normal);
        }
        m_highlightedButton = button;
        SetButtonImage(m_highlightedButton, MenuButtonState.Highlighted);
    }

    public void SelectButtonByIndex(int index)
    {
        // Linear search; an index that no registered button has selects nothing.
        foreach (ButtonEntry button in m_Buttons.Values)
        {
            if (button.index == index)
            {
                SelectButton(button.Button);
                break;
            }
        }
    }

    // Set the visibility of the main component
    public void SetVisible(bool isVisible)
    {
        m_isNativeMenuVisible = isVisible;
        m_container.Visibility = m_isNativeMenuVisible ? Visibility.Visible : Visibility.Collapsed;
    }

    // Switch a button between its normal and disabled image
    public void SetButtonEnabled(NativeMenuButton button, bool isEnabled)
    {
        if (!m_Buttons.ContainsKey(button))
        {
            throw new InvalidOperationException(StringResolver.LookupString(-1662083994));
        }

        // Enabling always sets Normal, even on the highlighted button, but m_highlightedButton
        // still refers to it.
        SetButtonImage(button, isEnabled ? MenuButtonState.Normal : MenuButtonState.Disabled);
    }

    private void SetButtonImage(NativeMenuButton button, MenuButtonState state)
    {
        m_Buttons[button].State = state;
        // The URI comes from SetButtonContent; if that slot was never set, the Uri constructor
        // throws on null. The image path is resolved as relative.
        button.MenuImageSource = new BitmapImage(new Uri(m_Buttons[button].imageUris[(int)state], UriKind.Relative));
        button.IsPressed = (state == MenuButtonState.Highlighted);
    }

    void button_Tap(object sender, GestureEventArgs e)
    {
        NativeMenuButton button = sender as NativeMenuButton;
        if (null == button)
        {
            return;
        }
        // Disabled buttons swallow taps. Normal and Highlighted buttons report their registered
        // path to the handler.
        switch (m_Buttons[button].State)
        {
            case MenuButtonState.Normal:
            case MenuButtonState.Highlighted:
                m_buttonTapHandler(this, m_Buttons[button].Path);                 
                break;
        }
    }

    public void SetAllButtonsEnabled(bool isEnabled)
    {
        foreach (ButtonEntry entry in m_Buttons.Values)
        {
            // Sets only the control's IsEnabled; the stored state and images are left as they are,
            // unlike SetButtonEnabled.
            entry.Button.IsEnabled = isEnabled;
        }
    }

    private sealed class ButtonEntry
    {
        public NativeMenuButton Button;
        public string Path;
        public MenuButtonState State;
        public string[] imageUris;
        public int index;
    }
}
