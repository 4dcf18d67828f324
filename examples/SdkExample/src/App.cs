using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace SdkExample
{
    /// <summary>
    /// The example's application: its lifetime service and the frame its page is shown in.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            ApplicationLifetimeObjects.Add(new PhoneApplicationService());
            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }

        public PhoneApplicationFrame RootFrame { get; private set; }
    }
}
