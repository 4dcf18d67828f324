/*
 * Starts the app the way the phone host does and checks where Launching stops and what is already
 * set up by then. It also checks that closing the app marks the shell as exiting.
 */
using System;
using System.Linq;
using System.Windows;
using BRIRETO.platform1;
using WindowsPhone;
using Xunit;

namespace Tests.App
{
    public class AppStartTests : PhoneTest
    {
        /// <summary>As the phone host starts the app: its Application class, then the phone's Launching.</summary>
        [Fact]
        public void StartStopsInLaunchingAtItsFirstHiddenString()
        {
            // Single throws unless exactly one concrete Application subclass exists in the app's
            // assembly.
            Type shell = typeof(AppShell).Assembly.GetTypes().Single(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            Activator.CreateInstance(shell);

            // The stack trace pins the failure to the string lookup reached from the device-id
            // code inside Launching.
            var stop = Assert.Throws<NullReferenceException>(() => Device.Launch());
            Assert.Contains("AppShell.Application_Launching", stop.StackTrace);
            Assert.Contains("DeviceInfo.GetHexDeviceId", stop.StackTrace);
            Assert.Contains("StringResolver.LookupString", stop.StackTrace);
            // These hold after the exception, so the frame and the local backend address are set
            // before Launching reaches that lookup.
            Assert.Same(AppShell.GetInstance().RootFrame, Device.Frame);
            Assert.StartsWith("http://localhost:", AppConfig.Instance.BackendUri);
        }

        [Fact]
        public void ClosingTheAppMarksItExiting()
        {
            new AppShell();
            Assert.False(AppShell.GetInstance().IsApplicationExiting());

            Device.Close();

            Assert.True(AppShell.GetInstance().IsApplicationExiting());
        }
    }
}
