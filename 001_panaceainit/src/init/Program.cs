  /*
   * Prepares the machine and then keeps a launcher program running. Main does its setup steps in
   * order: it reassigns drive letters, renames the host, activates the High Performance power
   * plan, prints an ID derived from the processor, and starts the updater. Drive letters go first
   * because the updater and launcher paths are fixed under P:, which Disk.run assigns from the
   * "panacea" volume label. BootApplication then loops forever and never returns. The process ends
   * only through an exit or through the unhandled-exception handler.
   */
  using System;
  using System.Threading;
  using panacea___init.PowerPlan;
  using panacea___init.Disk;
  using System.Diagnostics;
  using System.IO;
  using System.Management;
  using System.Runtime.InteropServices;

  namespace init
  {
      class Program
      {
          [DllImport("user32.dll", EntryPoint = "ShowCursor")]
          private static extern int ShowCursor(bool bShow);

          [STAThread]
          public static void Main()
          {
              // The handlers are hooked before any setup step, so an uncaught failure in a later
              // step still reaches OnProcessCrash.
              AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
              AppDomain.CurrentDomain.UnhandledException += OnProcessCrash;
              
              // Change drive letters
              Disk.run();

              // Rename the machine from the settings file on Z:
              panacea___init.Computer.Hostname.Run();

              //set High Performance
              PowerPlanManager.setHighPerformance();

              // Create UUID and print it out
              Console.WriteLine(createUUID());

              // Update Panacea Updater
              try
              {
                // A failure to start the updater is caught and only reported, so startup still
                // reaches BootApplication.
                panacea___init.TELVERIX.Updater.Launcher.Run();
              }
              catch(Exception e)
              {
                Console.WriteLine("An Error has occurred while Launching TELVERIX.Updater");
              }
              

              BootApplication();
          }

          static Process p = new Process();

        static void RegistrySettings()
            {
            }

        static void AutoAdminRegistry()
        {
            object dd = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon", "AutoAdminLogon", new string[] { });
        }

        /// <summary>
        /// Prints the exception and ends the whole process with exit code 0, which also stops the
        /// endless launcher loop.
        /// </summary>
        static void OnProcessCrash(object sender, UnhandledExceptionEventArgs e)
        {
            Console.WriteLine(e.ExceptionObject.ToString());
            Console.WriteLine("Application has an unknown error.\nExiting Application to do a safe restart of Application");
            Environment.Exit(0);
        }

        static void OnProcessExit(object sender, EventArgs e)
        {
            Console.WriteLine("exited init");
        }

        /// <summary>
        /// Each pass starts the launcher and blocks until it exits, then pauses, then checks for an
        /// instance that appeared in the meantime. A failed start is swallowed so the loop goes on.
        /// </summary>
        static void BootApplication()
        {
            while (true)
            {
                try
                {
                  PanaceaLauncherWatcher();
                }
                catch(Exception e )
                {
                }
                // 120000 ms is two minutes. The pause also follows a failed start, so start
                // attempts come at most once every two minutes.
                Thread.Sleep(120000);

                // Finds a launcher instance that appeared during the wait; a found one is watched
                // until it exits, and the next pass then starts a new one.
                int processid = isProcessAlive("PanaceaLauncher.exe");

                // isProcessAlive returns -1 when nothing matches, so a positive value means an
                // instance was found, and only the first match is watched.
                if(processid > 0)
                {
                  using Process instance = Process.GetProcessById(processid); 

                  Console.WriteLine("Process has exited but after waiting 2 mins another instances is available");
                  Console.WriteLine("Watching new instances");
                  instance.WaitForExit();
                }
            }
        }

        /// <summary>
        /// The launcher is started directly rather than through the shell, and this call blocks
        /// until it exits. A null result or an instant exit becomes an exception, which
        /// BootApplication catches.
        /// </summary>
        static void PanaceaLauncherWatcher()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = getLauncherPath();
            startInfo.UseShellExecute = false;
            using Process p = Process.Start(startInfo);

            if (p != null && !p.HasExited)
            {
                Console.WriteLine("Process has started");
                p.WaitForExit();
                Console.WriteLine($"{getLauncherPath()} has Exited");
            }
            else
            {
                string exceptionMsg = $"Application: {getLauncherPath()} not succesfully started";
                Console.WriteLine(exceptionMsg);
                throw new Exception(exceptionMsg);
            }
        }

        /// <summary>
        /// GetProcessesByName needs the name without its extension, so "PanaceaLauncher.exe" is
        /// searched as "PanaceaLauncher". The method returns the first match's id, or -1 when there
        /// is none.
        /// </summary>
        static int isProcessAlive(string processname)
        {
            Console.WriteLine($"Checking if process {processname} is alive");
            Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(processname));
            if (processes.Length != 0)
            {
                Console.WriteLine("The process is alive and can be reused");
            }
            else
            {
                Console.WriteLine("The process is not alive and needs to be restarted");
            }
            // The id is read before the Process objects are disposed. Only the id leaves this
            // method, so every Process object can be released.
            int id = (processes.Length != 0) ? processes[0].Id : -1;  // return if an instance is available
            foreach (Process process in processes)
                process.Dispose();
            return id;
        }

        static void ProcessExited(object sender, System.EventArgs e)
        {
            Console.WriteLine("Watched Application has Exited");
        }
        

        static string getLauncherPath()
        {
          return @"P:\Panacea\Updater\Support\Launcher\PanaceaLauncher.exe";
        }

        /// <summary>
        /// Takes ProcessorId from the first Win32_Processor instance, using an empty string when it
        /// is missing. It MD5-hashes the ASCII bytes of that ID and returns 32 uppercase hex
        /// characters, 16 bytes at two each, so the same processor ID always gives the same result.
        /// </summary>
        public static string createUUID()
        {
          string cpuInfo = string.Empty;
          ManagementClass mc = new ManagementClass("win32_processor");
          ManagementObjectCollection moc = mc.GetInstances();

          foreach (ManagementObject mo in moc)
          {
              cpuInfo = mo.Properties["processorID"].Value?.ToString() ?? string.Empty;
              break;
          }
          //Convert the Id to MD5 Hash
          using (System.Security.Cryptography.MD5 md5 =
                 System.Security.Cryptography.MD5.Create())
          {
              byte[] idBytes = System.Text.Encoding.ASCII.GetBytes(cpuInfo);
              byte[] hash = md5.ComputeHash(idBytes);
              System.Text.StringBuilder sb = new System.Text.StringBuilder();
              for (int i = 0; i < hash.Length; i++)
              {
                  // "X2" writes two uppercase hex digits with a leading zero, so byte 10 becomes
                  // "0A".
                  sb.Append(hash[i].ToString("X2"));
              }

               return sb.ToString();
          }
        }
    }
}
