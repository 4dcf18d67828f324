using System.Windows;
using System.Windows.Controls;

namespace FensaTec.UI {
    /// <summary>
    /// Logo to be shown on sandbox mode fensatec related operations.
    /// </summary>
    public partial class SandboxLogo : UserControl {
        /// <summary>
        /// Whether the badge is visible is decided by the window that hosts it.
        /// </summary>
        public SandboxLogo() {
            InitializeComponent();
        }
    }
}
