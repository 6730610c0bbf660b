using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using panacea___init.Computer;
using panacea___init.Disk;
using panacea___init.PowerPlan;
using panacea___init.TELVERIX.Updater;
using Xunit;

// The tests share the console, the working directory and WMI_STORE.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Terminal
{
  const string UpdaterPath = @"P:\Panacea\Updater\TELVERIX.Updater.exe";
  const string LauncherPath = @"P:\Panacea\Updater\Support\Launcher\PanaceaLauncher.exe";

  static readonly string Stubs = FindStubs();

  static string FindStubs()
  {
    var dir = AppContext.BaseDirectory;
    // Climbs from the test binaries toward the root. If no ancestor holds stubs/wmi.json,
    // GetDirectoryName ends up giving null and Path.Combine throws.
    while (!File.Exists(Path.Combine(dir, "stubs", "wmi.json")))
      dir = Path.GetDirectoryName(dir);
    var stubs = Path.Combine(dir, "stubs");
    // WMIC.exe and shutdown.exe are looked up on PATH.
    Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
    return stubs;
  }

  // A working directory that stands in for the terminal's drives, with a fresh WMI store.
  static string NewTerminal(bool updater = true, bool launcher = true)
  {
    var dir = Directory.CreateTempSubdirectory().FullName;
    if (updater)
      File.CreateSymbolicLink(Path.Combine(dir, UpdaterPath), Path.Combine(Stubs, "TELVERIX.Updater.exe"));
    if (launcher)
      File.CreateSymbolicLink(Path.Combine(dir, LauncherPath), Path.Combine(Stubs, "PanaceaLauncher.exe"));
    // The program reads this copy of the real settings file as Z:\settings.json; it yields HA214B
    // in the hostname test.
    File.Copy(Path.Combine(Stubs, "..", "001_panaceainit", "settings.json"), Path.Combine(dir, @"Z:\settings.json"));
    File.Copy(Path.Combine(Stubs, "wmi.json"), Path.Combine(dir, "wmi.json"));
    // This variable is process-wide, so every later stub call reads and writes this terminal's
    // copy, and the child processes of the Start tests inherit it.
    Environment.SetEnvironmentVariable("WMI_STORE", Path.Combine(dir, "wmi.json"));
    return dir;
  }

  static JsonNode Store() => JsonNode.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("WMI_STORE")));

  static string Output(Action action, string workingDirectory = null)
  {
    var output = new StringWriter();
    var (oldOut, oldDir) = (System.Console.Out, Directory.GetCurrentDirectory());
    System.Console.SetOut(output);
    // Null keeps the current directory. Both the writer and the directory are restored in finally,
    // so a throwing action, as in the launcher test, does not leak them into later tests.
    Directory.SetCurrentDirectory(workingDirectory ?? oldDir);
    try { action(); }
    finally { System.Console.SetOut(oldOut); Directory.SetCurrentDirectory(oldDir); }
    return output.ToString();
  }

  [Fact]
  public void WinTrLoadGivesTheL21Defaults()
  {
    var m = new WinTr.MainClass();
    m.Load();
    // Expected values pair with the listed fields in order; for example L21_MODO_RESET is 4 and
    // L21_MIN_TIEMPO_BYPASS is 10.
    Assert.Equal(new ushort[] { 0, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, new[] { m.L21_MODO_INICIO, m.L21_MODO_TRANS_INICIO_RESET,
      m.L21_MODO_TRANS_RESET_INICIO, m.L21_MODO_RESET, m.L21_MODO_AUTO, m.L21_MODO_TRANS_AUTO_RESET,
      m.L21_MODO_TRANS_RESET_AUTO, m.L21_MODO_MANUAL, m.L21_MODO_TRANS_MANUAL_RESET, m.L21_MODO_TRANS_RESET_MANUAL });
    Assert.Equal(new uint[] { 0, 100000, 0, 100000, 0, 100000, 0, 5, 0, 10 }, new[] { m.L21_SILO_21_MIN, m.L21_SILO_21_MAX,
      m.L21_SILO_22_MIN, m.L21_SILO_22_MAX, m.L21_SILO_34_MIN, m.L21_SILO_34_MAX,
      m.L21_TIEMPO_VACIADO, m.L21_MIN_TIEMPO_VACIADO, m.L21_TIEMPO_BYPASS, m.L21_MIN_TIEMPO_BYPASS });
    Assert.True(m.l21BtnPuestaEnMarchaEnabled && m.l21BtnResetEnabled && m.l21BtnManualEnabled && m.l21BtnAutomaticoEnabled);
  }

  [Fact]
  public void HighPerformanceBecomesTheOnlyActivePlan()
  {
    NewTerminal();
    PowerPlanManager.setHighPerformance();
    foreach (var plan in Store()["Win32_PowerPlan"].AsArray())
      Assert.Equal((string)plan["ElementName"] == "High Performance", (bool)plan["IsActive"]);

    var store = Store();
    // With the second plan removed, the second call must leave the content unchanged. Both sides
    // are compact JSON, so the indentation the stub's Save adds is not compared.
    store["Win32_PowerPlan"].AsArray().RemoveAt(1);
    File.WriteAllText(Environment.GetEnvironmentVariable("WMI_STORE"), store.ToJsonString());
    PowerPlanManager.setHighPerformance();
    Assert.Equal(store.ToJsonString(), Store().ToJsonString());
  }

  [Fact]
  public void UuidIsTheMd5OfTheFirstProcessorId()
  {
    NewTerminal();
    var id = (string)Store()["Win32_Processor"][0]["ProcessorId"];
    Assert.Equal(Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(id))), init.Program.createUUID());

    // Virtual machines often report no processor id.
    var store = Store();
    store["Win32_Processor"][0]["ProcessorId"] = null;
    File.WriteAllText(Environment.GetEnvironmentVariable("WMI_STORE"), store.ToJsonString());
    // The stub reads a null property as null, and the expected value is the hash of no bytes, so a
    // missing id counts as an empty string.
    Assert.Equal(Convert.ToHexString(MD5.HashData(Array.Empty<byte>())), init.Program.createUUID());
  }

  [Fact]
  public void DriveLetterMovesUnlessTaken()
  {
    NewTerminal();
    Disk.ChangeDriveLetter(new DriveInfo("D:\\"), "P:", 0);
    Assert.Equal("P:", (string)Store()["Win32_Volume"][1]["DriveLetter"]);

    // C: belongs to the first volume, so the move must be refused without an exception reaching
    // the test, and neither letter changes.
    Disk.ChangeDriveLetter(new DriveInfo("P:\\"), "C:", 0);
    Assert.Equal("P:", (string)Store()["Win32_Volume"][1]["DriveLetter"]);
    Assert.Equal("C:", (string)Store()["Win32_Volume"][0]["DriveLetter"]);
  }

  [Fact]
  public void LauncherStartsTheUpdaterAndThrowsWhenItIsMissing()
  {
    var dir = NewTerminal(updater: false);
    Assert.ThrowsAny<Exception>(() => Output(Launcher.Run, dir));

    File.WriteAllText(Path.Combine(dir, UpdaterPath), "#!/bin/sh\ntouch started\n");
    File.SetUnixFileMode(Path.Combine(dir, UpdaterPath), UnixFileMode.UserRead | UnixFileMode.UserExecute);
    Output(Launcher.Run, dir);
    // Polls up to 100 times at 50 ms, about 5 seconds, since the script runs on its own. It
    // inherited dir as its working directory while Output had it set, so the started file appears
    // there.
    for (int i = 0; i < 100 && !File.Exists(Path.Combine(dir, "started")); i++)
      Thread.Sleep(50);
    Assert.True(File.Exists(Path.Combine(dir, "started")));
  }

  [Fact]
  public void HostnameIsBuiltFromTheSettingsFile()
  {
    var dir = NewTerminal();
    var settings = Path.Combine(dir, @"Z:\settings.json");
    Assert.Equal("HA214B", Hostname.LoadHostname(settings));

    File.WriteAllText(settings, File.ReadAllText(settings).Replace("\"room\"", "\"rooms\""));
    // Renaming the key drops room, 14, from HA214B, leaving HA2B, and ParseStringKey reports the
    // missing key on the console.
    var output = Output(() => Assert.Equal("HA2B", Hostname.LoadHostname(settings)));
    Assert.Contains("Exception getting key room", output);

    File.WriteAllText(settings, "{ not json");
    Assert.Equal("image", Hostname.LoadHostname(settings));
    Assert.Equal("image", Hostname.LoadHostname(Path.Combine(dir, "missing.json")));
  }

  [Fact]
  public void MachineIsRenamedThroughWmicOnlyWithAValidName()
  {
    var dir = NewTerminal();
    // Run restarts the machine only when the name was taken.
    var output = Output(() => Assert.False(Hostname.SetMachineName("H'A 2")), dir);
    Assert.Contains("Invalid machine name. Not Renaming", output);
    Assert.False(File.Exists(Path.Combine(dir, "hostname")));

    Output(() => Assert.True(Hostname.SetMachineName("HA214B")), dir);
    Assert.Equal("HA214B\n", File.ReadAllText(Path.Combine(dir, "hostname")));
  }

  // Waits until the output holds `until`, at most `seconds`.
  static void WaitFor(Func<string> output, string until, int seconds = 60)
  {
    // Polls every 100 ms, seconds × 10 times. A timeout returns quietly, and the caller's asserts
    // then report what is missing.
    for (int i = 0; i < seconds * 10 && !output().Contains(until); i++)
      Thread.Sleep(100);
  }

  // Runs the built program in a terminal's working directory until the output holds `until`.
  static (Process, Func<string>) Start(string dir, string until)
  {
    var output = new StringBuilder();
    // The child runs in the terminal directory, so its drive-named files resolve there, and it
    // keeps running after Start returns.
    var info = new ProcessStartInfo("dotnet", typeof(init.Program).Assembly.Location)
      { WorkingDirectory = dir, RedirectStandardOutput = true };
    info.Environment["LAUNCHER_SECONDS"] = "1";
    var program = Process.Start(info);
    // Lines arrive on another thread, so appends and reads share a lock on the builder.
    program.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
    program.BeginOutputReadLine();
    string Read() { lock (output) return output.ToString(); }
    WaitFor(Read, until);
    return (program, Read);
  }

  [Fact]
  public void StartUpRunsTheUpdaterThenWatchesTheLauncher()
  {
    var dir = NewTerminal();
    var (program, output) = Start(dir, "PanaceaLauncher.exe has Exited");

    // A launcher started by other means during the two-minute wait is watched, and no second one
    // starts beside it.
    File.Copy("/bin/sleep", Path.Combine(dir, "PanaceaLauncher"));
    // A copy of sleep named PanaceaLauncher runs for 600 seconds, giving a running process by that
    // name that the program did not start.
    using var found = Process.Start(Path.Combine(dir, "PanaceaLauncher"), "600");
    WaitFor(output, "Watching new instances", 130);
    Thread.Sleep(2000);
    var watching = output();
    found.Kill();
    // Killing the found launcher must lead to a fresh start, which is looked for only in the
    // output after the snapshot.
    WaitFor(() => output().Substring(watching.Length), "Process has started");
    program.Kill(true);
    Assert.Contains("No Need to Rename Machine", watching);
    Assert.Contains("TELVERIX.Updater stand-in started", watching);
    Assert.Contains("Process has started", watching);
    Assert.Contains(LauncherPath + " has Exited", watching);
    Assert.Contains("Watching new instances", watching);
    Assert.DoesNotContain("Process has started", watching.Substring(watching.IndexOf("Watching new instances")));
    Assert.Contains("Process has started", output().Substring(watching.Length));
  }

  [Fact]
  public void StartUpKeepsRunningWithoutUpdaterOrLauncher()
  {
    var (program, output) = Start(NewTerminal(updater: false, launcher: false), "TELVERIX.Updater");
    Thread.Sleep(2000);
    // This is read before Kill, which would make it true: the program must still be alive two
    // seconds after the updater error.
    var exited = program.HasExited;
    program.Kill(true);
    Assert.Contains("An Error has occurred while Launching TELVERIX.Updater", output());
    Assert.DoesNotContain("Process has started", output());
    Assert.False(exited);
  }
}
