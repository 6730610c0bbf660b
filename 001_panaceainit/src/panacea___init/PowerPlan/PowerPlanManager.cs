  /*
   * Activates a Windows power plan chosen by display name through the root\cimv2\power WMI
   * namespace. setHighPerformance passes "High Performance" to setPerformance. setPerformance
   * lists every Win32_PowerPlan, prints each name, and calls Activate on each plan whose
   * ElementName matches, ignoring case.
   */
  using System;
  using System.Management;
  namespace panacea___init.PowerPlan
  {
      internal class PowerPlanManager
      {
          public static void Main()
          {
          }
         static void setPerformance(string performancetype)
          {
              ManagementScope scope = new ManagementScope(@"\\localhost\root\cimv2\power");
              ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PowerPlan");
              using ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
              using ManagementObjectCollection col = searcher.Get();
              foreach (ManagementObject mo in col)
              {
                  Console.WriteLine(mo.GetPropertyValue("ElementName"));
                  // If no plan carries that display name, nothing is activated and no error is
                  // raised.
                  if (mo.GetPropertyValue("ElementName").ToString().ToLower() == performancetype.ToLower())
                  {
                      Console.WriteLine("Setting Property");
                      mo.InvokeMethod("Activate", new object[] { });
                  }
                  mo.Dispose();

              }
          }
         public static void setHighPerformance()
          {
              setPerformance("High Performance");
          }
      }
  }
