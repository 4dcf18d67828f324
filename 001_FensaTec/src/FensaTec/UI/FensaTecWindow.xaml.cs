using System;
using System.Windows;
using System.Windows.Controls;
using FensaTec.Resources;

namespace FensaTec.UI
{
    sealed partial class FensaTecWindow : ChildWindow
    {
        #region Constructor
        internal FensaTecWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region Member Variables
        private String popupMessage = null;
        #endregion


        #region Member Getters And Setters
        internal String GetMessage()
        {
            return this.popupMessage;
        }

        internal void SetMessage(String popupMessage)
        {
            this.popupMessage = popupMessage;
        }
        #endregion

        /// <summary>
        /// The message is read on load, so SetMessage must be called before the window is shown.
        /// </summary>
        private void ChildWindow_Loaded(object sender, RoutedEventArgs e)
        {
            messageText.Text = GetMessage();
        }
    }
}
