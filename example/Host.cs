// The host example: plays Unity's part for the app's scripts. It registers the scenes, opens the login and
// reads the user's touches as typed commands, one a line; see HELP.
// Usage: dotnet run --project example -- [SERVER_URL] [PLATFORM]
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using cn.sharesdk.unity3d;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The help command prints this text; Run handles help without listing it here, and Main
    /// catches quit before Run sees it.
    /// </summary>
    const string HELP = @"commands:
  scene N                    load scene N
  type FIELD TEXT            type TEXT into an input field
  click BUTTON               touch a button
  call [Type.]Method [ARG..] call what Unity or a plug-in would call (OnBecameVisible, Message, HelpCenter...)
  key Escape|Home            press a key
  wait SECONDS               let game time pass
  camera IMAGE_FILE          hold a picture before the camera
  firstframe                 the video's first frame is ready
  wechat NAME GENDER OPENID ICON TOKEN   the WeChat account signed in on the phone
  show [OBJECT]              the scene's objects, or one object's state
  quit";

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        // The scene builders read Scenes.server only when a scene is built, so this line must run
        // before Start.
        Scenes.server = args.Length > 0 ? args[0] : Scenes.server;
        // An unknown platform name makes Enum.Parse throw with nothing to catch it, which ends the
        // program; the default, Android, sends Utility.MakeToast down its Java path.
        Application.platform = args.Length > 1 ? Enum.Parse<RuntimePlatform>(args[1]) : RuntimePlatform.Android;
        // This must be set before scene 0 is built, because ControlCenter.Awake builds its token
        // file path from it.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "program-data");
        Start();
        Console.WriteLine("type help for the commands");
        while (true)
        {
            Console.Write("> ");
            string line = Console.ReadLine();
            if (line == null || line.Trim() == "quit") break;
            Run(line);
        }
    }

    /// Registers the scenes, creates ControlCenter once and opens the login scene.
    public static void Start()
    {
        Scenes.Register();
        // ControlCenter survives scene loads, so a second Start skips scene 0. Each Run lets one
        // frame pass, and the requested scene is built during that frame.
        if (ControlCenter.controlCenter == null) Run("scene 0");
        Run("scene 3");
    }

    /// Carries out one command, then lets one frame pass.
    public static void Run(string line)
    {
        // Runs of spaces count as one, so typed text is joined back with single spaces.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Missing arguments, bad numbers and unknown objects all throw inside this block and are
        // printed, and the frame still passes.
        try
        {
            switch (words[0])
            {
                case "scene": SceneManager.LoadScene(int.Parse(words[1])); break;
                case "type": Find<InputField>(words[1]).text = string.Join(" ", words.Skip(2)); break;
                case "click": Find<Button>(words[1]).onClick.Invoke(); break;
                case "call": Call(words[1], words.Skip(2).ToArray()); break;
                case "key": PlayerLoop.Press(Enum.Parse<KeyCode>(words[1])); break;
                // The loop runs one frame fewer than the count, and the frame at the end makes up
                // the difference: wait 0.5 gives 32 frames, 31 here and 1 after. Anything under
                // two frames' time gives only the final frame.
                case "wait": for (int frames = (int)(float.Parse(words[1]) / PlayerLoop.FrameTime); frames > 1; frames--) PlayerLoop.Frame(); break;
                case "camera": WebCamTexture.picture = words[1]; break;
                case "firstframe":
                    // This is set only where AVProvideoControl has awoken; in any other scene the
                    // line throws and the error is reported.
                    MediaPlayer player = AVProvideoControl.control._mediaPlayer;
                    player.Events.Invoke(player, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
                    break;
                case "wechat":
                    // Exactly five words are read after the command: extra words are ignored, and
                    // fewer make it throw.
                    ShareSDK.SignIn(new Hashtable { ["userName"] = words[1], ["userGender"] = words[2], ["openID"] = words[3], ["userIcon"] = words[4], ["token"] = words[5] });
                    break;
                case "show": Show(words.Length > 1 ? Find(words[1]) : null, ""); break;
                // Help and unknown commands return without a frame, so they leave game time
                // unchanged.
                case "help": Console.WriteLine(HELP); return;
                default: Console.WriteLine($"unknown command {words[0]}: type help for the commands"); return;
            }
        }
        catch (Exception e)
        {
            PlayerLoop.Report(e);
        }
        PlayerLoop.Frame();
    }

    /// <summary>
    /// The first live object with the name wins. Several objects can share a name, such as the Text
    /// under each button.
    /// </summary>
    static GameObject Find(string name) =>
        GameObject.live.FirstOrDefault(g => g.name == name) ?? throw new ArgumentException($"no object {name} in scene {SceneManager.current}");

    static T Find<T>(string name) where T : Component =>
        Find(name).GetComponent<T>() ?? throw new ArgumentException($"{name} is no {typeof(T).Name}");

    static void Call(string name, string[] args)
    {
        // For A.B the type is A and the method is B; without a dot, a script of any type matches.
        string type = name.Contains('.') ? name.Split('.')[0] : null, method = name.Split('.').Last();
        foreach (MonoBehaviour script in GameObject.live.SelectMany(g => g.GetComponents<MonoBehaviour>()))
        {
            // A method is matched only by name and parameter count, and the arguments stay
            // strings, so a parameter that is not a string makes Invoke throw, and Run reports the
            // error.
            MethodInfo found = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            // The type is checked after the method is found, so the first script in object order
            // that has both gets the call.
            if (found != null && (type == null || script.GetType().Name == type))
            {
                PlayerLoop.Send(script, found, args);
                return;
            }
        }
        throw new ArgumentException($"no script in scene {SceneManager.current} has {name} with {args.Length} arguments");
    }

    static void Show(GameObject target, string indent)
    {
        if (target == null)
        {
            Console.WriteLine($"scene {SceneManager.current}: " + string.Join(", ", GameObject.live.Where(g => g.transform.parent == null)));
            return;
        }
        Console.WriteLine(indent + target.name + (target.activeSelf ? "" : " (inactive)"));
        foreach (Component component in target.GetComponents<Component>().Where(c => !(c is Transform)))
            Console.WriteLine($"{indent}  {component.GetType().Name}: " + string.Join(", ", component.GetType()
                .GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.DeclaringType != typeof(UnityEngine.Object)).Select(f => $"{f.Name}={f.GetValue(component)}")));
        for (int i = 0; i < target.transform.childCount; i++) Show(target.transform.GetChild(i).gameObject, indent + "  ");
    }
}
