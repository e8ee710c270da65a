/*
 * Runs the installer's entry point from start to end against stub tools and compares what the user
 * would see. For each test, RunMain first has the stubs/setup script lay out an install folder and
 * a Mono file registry. It then runs Main in a new AppDomain through MainRunner, whose timer reads
 * and closes every message box. The expected box texts are built by Box from the shipped en_US
 * message file. RunMain also records whether the two package keys exist and reads the run log, for
 * the tests to check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace RegisterIBMDatabaseAddIns.Tests
{
    /// <summary>
    /// Runs Program.Main in an AppDomain of its own (Program and CNLS keep static state), reads each
    /// box it shows and closes it.
    /// </summary>
    public class MainRunner : MarshalByRefObject
    {
        /// <summary>
        /// Main blocks while a modal box is shown; a Windows Forms timer ticks on the same thread
        /// inside the box's message loop, so it can read and close each box.
        /// </summary>
        public string[] Run()
        {
            List<string> boxes = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // OpenForms is copied first because closing a form removes it from that collection
                // while it is being walked.
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    // Mono's MessageBoxForm keeps the message in a private field.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    // Forms without that field are not message boxes and stay open.
                    if (text != null)
                    {
                        // Each box is recorded as "title | message", the same shape Box builds.
                        boxes.Add(form.Text + " | " + text.GetValue(form));
                        form.Close();
                    }
                }
            };
            timer.Start();
            // The entry point of the assembly that holds CNLS is invoked with an empty argument
            // array, so it runs inside this domain.
            typeof(CNLS).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
            timer.Stop();
            return boxes.ToArray();
        }

        /// <summary>
        /// This is called through the proxy after Run, so it reads the registry that Main's domain
        /// has just written.
        /// </summary>
        public bool HasKey(string path)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(path);
            return key != null;
        }
    }

    public class ProgramTests
    {
        /// <summary>
        /// The 2008 package is looked for only under Visual Studio 9.0, and the 2010 package under
        /// 10.0.
        /// </summary>
        private const string VSAI2008_KEY = "SOFTWARE\\Microsoft\\VisualStudio\\9.0\\Packages\\{109809AA-6C79-4287-ACE1-F34A725EE0A9}";
        private const string VSAI2010_KEY = "SOFTWARE\\Microsoft\\VisualStudio\\10.0\\Packages\\{1a1d2d85-ed10-48c5-83cf-b916629793cd}";

        /// <summary>
        /// Walks up from the test folder to the one holding stubs/setup; if no folder has it,
        /// GetDirectoryName gives null at the root and Path.Combine throws.
        /// </summary>
        private static readonly string repo = FindRepo(AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own install, registry
        /// and appdata folders.
        /// </summary>
        private readonly string folder = MessageTests.TempFolder();
        private string log;
        /// <summary>
        /// Set by RunMain as { 2008 key exists, 2010 key exists }.
        /// </summary>
        private bool[] keys;

        private static string FindRepo(string dir)
        {
            return File.Exists(Path.Combine(dir, "stubs", "setup")) ? dir : FindRepo(Path.GetDirectoryName(dir));
        }

        /// <summary>The text of a box, from the shipped message file.</summary>
        private static string Box(string id, params string[] tokens)
        {
            XmlDocument messages = new XmlDocument();
            messages.Load(Path.Combine(repo, "msg", "en_US", "db2vsnls.xml"));
            string text = messages.SelectSingleNode("/NLS_STRINGS/" + id).InnerText;
            for (int i = 0; i < tokens.Length; i++)
            {
                // Tokens are replaced in order: Box("FAILVSAIREG_MULTI", "2005,2008", "2010") puts
                // "2005,2008" for %1 and "2010" for %2.
                text = text.Replace("%" + (i + 1), tokens[i]);
            }
            // Every expected box carries this title, joined with " | " just as MainRunner joins
            // form title and message.
            return messages.SelectSingleNode("/NLS_STRINGS/VSAI_REGISTER_ERRMSGTITLE").InnerText + " | " + text;
        }

        /// <summary>Lays out the install and registry folders with stubs/setup, then runs Main on them.</summary>
        private string[] RunMain(string provider20Level, string provider40Level, string removeTool, params string[] versions)
        {
            // The script gets the install root, the registry folder and the Visual Studio versions
            // to lay out.
            ProcessStartInfo setup = new ProcessStartInfo("bash",
                "\"" + Path.Combine(repo, "stubs", "setup") + "\" \"" + folder + "/ibm\" \"" + folder + "/registry\" " + string.Join(" ", versions));
            setup.UseShellExecute = false;
            // A null level leaves the variable unset, while "" sets it empty.
            if (provider20Level != null) setup.EnvironmentVariables["PROVIDER20LEVEL"] = provider20Level;
            if (provider40Level != null) setup.EnvironmentVariables["PROVIDER40LEVEL"] = provider40Level;
            Process process = Process.Start(setup);
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            if (removeTool != null)
            {
                // The path is relative to the install root, so "install/commonToolReg.exe" removes
                // the 2.0 tool.
                File.Delete(Path.Combine(folder, "ibm", removeTool));
            }

            // Environment variables belong to the whole process, so the new domain's registry and
            // logger see these.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(folder, "registry"));
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(folder, "appdata"));
            AppDomain domain = AppDomain.CreateDomain("Main", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // MainRunner derives from MarshalByRefObject, so this returns a proxy and Run
                // executes in the new domain.
                MainRunner runner = (MainRunner)domain.CreateInstanceAndUnwrap(typeof(MainRunner).Assembly.FullName, typeof(MainRunner).FullName);
                string[] boxes = runner.Run();
                keys = new[] { runner.HasKey(VSAI2008_KEY), runner.HasKey(VSAI2010_KEY) };
                // The appdata folder is new for this test, so its first file is this run's log.
                log = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "appdata", "IBM", "vsnet2010"))[0]);
                return boxes;
            }
            finally
            {
                // Unloading drops Program's and CNLS's static state before the next test.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void RegistersWithVisualStudio2008And2010()
        {
            Assert.Equal(new[] { Box("SUCCVSAIREG_MULTI", "2008", "2010") }, RunMain(null, null, null, "2008", "2010"));
            Assert.Equal(new[] { true, true }, keys);
            // The logged tool path joins the temp folder, written with forward slashes, to
            // backslashed install parts.
            Assert.Contains("argument = /VSAI2008Helpinstall\n\nexitCode for path " + folder + "/ibm\\install\\commonToolReg.exe is 0", log);
            Assert.Contains("argument = /VSAI2010Helpinstall\n\nexitCode for path " + folder + "/ibm\\install\\netf40\\commonToolReg.exe is 0", log);
            Assert.Contains("bin\\netf40\\macconfigchange is 0", log);
        }

        [Fact]
        public void NoVisualStudioRunsNoTool()
        {
            // With no versions laid out, no tool is started, so no "path = " line is logged.
            Assert.Equal(new[] { Box("FAILVSAIREG_MULTI", "2005,2008", "2010") }, RunMain(null, null, null));
            Assert.DoesNotContain("path = ", log);
        }

        [Fact]
        public void Missing20ProviderWarnsAndFails()
        {
            // An empty PROVIDER20LEVEL makes the stub's /checkprovider return 10, which gives the
            // missing-provider warning before the failure.
            Assert.Equal(new[] { Box("VSAI_NO_PROVIDER", "2005,2008", "2.0"), Box("FAILVSAIREG", "2008") },
                RunMain("", null, null, "2008"));
            Assert.Equal(new[] { false, false }, keys);
        }

        [Fact]
        public void NoProviderWithAllVersionsNamesThemInTheFailure()
        {
            // Both provider levels are empty, so a warning is shown for each runtime before the
            // single failure box.
            Assert.Equal(new[] { Box("VSAI_NO_PROVIDER", "2005,2008", "2.0"), Box("VSAI_NO_PROVIDER", "2010", "4.0"), Box("FAILVSAIREG_MULTI", "2005,2008", "2010") },
                RunMain("", "", null, "2005", "2008", "2010"));
        }

        [Fact]
        public void Other40ProviderLevelWarnsAndFails()
        {
            // A level that differs from the stub's own assembly version makes /checkprovider
            // return 11, the different-level case.
            Assert.Equal(new[] { Box("VSAI_PROVIDER_DIFF_LEVEL", "4.0", "2010"), Box("FAILVSAIREG", "2010") },
                RunMain(null, "0.9.0.0", null, "2010"));
            Assert.Equal(new[] { false, false }, keys);
        }

        [Fact]
        public void MissingToolRegistersNothing()
        {
            // With the 2.0 tool deleted, the 2008 registration fails and no package key is
            // written.
            Assert.Equal(new[] { Box("FAILVSAIREG", "2008") }, RunMain(null, null, "install/commonToolReg.exe", "2008"));
            Assert.Equal(new[] { false, false }, keys);
            Assert.Contains("Unspecified error.", log);
        }
    }
}
