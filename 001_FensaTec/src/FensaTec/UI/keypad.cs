/*
 * A numeric keypad control that builds a PIN of at most four characters in Password from the
 * content of each pressed button. It mirrors that PIN into TextBoxPin after every press. Remove
 * deletes the last character, and Clear hides the keypad without emptying Password.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Text;
using FensaTec.Resources;
namespace FensaTec.UI
{
    public partial class keypad : UserControl
    {
        public keypad()
        {
            InitializeComponent();
        }

        public StringBuilder Password {get;set;}

        private void button_Click(object sender, RoutedEventArgs e)
        {
            Button b = (Button)sender;
            if (Password == null)
            {
                Password = new StringBuilder();
            }
            // A fifth digit is ignored; starting from "123", pressing Remove leaves "12".
            if (b.Content.ToString() != GeneralResources.FensaTec_Char_Remove && b.Content.ToString() != GeneralResources.FensaTec_Char_Clear &&
                Password.Length < 4)
            {
                Password.Append(b.Content);
            }
            if (b.Content.ToString() == GeneralResources.FensaTec_Char_Clear)
            {

                this.Visibility = System.Windows.Visibility.Collapsed;

            }
            if ((b.Content.ToString() == GeneralResources.FensaTec_Char_Remove) && (Password.Length > 0))
            {
                Password.Remove(Password.Length - 1, 1);
            }
            this.TextBoxPin.Password = Password.ToString();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            // Each load of the layout starts a fresh, empty PIN.
            Password = new StringBuilder();
        }
    }
}
