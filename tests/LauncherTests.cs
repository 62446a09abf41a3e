// The launcher's jobs: RMLauncher.exe installed and run from / as the README does, zips at file:// URLs.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class LauncherTests : IDisposable {
  /// <summary>
  /// The constructor and Run both use "/" as the working directory, so relative paths resolve the
  /// same way in the test process and in the launcher.
  /// </summary>
  const string VelraRix = "/Program Files/VelraRix";
  /// <summary>
  /// Each link variable holds its own name, so an OpenURL line shows which field the launcher used.
  /// </summary>
  static readonly string[] Links = { "Web_Site", "News_1", "News_2", "Social_1", "Social_2", "Social_3" };
  readonly string host = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

  /// <summary>
  /// Every test starts from a fresh install: an empty rzz save folder and the three assemblies
  /// under RMLauncher.
  /// </summary>
  public LauncherTests() {
    Environment.CurrentDirectory = "/";
    if (Directory.Exists(VelraRix)) Directory.Delete(VelraRix, true);
    Directory.CreateDirectory(VelraRix + "/rzz");
    Install(VelraRix + "/RMLauncher");
    Directory.CreateDirectory(host + "/VelraRix-main");
    File.WriteAllText(host + "/VelraRix-main/LauncherVersion.txt", "1.0\n1.1\n");
    Install(host + "/VelraRix-Test");
    // The new launcher has one extra file, RMLauncher_Data/new.txt, so after an update the test
    // can tell its files were installed.
    File.WriteAllText(Directory.CreateDirectory(host + "/VelraRix-Test/RMLauncher_Data").FullName + "/new.txt", "");
    // The base directory is included, so zip entries begin with VelraRix-main/ or VelraRix-Test/.
    ZipFile.CreateFromDirectory(host + "/VelraRix-main", host + "/LauncherVersion.zip", CompressionLevel.Optimal, true);
    ZipFile.CreateFromDirectory(host + "/VelraRix-Test", host + "/Launcher.zip", CompressionLevel.Optimal, true);
  }

  /// <summary>
  /// Only the temporary host folder is removed here; the next constructor resets the install.
  /// </summary>
  public void Dispose() {
    Directory.Delete(host, true);
  }

  /// <summary>
  /// File.Copy throws if a file already exists, so each folder must be new.
  /// </summary>
  static void Install(string folder) {
    Directory.CreateDirectory(folder);
    foreach (string file in new[] { "RMLauncher.exe", "Assembly-CSharp.dll", "UnityEngine.dll" })
      File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), folder + "/" + file);
  }

  // What the launcher, and every launcher it started, printed.
  string Run(string version, string input = "", string versionZip = "LauncherVersion.zip") {
    // The path is quoted because "Program Files" contains a space.
    ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + VelraRix + "/RMLauncher/RMLauncher.exe\"") {
      WorkingDirectory = "/", UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
    };
    start.EnvironmentVariables["Version_Launcher"] = version;
    start.EnvironmentVariables["Download_Launch_Version"] = "file://" + host + "/" + versionZip;
    start.EnvironmentVariables["Download_new_Launcher"] = "file://" + host + "/Launcher.zip";
    foreach (string link in Links) start.EnvironmentVariables[link] = link;
    using (Process launcher = Process.Start(start)) {
      // Closing stdin ends the launcher's ReadLine loop, which lets the process exit.
      launcher.StandardInput.Write(input);
      launcher.StandardInput.Close();
      // Output is read to the end before WaitForExit, so a full pipe cannot block the child.
      string output = launcher.StandardOutput.ReadToEnd();
      launcher.WaitForExit();
      Assert.Equal(0, launcher.ExitCode);
      return output;
    }
  }

  [Fact]
  public void SaveFileOfAnotherClassIsRefused() {
    // The save holds a Version object, not PlayerData, so loading it must fail.
    using (FileStream file = File.Create(VelraRix + "/rzz/player.rzz")) new BinaryFormatter().Serialize(file, new Version());
    Assert.Throws<SerializationException>(() => SaveSystem.LoadPlayer());
  }

  [Fact]
  public void StartUpSavesThenLoadsTheVersionAndChecksIt() {
    string output = Run("1.1");
    foreach (string shown in new[] { "Kb: Current Version", "SetResolution: 1920x1080 fullscreen: False", "Launcher_Version: 1.1", "Button_Games active: True" })
      Assert.Contains(shown, output);
    Assert.Equal("1.1", SaveSystem.LoadPlayer().Version_Launcher);
    // Loads 1.1; the check files left would make its extraction throw.
    Assert.DoesNotContain("Quit", Run("1.0"));
  }

  [Fact]
  public void ButtonsOpenTheirLinks() {
    string output = Run("1.1", "WebSite\nNews1\nNews2\nFacebook\nDiscord\nYoutube\n");
    // Joining with newlines checks that the six OpenURL lines appear together, in button order.
    Assert.Contains(string.Join(Environment.NewLine, Links.Select(link => "OpenURL: " + link)), output);
  }

  [Fact]
  public void FailedVersionDownloadLeavesTheLauncherAsItIs() {
    // The missing zip makes the version download fail.
    string output = Run("1.0", versionZip: "missing.zip");
    Assert.DoesNotContain("Button_Games active: True", output);
    Assert.DoesNotContain("Quit", output);
  }

  [Fact]
  public void UpdateInstallsTheNewLauncherAndCleansUp() {
    // If old.txt is gone after the update, the install folder was replaced.
    File.WriteAllText(VelraRix + "/RMLauncher/old.txt", "");
    string output = Run("1.0");
    Assert.Contains("Kb: Download Patch : ", output);
    PlayerData saved = SaveSystem.LoadPlayer();
    Assert.Equal("1.1", saved.Version_Launcher);
    Assert.False(saved.New_Launcher);
    Assert.True(File.Exists(VelraRix + "/RMLauncher/RMLauncher_Data/new.txt"));
    Assert.False(File.Exists(VelraRix + "/RMLauncher/old.txt"));
    Assert.False(File.Exists(VelraRix + "/temp/Launcher.zip") || Directory.Exists(VelraRix + "/temp/VelraRix-Test"));
    Assert.Contains("Button_Games active: True", output);
    // A later run at 1.1 still enables the games button.
    Assert.Contains("Button_Games active: True", Run("1.1"));
  }
}
