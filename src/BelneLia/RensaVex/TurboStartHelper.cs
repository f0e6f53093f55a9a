/*
 * Manages a hidden pre-started instance of the application, the turbo app, through a per-user Run
 * registry entry and named kernel events. All the event names begin with
 * SystemEnvironment.AppNameVersionNonDisplay. The TurboStartEvent exists while a turbo instance
 * runs: setting it activates that instance, and setting TurboStartCloseEvent asks it to close. A
 * TurboStartingUp event detects an instance that is still starting, and a text file under
 * application data holds case file names that are read once and cached.
 */
using System;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using Microsoft.Win32;
using BelneLia.RensaVex.Infrastructure;
using System.Threading;
using System.IO;

namespace BelneLia.RensaVex
{
    public class TurboStartHelper
    {
        /// <summary>
        /// Cache for GetCaseFileNames; once a read fills it, it is never reloaded.
        /// </summary>
        private static string[] FileNames;
        static TurboStartHelper()
        {
        }
        /// <summary>
        /// Returns 1 when the Run key has a value named with the app-version prefix plus
        /// "TurboStart", and 0 when it does not or the key cannot be opened.
        /// </summary>
        public static int GetTurboStartSetting()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", false);
            if (key != null)
            {
                string value = SystemEnvironment.AppNameVersionNonDisplay + "TurboStart";
                if (key.GetValueNames().Contains(value))
                {
                    return 1;
                }
            }

            return 0;
        }

