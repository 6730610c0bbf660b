  /*
   * Reassigns drive letters by volume label through WMI. run walks every drive, skips those that
   * are not ready, and matches labels ignoring case: windows goes to C:, dynamic to Q:, panacea to
   * P:, settings to Z:, and example_disk to K:. Any other label is only logged. ChangeDriveLetter
   * finds the Win32_Volume holding the drive's current letter and writes the new letter back.
   */
  using System;
  using System.IO;
  using System.Management;

  namespace panacea___init.Disk
  {
      class Disk
      {
          static public void Main()
          {
              Console.WriteLine("working...");
              run();
          }
          static public void ChangeDriveLetter(DriveInfo drive, string letter, int index)
          {
              // drive.Name looks like "D:\", and its first two characters "D:" match the format of
              // Win32_Volume.DriveLetter.
              string driveLetter = drive.Name.Substring(0, 2);
              SelectQuery query = new SelectQuery("SELECT * FROM Win32_Volume" +
                  " WHERE DriveLetter  = '" + driveLetter + "'");

              ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
              foreach (ManagementObject result in searcher.Get())
              {
                  result.Get();
                  result["DriveLetter"] = letter;
                  try
                  {
                      // A failed Put is ignored, and the volume keeps its old letter.
                      result.Put();
                  }
                  catch (Exception)
                  {
                  }
              }
          }

          static public void run()
          {
              DriveInfo[] driveList = DriveInfo.GetDrives();
              // cnt starts at -1 so the first drive gets 0. It is advanced before the readiness
              // check, so skipped drives still count.
              int cnt = -1;
              foreach (DriveInfo drive in driveList)
              {
                  cnt++;
                  if (!drive.IsReady)
                  {
                      // Can result in access denied exception
                      continue;
                  }
                  // Lowercasing makes "Panacea" and "PANACEA" both map to P:.
                  switch (drive.VolumeLabel.ToLower())
                  {
                      case "windows":
                          ChangeDriveLetter(drive, "C:", cnt);
                          break;
                      case "dynamic":
                          ChangeDriveLetter(drive, "Q:", cnt);
                          break;
                      case "panacea":
                          ChangeDriveLetter(drive, "P:", cnt);
                          break;
                      case "settings":
                          ChangeDriveLetter(drive, "Z:", cnt);
                          break;
                      case "example_disk":
                          ChangeDriveLetter(drive, "K:", cnt);
                          break;
                      default:
                          Console.WriteLine("Skipping drive {0} {1}", drive.Name, drive.VolumeLabel);
                          break;
                  }
              }
          }
      }
  }
