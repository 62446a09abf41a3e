// RMLauncher.exe, the player: the launcher's scene; inspector values from environment variables.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program {
  static void Main() {
    GameObject scene = new GameObject("Launcher");
    Player player = scene.AddComponent<Player>();
    RMLauncher launcher = scene.AddComponent<RMLauncher>();
    // Both components share one GameObject as their Target, so GetComponent calls made through
    // either Target reach both of them.
    launcher.Target = player.Target = scene;
    launcher.Launcher_Version = new Text { name = "Launcher_Version" };
    launcher.Kb = new Text { name = "Kb" };
    launcher.Patcher = new Slider { name = "Patcher" };
    launcher.Button_Games = new GameObject("Button_Games");
    // The games button starts inactive, and only the launcher can switch it on.
    launcher.Button_Games.SetActive(false);
    // Every public string field on both components is set from the environment variable with
    // exactly the field's name, and a variable that is not set gives null. This runs before
    // RunPlayerLoop, so Awake and Start already see the values.
    foreach (MonoBehaviour component in new MonoBehaviour[] { launcher, player })
      foreach (var field in component.GetType().GetFields())
        if (field.FieldType == typeof(string)) field.SetValue(component, Environment.GetEnvironmentVariable(field.Name));
    // RunPlayerLoop returns true only after Application.Quit, and then no button input is read.
    if (MonoBehaviour.RunPlayerLoop()) return;
    // Each line typed clicks the button it names.
    string[] buttons = { "WebSite", "News1", "News2", "Facebook", "Discord", "Youtube" };
    string line;
    // Reading stops when stdin closes. A line counts only if it matches a listed button exactly,
    // and that name must also be a public method on RMLauncher.
    while ((line = Console.ReadLine()) != null)
      if (Array.IndexOf(buttons, line) >= 0) typeof(RMLauncher).GetMethod(line).Invoke(launcher, null);
  }
}
