// Stand-in for the Unity engine, the launcher's host: only what the scripts call, a plain player
// loop, and a console for a screen (each change on it prints a line).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
  public class HeaderAttribute : Attribute {
    public HeaderAttribute(string header) { }
  }

  public class GameObject {
    readonly string name;
    readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
    public GameObject(string name) { this.name = name; }
    public T AddComponent<T>() where T : MonoBehaviour, new() {
      T component = new T();
      components.Add(component);
      MonoBehaviour.all.Add(component);
      return component;
    }
    public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
    /// <summary>
    /// Only prints; Unity also changes the object's active state.
    /// </summary>
    public void SetActive(bool value) { Console.WriteLine(name + " active: " + value); }
  }

  public class MonoBehaviour {
    internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
    internal static int frame;
    static readonly List<IEnumerator> routines = new List<IEnumerator>();

    public void StartCoroutine(IEnumerator routine) {
      if (routine.MoveNext()) routines.Add(routine);
    }

    // Wakes every component, then starts them in order, then runs the coroutines until a Quit or none is left.
    public static bool RunPlayerLoop() {
      foreach (string method in new[] { "Awake", "Start" })
        foreach (MonoBehaviour component in all)
          component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
      while (!Application.quit && routines.Count > 0) {
        Thread.Sleep(16);
        frame++;
        foreach (IEnumerator routine in routines.ToArray())
          if (!Waits(routine.Current) && !routine.MoveNext()) routines.Remove(routine);
      }
      return Application.quit;
    }

    static bool Waits(object yielded) {
      if (yielded is WaitForSeconds wait) return DateTime.Now < wait.until;
      return yielded is Networking.UnityWebRequest request && !request.isDone;
    }
  }

  public class WaitForSeconds {
    internal readonly DateTime until;
    /// <summary>
    /// Counts wall-clock time; Unity's WaitForSeconds counts scaled game time.
    /// </summary>
    public WaitForSeconds(float seconds) { until = DateTime.Now.AddSeconds(seconds); }
  }

  public static class Screen {
    public static void SetResolution(int width, int height, bool fullscreen) {
      Console.WriteLine("SetResolution: " + width + "x" + height + " fullscreen: " + fullscreen);
    }
  }

  public static class Application {
    internal static bool quit;
    public static void Quit() {
      quit = true;
      Console.WriteLine("Quit");
    }
    public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
  }
}

namespace UnityEngine.UI {
  public class Text {
    public string name;
    public string text { set { Console.WriteLine(name + ": " + value); } }
  }

  public class Slider {
    public string name;
    public float value { set { Console.WriteLine(name + ": " + value); } }
  }
}

namespace UnityEngine.Networking {
  public class DownloadHandlerFile {
    internal readonly string path;
    public DownloadHandlerFile(string path) { this.path = path; }
  }

  // Downloads its URL into the DownloadHandlerFile's path in the background.
  public class UnityWebRequest {
    public enum Result { InProgress, Success, ConnectionError }
    readonly string url;
    public DownloadHandlerFile downloadHandler;
    public Result result;
    public float downloadProgress;
    bool finished;
    int sent;
    // As in Unity, a request is never done in the frame that sent it.
    public bool isDone { get { return finished && MonoBehaviour.frame > sent; } }

    /// <summary>
    /// The method is ignored and the URL is always fetched as a file download, unlike Unity, which
    /// sends that method.
    /// </summary>
    public UnityWebRequest(string url, string method) { this.url = url; }

    // Unity hands back an operation to wait on; here it is the request itself.
    public UnityWebRequest SendWebRequest() {
      sent = MonoBehaviour.frame;
      WebClient client = new WebClient();
      client.DownloadProgressChanged += (sender, e) => downloadProgress = e.ProgressPercentage / 100f;
      client.DownloadFileCompleted += (sender, e) => {
        result = e.Error == null ? Result.Success : Result.ConnectionError;
        finished = true;
      };
      client.DownloadFileAsync(new Uri(url), downloadHandler.path);
      return this;
    }
  }
}
