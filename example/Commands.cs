using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CnControls;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Reads the host's commands, one a line: the taps, input, contacts, dialog and ad answers that the
/// engine and the device would deliver.
/// </summary>
public class Commands
{
    private readonly Scene scene;

    public Commands(Scene scene)
    {
        this.scene = scene;
    }

    /// <summary>Runs every line until the end of input or until the game quits.</summary>
    public void RunAll(TextReader input)
    {
        string line;
        while (!Application.isQuitRequested && (line = input.ReadLine()) != null)
            Run(line);
    }

    public void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;

        EngineHost.Print("> " + line.Trim());
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                Click(arg, words.Length > 2 ? words[2] : "", words.Length > 3 ? words[3] : null);
                break;
            case "axis":
                CnInputManager.SetAxis("Horizontal", Number(arg));
                break;
            case "tilt":
                Input.acceleration = new Vector3(Number(arg), 0, 0);
                break;
            case "key":
                Input.PressKey(KeyCode.Escape);
                EngineHost.Frame();
                break;
            case "hit":
                Hit(arg, words.Length > 2 ? words[2] : null);
                break;
            case "answer":
                if (!MobileNativeDialog.AnswerOldest(arg == "yes" ? MNDialogResult.YES : MNDialogResult.NO))
                    EngineHost.Print("no dialog is open");
                break;
            case "ad":
                ShowResult result = arg == "finished" ? ShowResult.Finished : arg == "skipped" ? ShowResult.Skipped : ShowResult.Failed;
                if (!Advertisement.EndShowing(result))
                    EngineHost.Print("no ad is showing");
                break;
            case "online":
                Application.internetReachability = arg == "no" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "wait":
                for (int i = (int)Math.Round(Number(arg) / EngineHost.Step); i > 0 && !Application.isQuitRequested; i--)
                    EngineHost.Frame();
                break;
            case "show":
                scene.Show();
                break;
            default:
                EngineHost.Print("unknown command: " + line.Trim());
                break;
        }
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>A button tap: the public method of the object's component that has it.</summary>
    private void Click(string objectName, string methodName, string arg)
    {
        GameObject target = Scene.Find(objectName);
        int count = arg == null ? 0 : 1;
        MethodInfo method = null;
        Component component = target ? target.GetComponents<Component>().FirstOrDefault(c =>
            (method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == count)) != null) : null;
        if (component == null)
        {
            EngineHost.Print("nothing to click: " + objectName + " " + methodName);
            return;
        }

        object[] args = null;
        if (arg != null)
        {
            Type type = method.GetParameters()[0].ParameterType;
            GameObject named = Scene.Find(arg);
            if ((type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && !named)
            {
                EngineHost.Print("nothing to click: " + objectName + " " + methodName + " " + arg);
                return;
            }
            if (type == typeof(string)) args = new object[] { arg };
            else if (type == typeof(GameObject)) args = new object[] { named };
            else if (typeof(Component).IsAssignableFrom(type)) args = new object[] { named.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType) };
            else args = new object[] { Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) };
        }
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    /// <summary>The player, or the scene object named BY, touches the nearest live object with that tag, or the scene object of that name.</summary>
    private void Hit(string tagOrName, string byName)
    {
        GameObject by = byName == null ? scene.Player : Scene.Find(byName);
        if (!by)
        {
            EngineHost.Print("nothing to hit from: " + byName);
            return;
        }
        Vector3 at = by.transform.position;
        GameObject other = EngineHost.Objects.Where(g => g.tag == tagOrName && g != by && g.activeInHierarchy)
            .OrderBy(g => (g.transform.position - at).magnitude).FirstOrDefault() ?? GameObject.Find(tagOrName);
        if (!other)
        {
            EngineHost.Print("nothing to hit: " + tagOrName);
            return;
        }
        EngineHost.Print("hit: " + other.name);
        EngineHost.Contact(by, other);
    }
}
