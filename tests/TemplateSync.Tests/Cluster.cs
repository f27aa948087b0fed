/*
 * Sets up, for one test, a private temporary directory holding a home folder, a template store and
 * a folder of cluster templates, and runs the Python stub cluster and the TemplateSync program
 * against them as child processes. A test creates it, adds templates, calls Start to launch the
 * stub and Register to run the same script with --register, the port and the store path, then runs
 * TemplateSync and inspects the store files and the stub's log. Every child process gets the
 * temporary home as HOME, so registration and sync see the same settings. Dispose kills the stub
 * if it is still running and deletes the whole work directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace CodePlex.RightsManagement.TemplateSync.Tests
{
    // A temporary home, template store and stand-in cluster (stubs/rms_cluster.py) for one test.
    internal sealed class Cluster : IDisposable
    {
        /// <summary>
        /// Computed once per test process by walking up from the assembly's base directory.
        /// </summary>
        private static readonly string Root = FindRoot();
        /// <summary>
        /// A new GUID in "N" form, 32 hex digits without dashes, gives each instance its own
        /// folder, so tests never share files.
        /// </summary>
        private readonly string Work = Path.Combine(Path.GetTempPath(), "TemplateSync-" + Guid.NewGuid().ToString("N"));
        private Process Server;

        internal readonly string Home, Store, Templates, Log;
        internal readonly int Port = FreePort();

        internal Cluster()
        {
            Home = Directory.CreateDirectory(Path.Combine(Work, "home")).FullName;
            Store = Directory.CreateDirectory(Path.Combine(Work, "store")).FullName;
            Templates = Directory.CreateDirectory(Path.Combine(Work, "cluster")).FullName;
            Log = Path.Combine(Work, "cluster.log");
        }

        internal string ServiceUrl => "http://127.0.0.1:" + Port + "/_wmcs/licensing/TemplateDistribution.asmx";

        internal void Start()
        {
            // exec replaces the shell with python, so Kill in Dispose reaches the stub itself;
            // stdout and stderr both go to Log, which Start polls and Requests reads.
            Server = Run("sh", "-c \"exec python3 '" + Root + "/stubs/rms_cluster.py' " + Port + " '" + Templates + "' > '" + Log + "' 2>&1\"");
            // Polls at most 100 times at 100 ms, about 10 seconds, for the stub's "listening"
            // line; if it never appears, Start returns without error.
            for (int i = 0; i < 100 && !(File.Exists(Log) && File.ReadAllText(Log).Contains("listening")); i++)
                Thread.Sleep(100);
        }

        internal void Register()
        {
            // Waits for registration to finish so the store and port are set before TemplateSync
            // runs.
            Run("python3", "'" + Root + "/stubs/rms_cluster.py' --register " + Port + " '" + Store + "'").WaitForExit();
        }

        // Adds a template to the cluster and returns the name TemplateSync gives it in the store.
        internal string AddTemplate(Guid Guid, string Text)
        {
            File.WriteAllText(Path.Combine(Templates, Guid + ".xml"), Text);
            // The expected hash is the Base64 SHA-1 of the UTF-8 text with every "/" removed,
            // since a slash cannot appear in a file name.
            return FileName(Guid, Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(Text))).Replace("/", ""));
        }

        internal static string FileName(Guid Guid, string Hash) => "TMP-" + Hash + "-{" + Guid.ToString().Replace("-", ";k") + "}.xml";

        internal static string Template(Guid Guid) => "<XrML xmlns=\"\" version=\"1.2\"><ID>{" + Guid + "}</ID></XrML>";

        // The requests the stand-in answered, one line each.
        internal string[] Requests => File.ReadAllLines(Log).Where(Line => !Line.StartsWith("listening")).ToArray();

        /// <summary>
        /// File names only, sorted the same way the tests sort their expected lists, so arrays
        /// compare element by element.
        /// </summary>
        internal string[] StoreFiles => Directory.GetFiles(Store).Select(Path.GetFileName).OrderBy(Name => Name).ToArray();

        // Runs TemplateSync as users do and returns what it printed.
        internal string RunTemplateSync()
        {
            // Runs, under mono, the assembly that holds the web service proxy, which is the
            // TemplateSync program.
            Process Program = Run("mono", typeof(WebService.TemplateDistributionWebService).Assembly.Location);
            // Reads all output before WaitForExit, so a full output pipe cannot block the child
            // while the test waits.
            string Output = Program.StandardOutput.ReadToEnd();
            Program.WaitForExit();
            return Output;
        }

        private Process Run(string FileName, string Arguments)
        {
            ProcessStartInfo Info = new ProcessStartInfo(FileName, Arguments) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            Info.EnvironmentVariables["HOME"] = Home;
            // Asks Mono to map Windows-style paths, such as backslashes and mismatched letter
            // case, onto the Unix file system.
            Info.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process Started = Process.Start(Info);
            // Closing stdin at once means a child that reads input sees end of input instead of
            // waiting.
            Started.StandardInput.Close();
            return Started;
        }

        private static int FreePort()
        {
            // Port 0 lets the OS choose a free loopback port; the listener is stopped again so the
            // stub can bind it.
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
            Listener.Stop();
            return Port;
        }

        private static string FindRoot()
        {
            DirectoryInfo Folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // If no ancestor holds the script, Parent eventually becomes null and the loop throws.
            while (!File.Exists(Path.Combine(Folder.FullName, "stubs/rms_cluster.py")))
                Folder = Folder.Parent;
            return Folder.FullName;
        }

        public void Dispose()
        {
            if (Server != null && !Server.HasExited)
                Server.Kill();
            // Recursive, so the store, home, cluster folder and log all go.
            Directory.Delete(Work, true);
        }
    }
}
