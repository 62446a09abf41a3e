/*
 * Restores saved launcher state on start, or creates the save folder and writes the current field
 * values when no save file exists, then hands control to the launcher.
 */
using UnityEngine;
using System.IO;

public class Player:MonoBehaviour {

  RMLauncher _launcher;

  public GameObject Target;

  public string Version_Launcher;
  public bool New_Launcher;
  void Start () {
    _launcher = Target.GetComponent<RMLauncher>();
    if(!File.Exists(@"C:/Program Files/VelraRix/rzz/player.rzz")){
      System.IO.Directory.CreateDirectory(@"C:/Program Files/VelraRix/rzz");
      SavePlayer();
    }else
      LoadPlayer();
    // Called after the load so AfterStart reads the restored Version_Launcher and New_Launcher.
    _launcher.AfterStart();
  }

  public void SavePlayer(){
    SaveSystem.SavePlayer(this);
  }
  public void LoadPlayer(){
    PlayerData data = SaveSystem.LoadPlayer();
    Version_Launcher = data.Version_Launcher;
    New_Launcher = data.New_Launcher;
  }
}
