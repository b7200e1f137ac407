/*
 * Tests for the update form. The constructor stores four registry values that place the installed
 * files in a fresh temp folder (sTarget). Each test writes update files into the folder of the
 * assembly under test (sWorkPath) and old copies into sTarget. The Click helper opens the form and
 * presses a button, then uses a timer to close the modal result message and record its caption and
 * text. The tests then check the replaced files, their timestamped backups, and which files were
 * skipped or restored.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Treiberaktualisierung.Tests
{
    // Runs with MONO_REGISTRY_PATH pointing at an empty folder, so the machine's registry is not touched.
    public class frmAktualTests : IDisposable
    {
        private readonly string sTarget = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Update files are written here, next to the assembly under test, so Dispose must remove
        /// them or the next test would see them.
        /// </summary>
        private readonly string sWorkPath = Path.GetDirectoryName(typeof(frmAktual).Assembly.Location);
        private string sMessageCaption;
        private string sMessageText;

        public frmAktualTests()
        {
            Directory.CreateDirectory(sTarget);
            // Each value points one installed file into sTarget, so every test gets its own empty
            // target folder.
            string sKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\GARTENIA\DKLicence";
            Registry.SetValue(sKey, "DKLicenceMonitor", Path.Combine(sTarget, "DKLicenceMonitor.exe"));
            Registry.SetValue(sKey, "DKLicenceInfo", Path.Combine(sTarget, "DKLicenceInfo.exe"));
            Registry.SetValue(sKey, "CollectionDefFile", Path.Combine(sTarget, "collections.dkcdf"));
            Registry.SetValue(sKey, "ModuleDefFile", Path.Combine(sTarget, "modules.dkmdf"));
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file is absent, so tests that wrote only some of
            // these still clean up without error.
            foreach (string sName in new[] { "DKLicenceMonitor.exe", "DKLicenceInfo.exe", "collections.dkcdf", "modules.dkmdf" })
                File.Delete(Path.Combine(sWorkPath, sName));
            Directory.Delete(sTarget, true);
        }

        // Shows the form as Program does, clicks the button and closes the modal success message.
        private frmAktual Click(string sButton)
        {
            frmAktual form = new frmAktual();
            form.Show();
            // PerformClick blocks while the message box runs its own message loop, and that loop
            // still fires this timer, which lets the tick find and close the message.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The first open form that is not frmAktual is taken to be the message box.
                foreach (Form f in Application.OpenForms)
                    if (!(f is frmAktual))
                    {
                        timer.Stop();
                        sMessageCaption = f.Text;
                        // Mono's message box keeps its text in this field.
                        sMessageText = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        f.Close();
                        return;
                    }
            };
            timer.Start();
            ((Button)form.Controls[sButton]).PerformClick();
            // This also stops the timer when no message appeared, so it cannot fire into a later
            // test.
            timer.Stop();
            return form;
        }

        [Fact]
        public void Start_SetsLicenceMonitorTitle()
        {
            using (frmAktual form = new frmAktual())
                Assert.Equal("Treiberaktualisierung GARTENIA-LicenceMonitor", form.Text);
        }

        [Fact]
        public void Update_ReplacesInstalledFilesKeepsBackupsAndCloses()
        {
            foreach (string sName in new[] { "DKLicenceMonitor.exe", "modules.dkmdf" })
            {
                File.WriteAllText(Path.Combine(sTarget, sName), "old " + sName);
                File.WriteAllText(Path.Combine(sWorkPath, sName), "new " + sName);
            }
            DateTime dtRun = DateTime.Now;

            frmAktual form = Click("ButGo");

            Assert.Equal("Treiberaktualisierung", sMessageCaption);
            Assert.Equal("Treiberaktualisierung erfolgreich ausgeführt.", sMessageText);
            Assert.True(form.IsDisposed);
            foreach (string sName in new[] { "DKLicenceMonitor.exe", "modules.dkmdf" })
            {
                Assert.Equal("new " + sName, File.ReadAllText(Path.Combine(sTarget, sName)));
                // The backup name is B, then a 14-digit yyyyMMddHHmmss stamp, then an underscore
                // and the original name, and it is kept beside the new file.
                string sBackup = Assert.Single(Directory.GetFiles(sTarget, "B*_" + sName));
                Match m = Regex.Match(Path.GetFileName(sBackup), @"^B(\d{14})_" + Regex.Escape(sName) + "$");
                Assert.True(m.Success, sBackup);
                DateTime dtBackup = DateTime.ParseExact(m.Groups[1].Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                // The one-minute tolerance covers the stamp's seconds resolution and the time
                // taken by the click.
                Assert.InRange((dtBackup - dtRun).TotalMinutes, -1, 1);
                Assert.Equal("old " + sName, File.ReadAllText(sBackup));
            }
        }

        [Fact]
        public void Exit_ClosesForm()
        {
            frmAktual form = Click("ButExit");
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void Update_SkipsMissingTargetsAndMissingUpdates()
        {
            File.WriteAllText(Path.Combine(sWorkPath, "DKLicenceInfo.exe"), "new info");
            File.WriteAllText(Path.Combine(sTarget, "collections.dkcdf"), "old collections");

            Click("ButGo");

            Assert.Equal("Treiberaktualisierung nicht ausgeführt: keine Datei aktualisiert.", sMessageText);
            // An update file with no installed counterpart is not copied in.
            Assert.False(File.Exists(Path.Combine(sTarget, "DKLicenceInfo.exe")));
            Assert.Equal("old collections", File.ReadAllText(Path.Combine(sTarget, "collections.dkcdf")));
            // Only the original collections file remains, so no backup was made for the skipped
            // files.
            Assert.Single(Directory.GetFiles(sTarget));
        }

        [Fact]
        public void Update_FailedCopyRestoresInstalledFileAndReportsFailure()
        {
            foreach (string sName in new[] { "DKLicenceMonitor.exe", "modules.dkmdf" })
            {
                File.WriteAllText(Path.Combine(sTarget, sName), "old " + sName);
                File.WriteAllText(Path.Combine(sWorkPath, sName), "new " + sName);
            }

            // The locked update file cannot be read, so its copy fails after the installed file was moved.
            using (new FileStream(Path.Combine(sWorkPath, "DKLicenceMonitor.exe"), FileMode.Open, FileAccess.Read, FileShare.None))
                Click("ButGo");

            Assert.Equal("Treiberaktualisierung fehlgeschlagen.", sMessageText);
            Assert.Equal("old DKLicenceMonitor.exe", File.ReadAllText(Path.Combine(sTarget, "DKLicenceMonitor.exe")));
            // No backup remains because the moved original was put back under its own name.
            Assert.Empty(Directory.GetFiles(sTarget, "B*_DKLicenceMonitor.exe"));
            // The other file is still expected to be replaced even though the copy of the locked
            // file failed.
            Assert.Equal("new modules.dkmdf", File.ReadAllText(Path.Combine(sTarget, "modules.dkmdf")));
        }
    }
}
