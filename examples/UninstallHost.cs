// Example host for uninstall. Debian's installutil /u raises BeforeUninstall but never calls
// Installer.Uninstall, so this does both, as a setup host would, for the [RunInstaller(true)]
// class of the assembly named on the command line.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;

static class UninstallHost
{
    static void Main(string[] args)
    {
        Type type = Assembly.LoadFrom(args[0]).GetTypes().First(t => t.GetCustomAttribute<RunInstallerAttribute>()?.RunInstaller == true);
        var installer = (Installer)Activator.CreateInstance(type);
        var savedState = new Hashtable();
        // Mono's Installer.Uninstall raises no events, so BeforeUninstall is raised here.
        typeof(Installer).GetMethod("OnBeforeUninstall", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { savedState });
        installer.Uninstall(savedState);
    }
}
