using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;
using System.Data.Linq.Mapping;
using Newtonsoft.Json;

namespace VallaVex.WindowsPhone7Unleashed
{
    /// <summary>
    /// Represents a <see cref="ICommand"/> that can be used with an EventTrigger.
    /// </summary>
    public interface IEventCommand : ICommand
    {
        /// <summary>
        /// Gets the CLR event name the command is mapped to.
        /// </summary>
        string EventName { get; }
    }
}