        public static void SetTurboStartSetting(int value)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
            if (key != null)
            {
                string value2 = SystemEnvironment.AppNameVersionNonDisplay + "TurboStart";
                // Zero disables: the Run value is removed. Only if it existed is a close of the
                // running turbo instance queued on the UI dispatcher at Input priority, so this
                // method returns before the blocking close loop runs.
                if (value == 0)
                {
                    bool bDelete = false;
                    if (key.GetValueNames().Contains(value2))
                    {
                        bDelete = true;
                        key.DeleteValue(value2);
                    }

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (bDelete)
                        {
                            if(HasTurboAppRunning())
                            {
                                CloseTurboApp();
                            }
                        }
                    }), System.Windows.Threading.DispatcherPriority.Input);
                }
                else
                {
                    // Any non-zero value enables: the Run entry launches the quoted executable
                    // path with /tstart at logon, and a hidden instance is started now unless one
                    // is already running.
                    string value3 = "\"" + System.Windows.Forms.Application.ExecutablePath + "\" /tstart";
                    key.SetValue(value2, value3);
                    if (!HasTurboAppRunning())
                    {
                        StartNewTurboApp();
                    }
                }
            }
        }

        /// <summary>
        /// Starts the current executable hidden with /tstart and its working directory set to the
        /// executable's folder; the process is not awaited.
        /// </summary>
        public static void StartNewTurboApp()
        {
            System.Diagnostics.Process turboStartProcess = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo turboStartProcessInfo = new System.Diagnostics.ProcessStartInfo();
            turboStartProcessInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            turboStartProcessInfo.FileName = System.Windows.Forms.Application.ExecutablePath;
            turboStartProcessInfo.Arguments = "/tstart";
            turboStartProcessInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            turboStartProcess.StartInfo = turboStartProcessInfo;
            turboStartProcess.Start();
        }

        public static void CloseTurboApp()
        {
            int count = 0;
            // Waits while another process still holds the TurboStartingUp event, checking up to 20
            // times 500 ms apart, so for at most about 10 seconds.
            while (TurboStartingUp() && count < 20)
            {
                TurboStartingUpClose();
                System.Threading.Thread.Sleep(500);
                ++count;
            }

            // When the last probe created the event itself, its handle is still open; closing it
            // stops this process from keeping the name alive.
            TurboStartingUpClose();

            EventWaitHandle eHandle;
            // The close request is signalled only if TurboStartCloseEvent already exists;
            // otherwise nothing is sent.
            if (EventWaitHandle.TryOpenExisting(SystemEnvironment.AppNameVersionNonDisplay + "TurboStartCloseEvent", out eHandle))
            {
                eHandle.Set();
                eHandle.Close();
            }
        }

        public static void RestartTurboApp()
        {
            CloseTurboApp();

            // Polls up to 20 times 300 ms apart, about 6 seconds, for TurboStartEvent to
            // disappear, then starts a new instance whether or not the old one has gone.
            for (int i = 0; i < 20; ++i)
            {
                if (!HasTurboAppRunning())
                {
                    break;
                }
                System.Threading.Thread.Sleep(300);
            }
            
            StartNewTurboApp();         
        }

        /// <summary>
        /// Handle from the most recent TurboStartingUp probe; TurboStartingUpClose releases it.
        /// </summary>
        public static EventWaitHandle TurboStartingUpHandle;

        // return true if duplicated
        public static bool TurboStartingUp()
        {
            // This event is for judging whether the existing turbo instance is in the initial processing process
            // All users are allowed to open turbo apps simutaneously
            try
            {
                SecurityIdentifier localSId = new SecurityIdentifier(WellKnownSidType.LocalSid, null);
                // this security privilege group(contains only above SId) allows the resource accessing caller 
                //  to perform all sorts of operations  while accessing the the resource
                EventWaitHandleAccessRule evtWaitHandleAccess = new EventWaitHandleAccessRule(localSId,
                    EventWaitHandleRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
                // the EventWaitHandleSecurity is to control the EventWaitHandle resource by manually specify our security
                //  privileges rather than using the default one of EventWaitHandle kernel class
                EventWaitHandleSecurity evtWaitHandleSecurity = new EventWaitHandleSecurity();
                // adding this access rule to current application-created EventWaitHandleSecurity instance to prepare
                //  to control Event resource
                evtWaitHandleSecurity.AddAccessRule(evtWaitHandleAccess);

                bool createdNew;
                string strTurboStartingUpName = SystemEnvironment.AppNameVersionNonDisplay + "TurboStartingUp";
                // The event is created with the LocalSid rule. If createdNew is false, another
                // process already holds the name, so the probe's handle is closed and true is
                // returned. A newly created event stays open in TurboStartingUpHandle. Any
                // exception reports false.
                TurboStartingUpHandle = EventWaitHandleAcl.Create(false, EventResetMode.AutoReset,
                    strTurboStartingUpName,
                    out createdNew, evtWaitHandleSecurity);

                if (createdNew == false)
                {
                    TurboStartingUpHandle.Close();                    
                    return true;
                }
            }
            catch(Exception)
            { }

            return false;
            
        }

        public static void TurboStartingUpClose()
        {
            if(TurboStartingUpHandle != null)
            {
                TurboStartingUpHandle.Close();
            }            
        }

        /// <summary>
        /// A running turbo instance is inferred only from whether the named TurboStartEvent can be
        /// opened; the probe handle is closed at once.
        /// </summary>
        public static bool HasTurboAppRunning()
        {
            EventWaitHandle eHandle;
            if (EventWaitHandle.TryOpenExisting(SystemEnvironment.AppNameVersionNonDisplay + "TurboStartEvent", out eHandle))
            {
                eHandle.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Setting TurboStartEvent signals the turbo instance; nothing happens when no such event
        /// exists.
        /// </summary>
        public static void ActivateTurboApp()
        {
            EventWaitHandle eHandle;
            if(EventWaitHandle.TryOpenExisting(SystemEnvironment.AppNameVersionNonDisplay + "TurboStartEvent", out eHandle))
            {
                eHandle.Set();
                eHandle.Close();
            }
        }
        /// <summary>
        /// Opens and closes handles to both named events if they exist, then forces a garbage
        /// collection.
        /// </summary>
        public static void SetAsNormalApp()
        {
            EventWaitHandle eHandle;
            if (EventWaitHandle.TryOpenExisting(SystemEnvironment.AppNameVersionNonDisplay + "TurboStartEvent", out eHandle))
            {
                eHandle.Close(); eHandle.Close();
            }
            if (EventWaitHandle.TryOpenExisting(SystemEnvironment.AppNameVersionNonDisplay + "TurboStartCloseEvent", out eHandle))
            {
                eHandle.Close(); eHandle.Close();
            }
            GC.Collect();
        }

        /// <summary>
        /// Builds ApplicationData\BelneLia\&lt;app-version prefix&gt;\TurboOpenFiles.txt and
        /// creates the folder if it is absent, so callers always get a path whose directory exists.
        /// </summary>
        public static string GetTurboOpenTempFilePath()
        {
            string dataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData,
                Environment.SpecialFolderOption.Create), "BelneLia", SystemEnvironment.AppNameVersionNonDisplay);
            if (!System.IO.Directory.Exists(dataPath))
            {
                System.IO.Directory.CreateDirectory(dataPath);
            }

            return System.IO.Path.Combine(dataPath, "TurboOpenFiles.txt");           
        }

        public static void DeleteTurboOpenTempFile()
        {
            string tempFilePath = GetTurboOpenTempFilePath();

            // A missing file is left alone, and an IOException while deleting, such as the file
            // being in use, is ignored.
            if (File.Exists(tempFilePath))
            {
                try
                {
                    File.Delete(tempFilePath);
                }
                catch(IOException)//ignore error
                { }
            }
        }

        /// <summary>
        /// The first read is cached. An empty file returns null on that call but caches an empty
        /// array, which later calls return. A missing file leaves the cache null, so later calls
        /// look for the file again.
        /// </summary>
        public static string[] GetCaseFileNames()
        {
            if (FileNames == null)
            {
                string tempFilePath = GetTurboOpenTempFilePath();

                if (File.Exists(tempFilePath))
                {
                    FileNames = File.ReadAllLines(tempFilePath);
                    if (FileNames.Length == 0)
                    {
                        return null;
                    }
                    return FileNames;
                }
            }
            
            return FileNames;
        }

        // close from start page when it has displayed
        public static void CloseCurrentApplication(object args)
        {
            Application.Current.Shutdown();
        }
    }
}
