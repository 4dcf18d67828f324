using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FensaTec.Navigation;

namespace FensaTec.UI
{
    public partial class SandboxNotification : UserControl
    {
        public SandboxNotification()
        {
            InitializeComponent();
        }

        #region Constructors
        /// <summary>
        /// The page this notice belongs to. It is used only by the cancel button to go back.
        /// </summary>
        IFensaTecUI fensatecUI;
        #endregion Constructors



        /// <summary>
        /// Gets the page control.
        /// </summary>
        internal IFensaTecUI GetFensatecUI()
        {
            return this.fensatecUI;
        }

        internal void SetFensatecUI(IFensaTecUI m)
        {
            this.fensatecUI = m;
        }

        /// <summary>
        /// Handles the <see cref="E:Click" /> event of the <see cref="Button" /> control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (this.doNotShow.IsChecked == true)
            {
                // The acknowledge key is passed on only when the box is ticked. Otherwise the
                // notice comes back on the next visit.
                Navigator.GetInstance().GoToNextScreen(StorageKeys.SANDBOX_MODE_ACKNOWLEDGE_KEY);
            }

            // The notice is always dismissed here, whether or not the box was ticked.
            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                this.Visibility = System.Windows.Visibility.Collapsed;
            }
        }



        /// <summary>
        /// Handles the <see cref="E:Click" /> event of the <see cref="Button" /> control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            //move back to the previous page
            if (this.GetFensatecUI() != null)
            {
                // When no page has been set, the cancel button does nothing.
                Navigator.GetInstance().GoBackToPreviousScreen(this.GetFensatecUI());
            }
            
        }

    }
}
