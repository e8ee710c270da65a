/*
 * Tests for message loading and the run log. They check that CNLS fills tokens and answers unknown
 * IDs, that DB2Resource picks a locale folder and walks its entries, that DB2Resources finds its
 * root through the registry, and that Logger writes one log per run. The tests set process-wide
 * environment variables and static locations, so parallel test runs are turned off for the
 * assembly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RegisterIBMDatabaseAddIns.Tests
{
    /// <summary>
    /// MessageFile and TempFolder are internal so that ProgramTests can use TempFolder for its own
    /// folders.
    /// </summary>
    public class MessageTests
    {
        /// <summary>Writes &lt;root&gt;/msg/&lt;localeDir&gt;/&lt;file&gt; with the given entries and returns root.</summary>
        internal static string MessageFile(string root, string localeDir, string file, string entries)
        {
            // CreateDirectory also creates missing parent folders and does nothing when the folder
            // exists, so several locales can share one root.
            Directory.CreateDirectory(Path.Combine(root, "msg", localeDir));
            // Each entry is an element named by its message ID inside the single NLS_STRINGS root,
            // so "<ID>english</ID>" gives message ID the text "english".
            File.WriteAllText(Path.Combine(root, "msg", localeDir, file), "<NLS_STRINGS>" + entries + "</NLS_STRINGS>");
            return root;
        }

        internal static string TempFolder()
        {
            // A GUID in "N" format is 32 hex digits without hyphens, so each call makes a new,
            // empty folder; the folders are not deleted afterwards.
            string folder = Path.Combine(Path.GetTempPath(), "vsai-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // The only tests that use CNLS in this AppDomain; all of them set the same location.
        private static readonly string cnlsRoot = MessageFile(TempFolder(), "en_US", "db2vsnls.xml",
            "<TWO>Register %1 with %2.</TWO><TITLE>Add-ins</TITLE>");

        [Fact]
        public void LoadStringFillsTokensAndAnswersUnknownID()
        {
            // The location is set again in every test because xUnit does not fix test order; the
            // path is the same, so the order does not matter.
            CNLS.SetLocaleFileLocation(cnlsRoot);
            // %1 and %2 take the first and second token: "Register %1 with %2." with { "add-ins",
            // "2010" } gives "Register add-ins with 2010.".
            Assert.Equal("Register add-ins with 2010.", CNLS.loadString("TWO", new[] { "add-ins", "2010" }));
            // An unknown ID gives the literal "UnknownID", with or without tokens.
            Assert.Equal("UnknownID", CNLS.loadString("MISSING"));
            Assert.Equal("UnknownID", CNLS.loadString("MISSING", new[] { "x" }));
        }

        [Fact]
        public void LoadStringControlTextSetsTheControl()
        {
            CNLS.SetLocaleFileLocation(cnlsRoot);
            Label label = new Label();
            Assert.Equal("Add-ins", CNLS.loadStringControlText("TITLE", label));
            Assert.Equal("Add-ins", label.Text);
            CNLS.loadStringControlText("MISSING", label);
            Assert.Equal("UnknownID", label.Text);
        }

        [Fact]
        public void LocaleFolderFallsBackToTheLanguageThenEnUS()
        {
            string root = TempFolder();
            MessageFile(root, "en_US", "m.xml", "<ID>english</ID>");
            MessageFile(root, "fr_CA", "m.xml", "<ID>canadien</ID>");
            MessageFile(root, "fr_FR", "m.xml", "<ID>francais</ID>");

            Assert.Equal("francais", new DB2Resource(new CultureInfo("fr-FR"), "m.xml", root).GetString("ID"));
            // fr-BE has no folder of its own; either French folder is accepted, so this only
            // checks that the same language is tried before en_US.
            Assert.Contains(new DB2Resource(new CultureInfo("fr-BE"), "m.xml", root).GetString("ID"), new[] { "canadien", "francais" });
            // With no German folder the lookup falls back to en_US.
            Assert.Equal("english", new DB2Resource(new CultureInfo("de-DE"), "m.xml", root).GetString("ID"));
            // When no folder holds the file, the constructor itself throws IOException.
            Assert.Throws<IOException>(() => new DB2Resource(new CultureInfo("de-DE"), "none.xml", root));
        }

        [Fact]
        public void WalkSkipsCommentsAndStartsOver()
        {
            string root = MessageFile(TempFolder(), "en_US", "m.xml", "<A> one </A><!-- note --><B>two</B>");
            DB2Resource resource = new DB2Resource(new CultureInfo("en-US"), "m.xml", root);

            // Before the first MoveNext there is no current entry, so Current throws.
            Assert.Throws<InvalidOperationException>(() => resource.Current);
            Assert.True(resource.MoveNext());
            // Current has the form "ID: text", with the text trimmed (" one " becomes "one").
            Assert.Equal("A: one", resource.Current);
            // The comment between A and B is skipped, so B comes next.
            Assert.True(resource.MoveNext());
            Assert.Equal("B: two", resource.Current);
            Assert.False(resource.MoveNext());
            // After the last entry MoveNext gives false and Current throws again.
            Assert.Throws<InvalidOperationException>(() => resource.Current);
            // Reset goes back to before the first entry.
            resource.Reset();
            Assert.True(resource.MoveNext());
            Assert.Equal("A: one", resource.Current);
        }

        [Fact]
        public void ResourcesTakeTheirRootFromTheRegistry()
        {
            string root = MessageFile(TempFolder(), "en_US", "m.xml", "<ID>%1 and %2</ID><!-- c --><OTHER>x</OTHER>");
            // The only use of the registry in this AppDomain, so Mono reads this folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            // DB2Resources looks under INSTALLDIR of this key for its msg folder.
            Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\IBM\\CommonTools", "INSTALLDIR", root);

            DB2Resources resources = new DB2Resources("m.xml");
            // en-GB has no folder, so en_US is used, and the tokens are filled as in CNLS.
            Assert.Equal("2008 and 2010", resources.GetString(new CultureInfo("en-GB"), "ID", new[] { "2008", "2010" }));
            Assert.True(resources.MoveNext());
            // The second MoveNext reaches OTHER because the comment is skipped.
            Assert.True(resources.MoveNext());
            Assert.Equal("OTHER: x", resources.Current);
            resources.Reset();
            Assert.True(resources.MoveNext());
            // Unlike GetString, Current shows the raw text with %1 and %2 left unfilled.
            Assert.Equal("ID: %1 and %2", resources.Current);
        }

        [Fact]
        public void LoggerWritesTheRunLog()
        {
            string appData = TempFolder();
            // The log goes under APPDATA/IBM/vsnet2010; a new folder means this run's log is the
            // only file there.
            Environment.SetEnvironmentVariable("APPDATA", appData);
            Logger.openLog("LoggerTest");
            Logger.writeLineLog("the line");
            Logger.closeLog("LoggerTest");
            Logger.writeLineLog("after close");

            string[] logs = Directory.GetFiles(Path.Combine(appData, "IBM", "vsnet2010"));
            Assert.Single(logs);
            // The file name is the name given to openLog, an underscore and twelve digits.
            Assert.Matches("^LoggerTest_[0-9]{12}\\.log$", Path.GetFileName(logs[0]));
            string log = File.ReadAllText(logs[0]);
            // The start line, the written line and the finish line appear in this order, each on a
            // line of its own.
            Assert.Matches("LoggerTest started at .*\n.*the line.*\n.*LoggerTest finished at", log);
            Assert.DoesNotContain("after close", log);
        }
    }
}
