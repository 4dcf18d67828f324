using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace BRIRETO.platform1
{
    /// <summary>
    /// The app's settings, read once from AppConfig.xml, the settings file embedded in the app's
    /// assembly. Each setting is an element of that name under the root.
    /// </summary>
    internal sealed class AppConfig
    {
        private static AppConfig s_instance;

        private AppConfig(XElement settings)
        {
            GameAssemblyName = (string)settings.Element("GameAssemblyName");
            GameAssembly = Assembly.Load(new AssemblyName(GameAssemblyName));
            BackendUri = (string)settings.Element("BackendUri");
            MobileTrackingUrl = (string)settings.Element("MobileTrackingUrl");
            AppQualifiedName = (string)settings.Element("AppQualifiedName");
            FensaTecAPIKey = (string)settings.Element("FensaTecAPIKey");
            FensaTecAppId = (string)settings.Element("FensaTecAppId");
        }

        /// <summary>
        /// Lazily created without locking, like the app's other singletons.
        /// </summary>
        public static AppConfig Instance
        {
            get
            {
                if (s_instance == null)
                {
                    using (Stream stream = typeof(AppConfig).Assembly.GetManifestResourceStream("AppConfig.xml"))
                    {
                        s_instance = new AppConfig(XDocument.Load(stream).Root);
                    }
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Name of the assembly that holds the app's string resources and menu images.
        /// </summary>
        public string GameAssemblyName { get; private set; }

        public Assembly GameAssembly { get; private set; }

        /// <summary>
        /// Base address of the portal and of the backend's services.
        /// </summary>
        public string BackendUri { get; private set; }

        public string MobileTrackingUrl { get; private set; }

        /// <summary>
        /// Prefix of the push channel's name.
        /// </summary>
        public string AppQualifiedName { get; private set; }

        /// <summary>
        /// The app's key and id with the FensaTec SDK.
        /// </summary>
        public string FensaTecAPIKey { get; private set; }

        public string FensaTecAppId { get; private set; }
    }
}
