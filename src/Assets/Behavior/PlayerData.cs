/// <summary>
/// Serializable snapshot of the two Player fields that SaveSystem writes and reads back.
/// </summary>
[System.Serializable]
public class PlayerData {
  public string Version_Launcher;
  public bool New_Launcher;
  public PlayerData(Player player){
    Version_Launcher = player.Version_Launcher;
    New_Launcher = player.New_Launcher;
  }
}
