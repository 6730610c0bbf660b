  /*
   * Starts the updater from P: and returns at once without waiting. Disposing the Process object
   * releases it but leaves the updater running.
   */
  using System.Diagnostics;
  namespace panacea___init.TELVERIX.Updater
  {
      class Launcher
      {
          public static void Run()
          {
              using Process P = new Process();
              ProcessStartInfo psi = new ProcessStartInfo();
              psi.FileName = @"P:\Panacea\Updater\TELVERIX.Updater.exe";
              P.StartInfo = psi;
              P.Start();
          }
      }
  }
