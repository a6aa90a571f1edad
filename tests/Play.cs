/*
 * Base class for the test classes. One in-process AccountServer on a free loopback port serves all
 * tests, and each constructor resets the static host state before calling Host.Start. Tests drive
 * the program with Run, which returns what the commands printed, then check that text,
 * SceneManager.current and live objects. Parallel runs are disabled because Capture swaps the
 * process-wide Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test plays the host example's commands, against the account server replacement in process.
public abstract class Play
{
    static readonly int port = FreePort();
    static readonly AccountServer server = new AccountServer(port);
    static int phones;

    protected Play()
    {
        // This is reset for each test because some tests point Scenes.server or
        // Application.platform elsewhere.
        Scenes.server = $"http://127.0.0.1:{port}/";
        Application.platform = RuntimePlatform.Android;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "program-tests");
        Directory.CreateDirectory(Application.persistentDataPath);
        ShareSDK.SignIn(null);
        WebCamTexture.picture = null;
        Capture(Host.Start);
    }

    /// What the commands printed.
    protected static string Run(params string[] commands) => Capture(() => { foreach (string command in commands) Host.Run(command); });

    protected static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        // The finally block restores the console even when the action or an assertion inside it
        // throws.
        try { action(); } finally { Console.SetOut(console); }
        return printed.ToString();
    }

    /// <summary>
    /// The shared server keeps registrations across tests, so each call gives an unused number: the
    /// first is 13900000001 and the second 13900000002.
    /// </summary>
    protected static string NewPhone() => "1390000" + (++phones).ToString("D4");

    /// The code of the last SMS to that phone.
    protected static string Code(string printed, string phone) => Regex.Matches(printed, phone + @": (\d+)").Last().Groups[1].Value;

    protected static GameObject Find(string name) => GameObject.live.First(g => g.name == name);

    protected static T Get<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

    protected static string Label(string button) => Find(button).transform.GetChild(0).GetComponent<Text>().text;

    /// Registers through scene 4, which returns to scene 3.
    protected static void SignUp(string phone, string password)
    {
        // The sign-up is split into two runs because the code must be read from the first run's
        // output before it can be typed.
        string sent = Run("scene 4", $"type Phone {phone}", "click Getcode");
        Run($"type verify {Code(sent, phone)}", $"type Password {password}", $"type Password1 {password}", "click LoginButton");
    }

    protected static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int free = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return free;
    }
}
