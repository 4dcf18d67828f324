/*
 * A user control that pairs its XAML layout with one boolean, exposed as PCSTATE through a plain
 * get/set pair; the checked and unchecked handlers it wires do not touch that value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace FensaTec.UI
{
    public partial class CustomCheckBox : UserControl
    {
        public CustomCheckBox()
        {
            InitializeComponent();
        }

        bool pcState;
        public bool PCSTATE
        {
            set { pcState = value; }
            get { return pcState; }
        }
        private void PCState_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void PCState_Unchecked(object sender, RoutedEventArgs e)
        {
        }
    }
}
