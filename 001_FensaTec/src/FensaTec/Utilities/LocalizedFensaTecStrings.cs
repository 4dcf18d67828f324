/*
 * Exposes one static GeneralResources instance through an instance property, so every
 * LocalizedFensaTecStrings object returns the same resources.
 */
using System.Windows;
using FensaTec.Resources;

namespace FensaTec.Utilities
{
    public class LocalizedFensaTecStrings
    {
        private static GeneralResources _LocalizedResources = new GeneralResources();

        public GeneralResources Localizedresources
        {
            get { return _LocalizedResources; }
        }

        public LocalizedFensaTecStrings()
        {
        }
    }
}
