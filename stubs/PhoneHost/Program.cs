// Stand-in for the phone itself: it starts an app as the phone does and prints what the
// device shows. It loads the app's assembly, reads the start page from its embedded
// WMAppManifest.xml, creates its Application class (which makes the app's
// PhoneApplicationService and frame), raises Launching, navigates the app's frame to the start
// page and pumps the UI dispatcher. When idle it takes commands from standard input ("back",
// "deactivate", "activate"); message boxes and Guide boxes take their answers from it too.
// Not the phone's code.
//
//   dotnet run --project stubs/PhoneHost          the SDK's example (SdkExample)
//   dotnet run --project stubs/PhoneHost -- app   the app (BRIRETO.platform1)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using WindowsPhone;

namespace PhoneHost
{
    internal static class Program
    {
        private const string Commands = "commands: back, deactivate, activate; end of input quits.";

        private static readonly BlockingCollection<string> input = new BlockingCollection<string>();
        private static bool closed;

        private static int Main(string[] args)
        {
            var name = args.Length > 0 && args[0] == "app" ? "BRIRETO.platform1" : "SdkExample";
            var app = Assembly.Load(new AssemblyName(name));
            string startPage;
            using (var stream = app.GetManifestResourceStream("WMAppManifest.xml"))
            {
                startPage = (string)XDocument.Load(stream).Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
            }
            var applicationClass = app.GetTypes().First(t => !t.IsAbstract && typeof(Application).IsAssignableFrom(t));

            Console.WriteLine("PhoneHost: starting " + name + " at " + startPage + "; " + Commands);
            Device.Shown += (kind, text) =>
            {
                Console.WriteLine(kind + ": " + text);
                closed |= kind == "app" && text == "closed";
            };
            Device.MessageBoxAnswer = (text, caption, button) =>
            {
                Console.WriteLine(button == MessageBoxButton.OKCancel ? "? ok or cancel" : "? ok");
                return ReadLine() == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK;
            };
            Device.GuideAnswer = (title, text, buttons, focusButton) =>
            {
                Console.WriteLine("? a button's number (0 to " + (buttons.Count - 1) + "), or back");
                var line = ReadLine();
                int index;
                return line == null ? focusButton : int.TryParse(line, out index) ? index : (int?)null;
            };
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    input.Add(line.Trim());
                }
                input.CompleteAdding();
            }) { IsBackground = true }.Start();

            try
            {
                Device.Attach();
                Activator.CreateInstance(applicationClass);
                Device.Launch();
                Device.Frame.Navigate(new Uri("/" + startPage, UriKind.Relative));
            }
            catch (Exception e)
            {
                if (!Offer(e))
                {
                    return Fail(e, app);
                }
            }

            while (!closed)
            {
                try
                {
                    if (!Device.RunUntilIdle() || closed)
                    {
                        continue;
                    }
                    string line;
                    if (!input.TryTake(out line, 50))
                    {
                        if (input.IsCompleted)
                        {
                            return 0;
                        }
                        continue;
                    }
                    Echo(line);
                    if (line == "back")
                    {
                        Device.PressBack();
                    }
                    else if (line == "deactivate")
                    {
                        Device.Deactivate();
                    }
                    else if (line == "activate")
                    {
                        Device.Activate();
                    }
                    else if (line != string.Empty)
                    {
                        Console.WriteLine("PhoneHost: " + Commands);
                    }
                }
                catch (Exception e)
                {
                    if (!Offer(e))
                    {
                        return Fail(e, app);
                    }
                }
            }
            return 0;
        }

        /// <summary>The next line of input for a message box (null at its end).</summary>
        private static string ReadLine()
        {
            string line;
            if (!input.TryTake(out line, Timeout.Infinite))
            {
                return null;
            }
            Echo(line);
            return line;
        }

        private static void Echo(string line)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
        }

        /// <summary>Offers the exception to the app's UnhandledException handler, as the phone does.</summary>
        private static bool Offer(Exception e)
        {
            var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            if (Application.Current == null || !Application.Current.OfferUnhandled(inner))
            {
                return false;
            }
            Console.WriteLine("PhoneHost: the app handled " + inner.GetType().FullName + ": " + inner.Message);
            return true;
        }

        /// <summary>Prints the exception and the first frame of the app's (or its libraries') code.</summary>
        private static int Fail(Exception e, Assembly app)
        {
            var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            var own = new HashSet<string>(app.GetReferencedAssemblies().Select(n => n.Name).Where(n => File.Exists(Path.Combine(AppContext.BaseDirectory, n + ".dll"))));
            own.Add(app.GetName().Name);
            own.Remove(typeof(Device).Assembly.GetName().Name);
            Console.WriteLine("PhoneHost: the app stopped on an unhandled " + inner.GetType().FullName + ": " + inner.Message);
            var frame = new StackTrace(inner, true).GetFrames().FirstOrDefault(f => f.GetMethod() != null && f.GetMethod().DeclaringType != null && own.Contains(f.GetMethod().DeclaringType.Assembly.GetName().Name));
            if (frame != null)
            {
                var method = frame.GetMethod();
                Console.WriteLine("  at " + method.DeclaringType.FullName + "." + method.Name + (frame.GetFileName() == null ? string.Empty : " in " + frame.GetFileName() + ":line " + frame.GetFileLineNumber()));
            }
            return 1;
        }
    }
}
