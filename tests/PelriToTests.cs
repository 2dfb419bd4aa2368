// Drives PelriTo as its setup host does: the events it raises, then Uninstall. The fixture is a
// PelriTo itself, as the events can only be raised from inside the installer. The tests start the
// app themselves, as under Mono WaitForExit works only on processes the caller started.
using System.Collections;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using NUnit.Framework;

namespace PelriTo.Tests
{
    public class PelriToTests : global::PelriTo.PelriTo
    {
        const string Key = @"Software\Normero\Hotspot";
        static readonly string App = Path.Combine(TestContext.CurrentContext.TestDirectory, "NormeroDesktop.exe");

        [TearDown]
        public void KillApps()
        {
            foreach (Process app in Process.GetProcessesByName("NormeroDesktop")) app.Kill();
        }

        [Test]
        public void BeforeInstallClosesTheRunningApp()
        {
            Process app = Process.Start(App);
            OnBeforeInstall(new Hashtable());
            Assert.That(app.WaitForExit(5000));
        }

        [Test]
        public void CommittedStartsTheAppFromItsOwnFolder()
        {
            OnCommitted(new Hashtable());
            Process[] apps = Process.GetProcessesByName("NormeroDesktop");
            Assert.That(apps, Has.Length.EqualTo(1));
            Assert.That(apps[0].MainModule.FileName, Is.EqualTo(App));
        }

        [Test]
        public void CommittedWithoutTheAppEndsWithoutError()
        {
            File.Move(App, App + ".away");
            try { Assert.DoesNotThrow(() => OnCommitted(new Hashtable())); }
            finally { File.Move(App + ".away", App); }
        }

        [Test]
        public void UninstallClosesTheRunningAppAndDeletesTheKey()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key)) key.SetValue("Setting", 1);
            Process app = Process.Start(App);
            OnBeforeUninstall(new Hashtable());
            Uninstall(new Hashtable());
            Assert.That(app.WaitForExit(5000));
            Assert.That(Registry.CurrentUser.OpenSubKey(Key), Is.Null);
        }

        [Test]
        public void UninstallWithoutTheKeyEndsWithoutError()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            Assert.DoesNotThrow(() => Uninstall(new Hashtable()));
        }
    }
}
