using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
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

        private readonly SynchronizationContext testContext = SynchronizationContext.Current;

        protected PhoneTest()
        {
            Device.Reset();
        }

        /// <summary>Runs the action as the phone's UI thread does, then pumps the UI dispatcher until idle.</summary>
        protected static void OnPhone(Action action)
        {
            Device.Dispatcher.BeginInvoke(action);
            Device.RunUntilIdle();
        }

        public void Dispose()
        {
            Device.Reset();
            SynchronizationContext.SetSynchronizationContext(testContext);
        }
    }
}
