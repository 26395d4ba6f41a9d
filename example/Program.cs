// The example game that plays the SDK on the stand-ins: it starts DorberoId, shows the overlay and
// clicks its windows as told by lines "<Window> <Button> [value]" on standard input.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BackOfficeSDK;
using UnityEngine;

/// <summary>
/// Runs the SDK one step at a time. Each action is followed by RunUntilIdle and then PrintState, so
/// the output shows log lines and window fields as they stand once frames have settled.
/// </summary>
internal static class Program
{
    /// <summary>
    /// Passed as a short to DorberoId.Init, and formatted with the invariant culture as "1" to
    /// EvmeTia.DorberoId.Init.
    /// </summary>
    private const short APP_ID = 1;
    /// <summary>
    /// OpenWindows looks these up in this order and uses the first one found.
    /// </summary>
    private static readonly string[] CanvasNames = { "UICanvas(Clone)", "UICanvas Portrait(Clone)" };
    /// <summary>
    /// The number of UnityHost.Log entries already echoed, so that each PrintState prints only
    /// newer ones.
    /// </summary>
    private static int _printedLogLines;

    private static int Main(string[] args)
    {
        RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        // The argument must parse case-insensitively and also be a defined member. Enum.TryParse
        // accepts a numeric string such as "999", and IsDefined then rejects it, so the program
        // exits with code 2.
        if (args.Length > 0 && !(Enum.TryParse(args[0], true, out platform) && Enum.IsDefined(platform)))
        {
            Console.Error.WriteLine("usage: Example [" + string.Join("|", Enum.GetNames<RuntimePlatform>()) + "]");
            return 2;
        }
        UnityHost.Platform = platform;
        // True only for a platform whose name ends in "Editor".
        UnityHost.IsEditor = platform.ToString().EndsWith("Editor");
        UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dorberoid-example");
        // A WebOrigin that is already set is kept; otherwise the local default is used.
        if (string.IsNullOrEmpty(UnityHost.WebOrigin))
        {
            UnityHost.WebOrigin = "http://127.0.0.1:5055";
        }

        EvmeTia.DorberoId.Init(APP_ID.ToString(CultureInfo.InvariantCulture));
        Account account = null;
        // The account is set only inside the Done callback, which may run during the frames
        // RunUntilIdle drives, so it is read only after those frames.
        DorberoId.Init(APP_ID, false).Done(result => account = result);
        RunUntilIdle();
        Console.WriteLine(account == null ? "account: none (server not reached), so no overlay" : "account: id=" + account.Id + " registered=" + account.IsRegistered);
        PrintState();
        if (account == null)
        {
            return 0;
        }

        DorberoId.ShowOverlay(new Listener());
        RunUntilIdle();
        PrintState();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splits into at most three parts. "CodeEntering SubmitCode 1234" gives three words,
            // and in "A B x y" the value is "x y".
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // Echoes piped input, so the output reads as a transcript of commands and results.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            if (words.Length < 2)
            {
                Console.WriteLine("usage: <Window> <Button> [value]");
                continue;
            }
            Click(words[0], words[1], words.Length > 2 ? words[2] : null);
            RunUntilIdle();
            PrintState();
        }
        return 0;
    }

    private static void Click(string windowName, string button, string value)
    {
        // Matches the class name as typed or with "Window" appended, ignoring case. For example,
        // "codeentering" finds CodeEnteringWindow, and the first match wins.
        MonoBehaviour window = OpenWindows().FirstOrDefault(w => string.Equals(w.GetType().Name, windowName, StringComparison.OrdinalIgnoreCase)
            || string.Equals(w.GetType().Name, windowName + "Window", StringComparison.OrdinalIgnoreCase));
        if (window == null)
        {
            Console.WriteLine("no open window " + windowName);
            return;
        }
        // The handler name is built from the button: "Cancel" looks up OnCancelButtonClick,
        // ignoring case.
        MethodInfo method = window.GetType().GetMethod("On" + button + "ButtonClick", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        if (method == null)
        {
            Console.WriteLine(window.GetType().Name + " has no button " + button);
            return;
        }
        ParameterInfo[] parameters = method.GetParameters();
        try
        {
            // Each parameter gets the same value, converted. A handler with no parameters ignores
            // the value, and a missing value becomes null, which fails conversion for a value-type
            // parameter.
            object[] arguments = parameters.Select(p => Convert.ChangeType(value, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(window, arguments);
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            // Reached only while converting, which means at least one parameter exists, so
            // parameters[0] is present.
            Console.WriteLine(method.Name + " wants a " + parameters[0].ParameterType.Name + ": " + e.Message);
        }
        catch (TargetInvocationException e)
        {
            // Invoke wraps whatever the handler throws, so the inner exception is printed.
            Console.WriteLine(method.Name + " threw " + e.InnerException);
        }
    }

    /// <summary>
    /// The active windows under the overlay's canvas (the canvas first), found with the engine's public API.
    /// </summary>
    private static MonoBehaviour[] OpenWindows()
    {
        GameObject canvas = CanvasNames.Select(GameObject.Find).FirstOrDefault(found => found != null);
        if (canvas == null)
        {
            return new MonoBehaviour[0];
        }
        // GetComponentsInChildren lists the canvas's own components before its children's and by
        // default skips inactive objects. A window that BaseWindow has deactivated therefore drops
        // out.
        return canvas.GetComponentsInChildren<MonoBehaviour>()
            .Where(w => w.enabled && (w.GetType().Name.EndsWith("Window") || w.GetType().Name == "AuthView")).ToArray();
    }

    /// <summary>
    /// Runs frames until nothing has been pending for several frames in a row, or ten seconds have passed.
    /// </summary>
    private static void RunUntilIdle()
    {
        Stopwatch clock = Stopwatch.StartNew();
        int idleFrames = 0;
        // Five idle frames in a row are needed; any busy frame resets the count, and a frame is
        // run about every 5 ms.
        while (idleFrames < 5 && clock.Elapsed.TotalSeconds < 10)
        {
            UnityHost.RunFrame();
            idleFrames = UnityHost.IsIdle ? idleFrames + 1 : 0;
            Thread.Sleep(5);
        }
        if (idleFrames < 5)
        {
            Console.WriteLine("(still busy after 10 s)");
        }
    }

    private static void PrintState()
    {
        var log = UnityHost.Log;
        for (int i = _printedLogLines; i < log.Count; i++)
        {
            // Continuation lines of a multi-line entry are indented five spaces, the width of
            // "log: ".
            Console.WriteLine("log: " + log[i].Replace("\n", "\n     "));
        }
        _printedLogLines = log.Count;
        foreach (MonoBehaviour window in OpenWindows())
        {
            // JsonUtility serializes the window's serialized fields, so private state such as
            // _email or _guestLoading shows here.
            Console.WriteLine(window.GetType().Name + " " + JsonUtility.ToJson(window));
        }
    }

    private sealed class Listener : IDorberoIdOverlayListener
    {
        public void OnOverlayClosed(Account account)
        {
            // The account can be null, and ?. then prints an empty id and an empty registered
            // value.
            Console.WriteLine("listener: OnOverlayClosed(id=" + account?.Id + " registered=" + account?.IsRegistered + ")");
        }

        public void OnOverlayError(string error)
        {
            Console.WriteLine("listener: OnOverlayError(" + error + ")");
        }

        public void OnFacebookLoginRequired(IFacebookTokenCallback callback)
        {
            Console.WriteLine("listener: OnFacebookLoginRequired");
            Console.Write("Facebook token (empty to cancel): ");
            // Reads from the same input as the commands, so the next input line is taken as the
            // token. An empty line or the end of input cancels.
            string token = Console.ReadLine();
            if (Console.IsInputRedirected)
            {
                Console.WriteLine(token);
            }
            if (string.IsNullOrEmpty(token))
            {
                callback.SendCancelled();
            }
            else
            {
                callback.SendToken(token);
            }
        }

        public void OnFacebookUnlinked()
        {
            Console.WriteLine("listener: OnFacebookUnlinked");
        }

        public void OnGooglePlayGamesUnlinked()
        {
            Console.WriteLine("listener: OnGooglePlayGamesUnlinked");
        }
    }
}
