/*
 * Saves PlayerData with BinaryFormatter to a fixed file, overwriting it on each save. LoadPlayer
 * returns null when the file is missing, and a binder limits deserialization to the PlayerData
 * type.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveSystem
{
  public static void SavePlayer(Player player){
    BinaryFormatter formatter = new BinaryFormatter();
    string path = @"C:/Program Files/VelraRix/rzz/player.rzz";
    // FileMode.Create truncates an existing file, and the rzz folder must already exist.
    FileStream stream = new FileStream(path,FileMode.Create);
    PlayerData data = new PlayerData(player);
    formatter.Serialize(stream,data);
    stream.Close();
  }
  public static PlayerData LoadPlayer(){
    string path = @"C:/Program Files/VelraRix/rzz/player.rzz";
    if(File.Exists(path)){
      BinaryFormatter formatter = new BinaryFormatter();
      formatter.Binder = new PlayerDataBinder();
      FileStream stream = new FileStream(path,FileMode.Open);
      PlayerData data = formatter.Deserialize(stream) as PlayerData;
      stream.Close();
      return data;
    }else{
      return null;
    }
  }

  sealed class PlayerDataBinder : SerializationBinder
  {
    /// <summary>
    /// Any type name other than PlayerData's full name throws, so a file holding another type fails
    /// to load.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName){
      if(typeName == typeof(PlayerData).FullName)
        return typeof(PlayerData);
      throw new SerializationException("Unexpected type in save file: " + typeName);
    }
  }
}
