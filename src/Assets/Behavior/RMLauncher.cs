/*
 * Self-updating launcher. After Player restores its state, AfterStart either installs a previously
 * downloaded update into the launcher folder and restarts it elevated, or removes leftover temp
 * files. It then downloads a zip holding the latest version string and compares it with the saved
 * version. On a mismatch it downloads the new launcher into temp, showing progress on Patcher and
 * Kb, saves New_Launcher as true, starts the temp copy and quits. The remaining public methods
 * open the configured links.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.IO;
using System.IO.Compression;
using UnityEngine.UI;

public class RMLauncher:MonoBehaviour {
  [Header("Launcher")]
  public string Download_Launch_Version;
  public Text Launcher_Version;
  /// <summary>
  /// Holds the last line read from the version file; DownloadNewLauncherVersion later saves it as
  /// the new version.
  /// </summary>
  string inp_ln;
  public string Download_new_Launcher;
  public Slider Patcher;
  UnityWebRequest New_Download;
  public Text Kb;
  [Header("Extra Link")]
  public string Web_Site;
  public string News_1;
  public string News_2;
  public string Social_1;
  public string Social_2;
  public string Social_3;
  [Header("Extra")]
  public GameObject Target;
  Player _player;
  public GameObject Button_Games;

  /// <summary>
  /// Unity runs Awake before Player.Start, so _player is set before Player.Start calls AfterStart.
  /// </summary>
  void Awake(){
    Kb.text = "Current Version";
    Screen.SetResolution(1920,1080, false);
    _player = Target.GetComponent<Player>();
  }

  public void AfterStart(){
    Launcher_Version.text = _player.Version_Launcher;
    // Set by the previous run after downloading an update: the install folder is replaced with the
    // extracted temp copy.
    if(_player.New_Launcher){
      System.IO.Directory.Delete(@"C:/Program Files/VelraRix/RMLauncher", true);
      foreach(string _file in System.IO.Directory.GetFiles(@"C:/Program Files/VelraRix/temp/VelraRix-Test/","*",SearchOption.AllDirectories)){
        // Maps each temp path into the install folder, e.g. temp/VelraRix-Test/Data/a.dll becomes
        // RMLauncher/Data/a.dll; the folder was deleted above, so Copy meets no existing files.
        string _copy = _file.Replace("temp/VelraRix-Test/","RMLauncher/");
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(_copy));
        System.IO.File.Copy(_file,_copy);
      }
      Process p = new Process();
      p.StartInfo.UseShellExecute = true;
      p.StartInfo.FileName = @"C:/Program Files/VelraRix/RMLauncher/RMLauncher.exe";
      // The runas verb asks Windows to start the process elevated.
      p.StartInfo.Verb = "runas";
      p.Start();
      // Cleared and saved before quitting so the next start skips this install branch.
      _player.New_Launcher = false;
      _player.SavePlayer();
      Application.Quit() ;
    }else{
      // A start after an install: the downloaded zip and the extracted folder are no longer
      // needed.
      if(System.IO.Directory.Exists(@"C:/Program Files/VelraRix/temp/VelraRix-Test")){
        System.IO.File.Delete("C:/Program Files/VelraRix/temp/Launcher.zip");
        System.IO.Directory.Delete("C:/Program Files/VelraRix/temp/VelraRix-Test", true);
      }
    }

    StartCoroutine(DownloadLauncherVersion());
  }

  IEnumerator DownloadLauncherVersion(){
    UnityWebRequest Version_Get = new UnityWebRequest(Download_Launch_Version,"GET");
    // DownloadHandlerFile writes the response directly to this zip path.
    Version_Get.downloadHandler = new DownloadHandlerFile(@"C:/Program Files/VelraRix/RMLauncher/LauncherVersion.zip");
    yield return Version_Get.SendWebRequest();
    if(Version_Get.result == UnityWebRequest.Result.Success){
      ZipFile.ExtractToDirectory(@"C:/Program Files/VelraRix/RMLauncher/LauncherVersion.zip",@"C:/Program Files/VelraRix/RMLauncher");
      // This path assumes the archive extracts into a VelraRix-main folder.
      string Version_path = @"C:/Program Files/VelraRix/RMLauncher/VelraRix-main/LauncherVersion.txt";
      ReadTextFile(Version_path);
    }
  }

  void ReadTextFile(string _path){
    StreamReader inp_stm = new StreamReader(_path);
    // Reads to the end, so inp_ln holds the file's last line; an empty file leaves its previous
    // value.
    while(!inp_stm.EndOfStream){
      inp_ln = inp_stm.ReadLine();
      }inp_stm.Close();
    // Any difference, not only a newer version, starts the download; only a match enables the
    // games button.
    if(_player.Version_Launcher != inp_ln) StartCoroutine(DownloadNewLauncherVersion());
    else{
      _player.Version_Launcher = inp_ln;
      Launcher_Version.text = _player.Version_Launcher;
      Button_Games.SetActive(true);
    }
    // Runs on both branches; ExtractToDirectory throws when a target file already exists, so these
    // files must be gone before the next check.
    StartCoroutine(DeleteCheckVersion());
  }

  IEnumerator DeleteCheckVersion(){
    yield return new WaitForSeconds(.1f);
    System.IO.File.Delete(@"C:/Program Files/VelraRix/RMLauncher/VelraRix-main/LauncherVersion.txt");
    System.IO.File.Delete(@"C:/Program Files/VelraRix/RMLauncher/LauncherVersion.zip");
  }
  IEnumerator DownloadNewLauncherVersion(){
    if(!System.IO.File.Exists(@"C:/Program Files/VelraRix/temp"))
      System.IO.Directory.CreateDirectory(@"C:/Program Files/VelraRix/temp");
    New_Download = new UnityWebRequest(Download_new_Launcher,"GET");
    New_Download.downloadHandler = new DownloadHandlerFile(@"C:/Program Files/VelraRix/temp/Launcher.zip");
    // Not yielded: the loop below polls progress once per frame instead.
    New_Download.SendWebRequest();
    while(!New_Download.isDone){
      Patcher.value = New_Download.downloadProgress;
      // downloadProgress runs from 0 to 1, so 0.456 becomes (int)45.6 and shows as 45 %.
      Kb.text = "Download Patch : "+((int)(New_Download.downloadProgress*100f)).ToString()+" %";
      yield return null;
    }
    if(New_Download.result == UnityWebRequest.Result.Success){
      Kb.text = "Patch Extraction : ";
      // Produces the VelraRix-Test folder that AfterStart copies from on the next run.
      ZipFile.ExtractToDirectory(@"C:/Program Files/VelraRix/temp/Launcher.zip", @"C:/Program Files/VelraRix/temp");
      Kb.text = "Actual Version ";
      // Saved before quitting so the restarted launcher takes the install branch in AfterStart.
      _player.New_Launcher = true;
      _player.Version_Launcher = inp_ln;
      Process p = new Process();
      p.StartInfo.UseShellExecute = true;
      p.StartInfo.FileName = @"C:/Program Files/VelraRix/temp/VelraRix-Test/RMLauncher.exe";
      p.StartInfo.Verb = "runas";
      p.Start();
      _player.SavePlayer();
      yield return new WaitForSeconds(.1f);
      Application.Quit() ;
      }
  }

  public void WebSite(){
    Application.OpenURL(Web_Site);
  }
  public void News1(){
    Application.OpenURL(News_1);
  }
  public void News2(){
    Application.OpenURL(News_2);
  }
  public void Facebook(){
    Application.OpenURL(Social_1);
  }
  public void Discord(){
    Application.OpenURL(Social_2);
  }
  public void Youtube(){
    Application.OpenURL(Social_3);
  }
}
