/*
 * The constructor wires three installer events to private handlers, and the two "before" handlers
 * share one routine that finds the app's processes by name and shuts them down. Launching is
 * hooked to Committed rather than to AfterInstall, so it only happens once the install transaction
 * has been committed. The executable is located next to this assembly's own file. The Uninstall
 * override lets the base installer run first and then deletes the per-user settings key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PelriTo
{
    // When this installer component is built into an MSI, this attribute indicates to MSI
    // that this is an installer action.
    [RunInstaller(true)]
    public class PelriTo : Installer
    {
        /// <summary>
        /// Process name without the ".exe" extension, as Process.GetProcessesByName expects.
        /// </summary>
        private const string procName = "NormeroDesktop";

        private System.ComponentModel.IContainer components;

        #region Component Designer generated code
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region Constructor
        public PelriTo()
        {
            // required for designer support
            InitializeComponent();

            // add custom installer handlers, and attach to events
            BeforeInstall += new InstallEventHandler(CustomInstaller_BeforeInstall);
            // Committed fires only after every installer in the transaction has finished, so a
            // rolled-back install never launches the app.
            Committed += new InstallEventHandler(CustomInstaller_Committed);
            BeforeUninstall += new InstallEventHandler(CustomInstaller_BeforeUninstall);
        }
        #endregion

        #region Private methods

        private void closeNormeroProcesses()
        {
            // determine if any Normero process are currenty running, if so kill them
            Process[] runningProcesses = Process.GetProcessesByName(procName);

            // An exception from one process is swallowed and the loop goes on with the remaining
            // ones, so setup continues regardless.
            foreach (Process normeroProc in runningProcesses)
            {
                try
                {
                    // close proc on the main window, if this fails kill it
                    if (!normeroProc.CloseMainWindow())
                    {
                        // CloseMainWindow returns false when the process has no main window or the
                        // close message could not be sent, so only then is the process killed
                        // outright.
                        normeroProc.Kill();
                    }

                    // if the process has not exited within 500ms then ask the user
                    // to exit it.
                    if(!normeroProc.WaitForExit(500))
                    {
                        // Shown once per process still alive after 500 ms; setup continues after
                        // the user clicks OK, whether or not the app has exited.
                        MessageBox.Show("Please exit any running Normero applications");
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }

        #endregion

        #region Installation handlers
        // run when right before the install starts
        private void CustomInstaller_BeforeInstall(object sender, InstallEventArgs e)
        {
            closeNormeroProcesses();
        }

        // this is run after install completes - launch the application
        private void CustomInstaller_Committed(object sender, InstallEventArgs e)
        {
            // A failed launch is ignored so it cannot turn a completed install into an error.
            try
            {
                // Get the Folder where this assembly is installed.
                string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Append the name of the exe
                string strProgramPath = Path.Combine(dir, "NormeroDesktop.exe");
                // Run the Application.
                Process.Start(strProgramPath);
            }
            catch (Exception)
            {
            }

        }

        private void CustomInstaller_BeforeUninstall(object sender, InstallEventArgs e)
        {
            closeNormeroProcesses();
        }
        #endregion

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            // Passing false means a missing key throws nothing; CurrentUser is the account running
            // the uninstaller.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\Normero\Hotspot", false);
        }
    }
}
