// The screen and the hand: reads console commands (show, click, type, key, focus, wait, quit) and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameConsole
{
    private readonly Queue<string> _lines = new Queue<string>();
    private readonly TextWriter _out;
    private bool _inputEnded;

    public GameConsole(TextReader input, TextWriter output)
    {
        _out = output;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
                lock (_lines) _lines.Enqueue(line);
            lock (_lines) _inputEnded = true;
        });
        reader.IsBackground = true;
        reader.Start();
    }

    /// <summary>Runs frames and the commands as they come, until quit (or the end of the input).</summary>
    public void Run()
    {
        while (!Engine.QuitRequested)
        {
            string line = null;
            bool ended;
            lock (_lines)
            {
                if (_lines.Count > 0) line = _lines.Dequeue();
                ended = _inputEnded && _lines.Count == 0;
            }
            if (line != null) { Execute(line); continue; }
            if (ended) break;
            Engine.RunUntil(null, 1f / Engine.FrameRate);
        }
    }

    public void Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        _out.WriteLine("> " + line);
        string[] parts = line.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "show": Show(arg); break;
            case "click": Click(arg); break;
            case "type":
                int space = arg.IndexOf(' ');
                Type(space < 0 ? arg : arg.Substring(0, space), space < 0 ? "" : arg.Substring(space + 1));
                break;
            case "key":
                // key KEYCODE [SECONDS]: a press, or the key held for the seconds given
                string[] k = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                KeyCode key;
                float hold = k.Length > 1 ? float.Parse(k[1], CultureInfo.InvariantCulture) : 0f;
                if (k.Length > 0 && Enum.TryParse(k[0], true, out key)) Input.PressKey(key, (int)Math.Round(hold * Engine.FrameRate));
                else _out.WriteLine("unknown key " + arg);
                Engine.RunUntil(null, hold + 2f / Engine.FrameRate);
                break;
            case "focus":
                // the app goes to the background (off) and comes back (on), as the device tells Unity
                if (arg == "off") { Engine.SendToAll("OnApplicationFocus", false); Engine.SendToAll("OnApplicationPause", true); }
                else { Engine.SendToAll("OnApplicationPause", false); Engine.SendToAll("OnApplicationFocus", true); }
                Engine.RunUntil(null, 2f / Engine.FrameRate);
                break;
            case "wait":
                Engine.RunUntil(null, float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "quit": Application.Quit(); break;
            default: _out.WriteLine("commands: show [PATH] | click PATH | type PATH TEXT | key KEYCODE [SECONDS] | focus off|on | wait SECONDS | quit"); break;
        }
        _out.Flush();
    }

    /// <summary>
    /// The active object at a path of names from its root ("Root/Child/Leaf"); "Name#2" is the second active object
    /// of that name among its siblings (list items are copies with one name).
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Trim('/').Split('/');
        foreach (GameObject root in Engine.Roots())
        {
            if (!root.activeInHierarchy || root.name != names[0]) continue;
            Transform t = root.transform;
            for (int i = 1; i < names.Length && t != null; i++)
            {
                string name = names[i];
                int nth = 1, hash = name.LastIndexOf('#');
                if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
                Transform next = null;
                foreach (Transform c in t)
                    if (c.name == name && c.gameObject.activeInHierarchy && --nth == 0) { next = c; break; }
                t = next;
            }
            if (t != null) return t.gameObject;
        }
        return null;
    }

    private void Show(string path)
    {
        if (path.Length == 0)
        {
            foreach (GameObject root in Engine.Roots())
                if (root.activeInHierarchy) Print(root.transform, 0);
            return;
        }
        GameObject go = Find(path);
        if (go == null) _out.WriteLine("no active object at " + path);
        else Print(go.transform, 0);
    }

    private void Print(Transform t, int depth)
    {
        StringBuilder b = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        foreach (Component c in t.GetComponents<Component>())
        {
            if (c is Text) b.Append("  text=\"").Append(((Text)c).text).Append('"');
            else if (c is InputField) b.Append("  input=\"").Append(((InputField)c).text).Append('"');
            else if (c is Toggle) b.Append("  on=").Append(((Toggle)c).isOn);
            else if (c is Slider) b.Append("  value=").Append(((Slider)c).value.ToString(CultureInfo.InvariantCulture));
            else if (c is AudioSource) b.Append("  playing=").Append(((AudioSource)c).isPlaying);
            // a racer (its character controller) shows where it is on the track
            else if (c is CharacterController) b.Append("  at=").Append(string.Join(",", new[] { t.position.x, t.position.y, t.position.z }.Select(v => v.ToString("0.0", CultureInfo.InvariantCulture))));
        }
        // a window that the game closes by moving it far away (LuaCavManager's hide position) is listed, not opened
        if (t.localPosition.sqrMagnitude >= 4000f * 4000f) { _out.WriteLine(b.Append("  (off-screen)").ToString()); return; }
        _out.WriteLine(b.ToString());
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Print(child, depth + 1);
    }

    private void Click(string path)
    {
        GameObject go = Find(path);
        if (go == null) { _out.WriteLine("no active object at " + path); return; }
        if (EventSystem.current == null) { _out.WriteLine("input is blocked (no enabled EventSystem)"); return; }
        // a 3D object (a level point on the map) is tapped, through the scene's tap recognizer
        if (go.GetComponent<RectTransform>() == null && go.GetComponent<Collider>() != null)
        {
            if (!TapRecognizer.Tap(go)) _out.WriteLine("not tappable (collider off): " + path);
            Engine.RunUntil(null, 2f / Engine.FrameRate);
            return;
        }
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ExecuteEvents.ExecuteHierarchy(go, ped, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.ExecuteHierarchy(go, ped, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.ExecuteHierarchy(go, ped, ExecuteEvents.pointerClickHandler);
        Engine.RunUntil(null, 2f / Engine.FrameRate);
    }

    private void Type(string path, string text)
    {
        GameObject go = Find(path);
        InputField field = go == null ? null : go.GetComponent<InputField>();
        if (field == null) { _out.WriteLine("no input field at " + path); return; }
        field.text = text;
        Engine.RunUntil(null, 2f / Engine.FrameRate);
    }
}
