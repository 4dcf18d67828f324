/*
 * A user control whose layout comes entirely from XAML; its code only calls InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using FensaTec.Model;
using FensaTec.Resources;

namespace FensaTec.UI
{
    public partial class TitleBar : UserControl
    {
        public TitleBar()
        {
            InitializeComponent();
        }
    }
}
