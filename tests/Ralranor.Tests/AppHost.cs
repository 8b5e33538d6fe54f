using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Ralranor.Tests
{
    /// <summary>
    /// The program as Android runs it: the host (stubs/AndroidHost, built beside the tests) as a
    /// child process with a device storage of its own, so that each test has its own settings,
    /// files and event aggregator. Messages go in as the page posts them; what the app injects
    /// into the page and the "android: ..." lines come back, one string per line.
    /// <code>
    /// using var app = AppHost.Start();                       // waits for RalranorEngineReady
    /// app.Call("UIReady");                                   // a function's answer (JSON)
    /// var output = app.Send("Update.DataTab.RatedPower", "7.5");
    /// AppHost.Pushes(output); AppHost.Events(output);        // PropertyChanged pushes, injected events
    /// app.Element("DataTab.MotorLabel").GetProperty("value") // an element as GetAllInputElements lists it
    /// </code>
    /// </summary>
    public sealed class AppHost : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Answered by the bridge whatever the state of the app: sent after each message, its
        /// answer marks the end of what the app printed for that message (the host reads a line
        /// only once the app is quiet).
        /// </summary>
        private const string Probe = "CalculateAllowedNumberOfDecimalDigits.DataTab.RatedCurrent";

        private readonly Process process;
        private readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        private readonly StringBuilder log = new StringBuilder();
        private int callbacks;
        private IDictionary<string, string> environment;

        private AppHost(Process process, string storage)
        {
            this.process = process;
            Storage = storage;
            process.OutputDataReceived += (sender, e) => lines.Add(e.Data);
            process.ErrorDataReceived += (sender, e) =>
            {
                lock (log)
                {
                    log.AppendLine(e.Data);
                }
            };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>
        /// ANDROID_STORAGE of this run.
        /// </summary>
        public string Storage { get; }

        /// <summary>
        /// What the app printed until the bridge was ready.
        /// </summary>
        public IReadOnlyList<string> Started { get; private set; }

        /// <summary>
        /// Starts the host with the given shared preferences already saved (as the app saved them on
        /// an earlier run) and more environment (e.g. LANG, ANDROID_VERSION), and waits until the
        /// bridge is ready.
        /// </summary>
        public static AppHost Start(IDictionary<string, string> preferences = null, IDictionary<string, string> environment = null)
        {
            var storage = Path.Combine(Path.GetTempPath(), "ralranor-" + Guid.NewGuid().ToString("N"));
            if (preferences != null)
            {
                var file = PreferencesFile(storage);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                new XDocument(new XElement("map", preferences.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value)))).Save(file);
            }

            return Launch(storage, environment);
        }

        /// <summary>
        /// Ends the app (its input closed, as when Android stops it) and starts it again on the same
        /// device storage, so that its settings and files are kept; this host is done with then.
        /// </summary>
        public AppHost Restart()
        {
            Stop();
            return Launch(Storage, environment);
        }

        private static AppHost Launch(string storage, IDictionary<string, string> environment)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.Environment["ANDROID_STORAGE"] = storage;
            foreach (var variable in environment ?? new Dictionary<string, string>())
            {
                start.Environment[variable.Key] = variable.Value;
            }

            var app = new AppHost(Process.Start(start), storage) { environment = environment };
            app.Started = app.ReadUntil(line => line == "var RalranorEngineReady = true;");
            return app;
        }

        /// <summary>
        /// Posts a message as the page's NativeFunc does and returns everything the app printed for
        /// it.
        /// </summary>
        public IReadOnlyList<string> Send(string action, string data = "")
        {
            return Send(action, data, out _);
        }

        /// <summary>
        /// What the user does to the device: "back", or "keyboard HEIGHT" (0 closes it).
        /// </summary>
        public IReadOnlyList<string> Press(string deviceEvent)
        {
            return Post(deviceEvent);
        }

        /// <summary>
        /// The answer of a function: the argument the app passes to the page's callback.
        /// </summary>
        public JsonElement Call(string action, string data = "")
        {
            var output = Send(action, data, out var callback);
            var prefix = "NativeFuncs['" + callback + "'](";
            var answer = output.Single(line => line.StartsWith(prefix, StringComparison.Ordinal));
            return JsonDocument.Parse(answer.Substring(prefix.Length, answer.Length - prefix.Length - 2)).RootElement.Clone();
        }

        public JsonElement Update(string id, string value)
        {
            return Call("Update." + id, value);
        }

        public JsonElement[] Elements()
        {
            return Call("GetAllInputElements").EnumerateArray().ToArray();
        }

        public JsonElement Element(string id)
        {
            return Elements().Single(e => e.GetProperty("id").GetString() == id);
        }

        /// <summary>
        /// The PropertyChanged pushes in the output: the element id, the property and the element.
        /// </summary>
        public static IEnumerable<(string Id, string Property, JsonElement Element)> Pushes(IEnumerable<string> output)
        {
            const string prefix = "NativeFuncs['PropertyChanged'](";
            return output
                .Where(line => line.StartsWith(prefix, StringComparison.Ordinal))
                .Select(line => JsonDocument.Parse("[" + line.Substring(prefix.Length, line.Length - prefix.Length - 2) + "]").RootElement.Clone())
                .Select(push => (push[0].GetProperty("id").GetString(), push[1].GetString(), push[0]));
        }

        /// <summary>
        /// The last value pushed for a property of an element, if any was.
        /// </summary>
        public static JsonElement? Pushed(IEnumerable<string> output, string id, string property)
        {
            return Pushes(output).Where(p => p.Id == id && p.Property == property).Select(p => (JsonElement?)p.Element.GetProperty(property)).LastOrDefault();
        }

        /// <summary>
        /// The ids of the injected events (NativeFuncs['EventInjected']).
        /// </summary>
        public static IEnumerable<string> Events(IEnumerable<string> output)
        {
            return output.Select(line => Regex.Match(line, @"^NativeFuncs\['EventInjected'\]\(\{'id':'(\w+)'")).Where(m => m.Success).Select(m => m.Groups[1].Value);
        }

        /// <summary>
        /// A shared preference as the app saved it, null when it has none.
        /// </summary>
        public string Preference(string key)
        {
            return XDocument.Load(PreferencesFile(Storage)).Root.Elements("string").SingleOrDefault(e => (string)e.Attribute("name") == key)?.Value;
        }

        /// <summary>
        /// Closes the input; the host ends once the app is quiet.
        /// </summary>
        public void Dispose()
        {
            Stop();
            Directory.Delete(Storage, true);
        }

        private void Stop()
        {
            process.StandardInput.Close();
            if (!process.WaitForExit((int)Timeout.TotalMilliseconds))
            {
                process.Kill(true);
            }
            process.Dispose();
        }

        /// <summary>
        /// Where the Android stand-in keeps the app's default shared preferences.
        /// </summary>
        private static string PreferencesFile(string storage)
        {
            var package = (string)XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root.Attribute("package");
            return Path.Combine(storage, "data", package, "shared_prefs", package + "_preferences.xml");
        }

        private IReadOnlyList<string> Send(string action, string data, out string callback)
        {
            callback = action + "-" + ++callbacks;
            return Post(JsonSerializer.Serialize(new { a = action, d = data, c = callback }));
        }

        private IReadOnlyList<string> Post(string line)
        {
            process.StandardInput.WriteLine(line);
            var probe = Probe + "-" + ++callbacks;
            process.StandardInput.WriteLine(JsonSerializer.Serialize(new { a = Probe, d = "1", c = probe }));
            process.StandardInput.Flush();
            return ReadUntil(output => output == "delete NativeFuncs['" + probe + "'];").Where(output => !output.Contains(probe)).ToList();
        }

        /// <summary>
        /// The lines up to the one asked for, or to the end of the output when the app exits.
        /// </summary>
        private List<string> ReadUntil(Func<string, bool> isLast)
        {
            var read = new List<string>();
            while (lines.TryTake(out var line, Timeout))
            {
                if (line == null)
                {
                    return read;
                }
                read.Add(line);
                if (isLast(line))
                {
                    return read;
                }
            }
            lock (log)
            {
                throw new TimeoutException("The app did not answer. Its log:\n" + log);
            }
        }
    }
}
