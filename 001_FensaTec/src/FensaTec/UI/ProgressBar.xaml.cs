/*
 * Shows a loading indicator whose caption is copied from LoadingText into the text block on
 * Loaded, so the property must be set before the control loads; a null value keeps the caption
 * from the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls;

namespace FensaTec.UI {
    public partial class ProgressBar : UserControl{
        public ProgressBar(){
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e){
            if(LoadingText != null){
                LoadingTextBlock.Text = LoadingText;
            }
        }        
        public string LoadingText { get; set; }        
    }
}
