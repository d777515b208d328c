using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Wave.SecureStorage
{
    /// <summary>
    /// Installer that registers the data server service on commit.
    /// </summary>
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        private EventLog ELog;
        private static string EventSource = "Northwind Trusted Computing Toolkit";
        private static string EventLogSection = "Application"; 
        private static string EventMachine = ".";


        public Installer()
        {
            //	Event Logging
            if(!EventLog.SourceExists(EventSource,EventMachine))
            {
                // Creating a source needs administrative rights and must happen before the
                // EventLog below writes through it.
                EventLog.CreateEventSource(EventSource,EventLogSection,EventMachine);
            }
            ELog = new EventLog(EventLogSection,EventMachine,EventSource);
        }


        /// <summary>
        /// The install method.
        /// </summary>
        /// <param name="savedState">Unused.</param>
        public override void Install( System.Collections.IDictionary savedState)
        {
            base.Install (savedState);
        }

        /// <summary>
        /// Commit event invoked when installation is committed.
        /// </summary>
        /// <param name="savedState">Unused.</param>
        public override void Commit( System.Collections.IDictionary savedState)
        {
            // Call the base Commit method first.
            base.Commit (savedState);
            // Runs only after the base commit succeeds, so the service is never registered for an
            // install that is later rolled back.
            this.RegServer();
        }
        /// <summary>
        /// Occurs upon failed installation and must clear data state.
        /// </summary>
        /// <param name="savedState">Unused.</param>
        public override void Rollback( System.Collections.IDictionary savedState)
        {
            base.Rollback (savedState);
        }

        /// <summary>
        /// Occurs upon uninstall
        /// </summary>
        /// <param name="savedState">Unused setup state.</param>
        public override void Uninstall( System.Collections.IDictionary savedState)
        {
            base.Uninstall (savedState);
        }
        private void StopDataServer()
        {
            try
            {
                ServiceController sc = new ServiceController("DataSvr");
                if(sc.Status==ServiceControllerStatus.Running)
                {
                    sc.Stop();
                    // TimeSpan(10000) is 10000 ticks, which is 1 ms; a timeout here throws and is
                    // swallowed below.
                    sc.WaitForStatus(ServiceControllerStatus.Stopped,new TimeSpan(10000));
                }
            }catch (Exception)
            {
            }
        }



        private void RegServer()
        {
            try
            {
                ServiceController sc = new ServiceController("DataSvr");
                // Reading Status throws when no service named DataSvr exists, so the catch block
                // below is the only path that registers the server.
                ServiceControllerStatus status = sc.Status;
                ELog.WriteEntry("DataServer is already registered.  It will not be re-regestered by the installer.");
            }
            catch(Exception e)
            {
                // Logged as a warning with event ID 1 and category 3.
                this.ELog.WriteEntry("Detected that datasrv is not registered.  Installer will attempt to register.  Exception Message: "+e.Message,EventLogEntryType.Warning,1,3);
                // TARGET comes from the installer context parameters; if it is missing, the path
                // becomes just "\DataServer.exe".
                string serverpath=Context.Parameters["TARGET"]+"\\DataServer.exe";
                ProcessStartInfo info = new ProcessStartInfo(serverpath);
                info.ErrorDialog=false;
                info.Arguments="/Service";
                // Waits for the registration to end; a failing exit code fails the commit.
                using (Process proc = Process.Start(info))
                {
                    proc.WaitForExit();
                    if (proc.ExitCode != 0)
                    {
                        throw new InstallException("DataServer registration failed with exit code " + proc.ExitCode);
                    }
                }
                return;
            }
        }
    }
}
