/*
 * Renames a Windows machine that booted from a deployment image and then restarts it. Run checks
 * the current machine name, LoadHostname builds the new name from a JSON settings file, and
 * SetMachineName validates that name and passes it to WMIC. The string "image" acts as a failure
 * value: LoadHostname returns it when the file is absent or unreadable, and Run then skips the
 * rename.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace panacea___init.Computer
{
    class Hostname
    {
        /// <summary>
        /// Reads E:\settings.json and discards the result, so nothing is renamed.
        /// </summary>
        public static void Main()
        {
            LoadHostname("E:\\settings.json");
        }

        public static void Run()
        {
            //If we are booting from a image of Panacea, we want to rename to the proper machine name
            if (Environment.MachineName.ToLower().Trim() == "image" || Environment.MachineName.ToLower().Trim() == "deployimg")
            {
                Console.WriteLine("Machine needs to be renamed");
                var hostname = LoadHostname("Z:\\settings.json");
                // Comparison is exact, so a built name like "Image" would still be accepted here.
                if (hostname != "image")
                {
                    Console.WriteLine("Renaming");
                    // The new name only takes effect after a reboot, so the restart follows the
                    // rename at once with no delay; a refused name restarts nothing.
                    if (SetMachineName(hostname))
                        Process.Start("shutdown.exe", "/r /t 0");
                }
                else
                {
                    Console.WriteLine("Failed to Get Proper Image name. Not Renaming");
                }
            }
            else
            {
                Console.WriteLine("No Need to Rename Machine");
            }
        }

        /// <summary>
        /// The name is the hospital prefix followed by ward, floor, room and bed; for example "H",
        /// "W", "2", "10", "B" gives "HW210B".
        /// </summary>
        public static string LoadHostname(string filename)
        {
            if(File.Exists(filename))
            {
                try
                {
                    string text = File.ReadAllText(filename);
                    JObject schema = JObject.Parse(text);

                    // A section that is not a JSON object makes the cast throw, which the catch
                    // below turns into "image".
                    var machineConfigurationSection = (JObject)schema.GetValue("machine_configuration");
                    var hospitalConfigurationSection = (JObject)schema.GetValue("hospital_configuration");

                    var prefix = ParseStringKey(hospitalConfigurationSection, "hostname_prefix");

                    var ward = ParseStringKey(machineConfigurationSection, "ward");
                    var floor = ParseStringKey(machineConfigurationSection, "floor");
                    var room = ParseStringKey(machineConfigurationSection, "room");
                    var bed = ParseStringKey(machineConfigurationSection, "bed");

                    string hostname = $"{prefix}{ward}{floor}{room}{bed}";

                    return hostname;
                }
                catch(Exception e)
                {
                    return "image";
                }

            }
            Console.WriteLine("Settings file doesn't exist. Ignoring and moving forward");
            return "image";

        }

        /// <summary>
        /// A missing section (null) or missing key both land in the catch, so that part adds an
        /// empty string instead of failing the whole name.
        /// </summary>
        private static string ParseStringKey(JObject o, string key)
        {
            try
            {
                return o.GetValue(key).ToString();
            }
            catch(Exception e)
            {
                Console.WriteLine("Exception getting key {0}", key);
                return "";
            }
        }

        public static bool SetMachineName(string newName)
        {
            // Allowing only ASCII letters, digits and hyphens also keeps quotes and spaces out of
            // the WMIC command line; an all-empty name is rejected.
            if (string.IsNullOrEmpty(newName) || !Regex.IsMatch(newName, "^[A-Za-z0-9-]+$"))
            {
                Console.WriteLine("Invalid machine name. Not Renaming");
                return false;
            }

            // New process to rename COMPUTER*.
            var startInfo = new ProcessStartInfo
            {
                FileName = "WMIC.exe",
                Arguments =
                    $"computersystem where caption='{Environment.MachineName}' rename {newName}"
            };

            using (var process = Process.Start(startInfo))
            {
                // The exit code is not checked, so true only means WMIC ran.
                process.WaitForExit();
            }
            return true;
        }
    }
}
