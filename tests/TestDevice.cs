using System;
using System.IO;
using System.Runtime.CompilerServices;
using WindowsPhone;

namespace Tests
{
    /// <summary>Each test starts on a fresh device with empty isolated storage.</summary>
    public abstract class PhoneTest : IDisposable
    {
        [ModuleInitializer]
        internal static void UseTemporaryStorage()
        {
            var folder = Path.Combine(Path.GetTempPath(), "phone-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            System.Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        protected PhoneTest()
        {
            Device.Reset();
            Device.Attach();
        }

        public void Dispose()
        {
            Device.Reset();
        }
    }
}
