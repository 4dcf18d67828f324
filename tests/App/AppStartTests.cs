using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using BRIRETO.platform1;
using WindowsPhone;
using Xunit;

namespace Tests.App
{
    public class AppStartTests : PhoneTest
    {
        /// <summary>As the phone host starts the app: its Application class, then the manifest's start page.</summary>
        [Fact]
        public void StartReachesBrowserPageAndStopsAtItsFirstHiddenString()
        {
            Assembly app = typeof(AppShell).Assembly;
            Type shell = app.GetTypes().Single(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            XDocument manifest = XDocument.Load(app.GetManifestResourceStream("WMAppManifest.xml"));
            string page = (string)manifest.Descendants("DefaultTask").Single().Attribute("NavigationPage");

            Activator.CreateInstance(shell);
            Device.Launch();
            Device.Frame.Navigate(new Uri("/" + page, UriKind.Relative));

            var stop = Assert.Throws<TypeInitializationException>(() => Device.RunUntilIdle());
            Assert.Equal("LocalizedStrings", stop.TypeName);
            Assert.Contains("BrowserPage..ctor", stop.StackTrace);
            Assert.Contains("StringResolver.LookupString", stop.InnerException.StackTrace);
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
