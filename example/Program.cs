// The engine's part for this example: builds the "Menu" and "Main" scenes, loads "Menu" and feeds
// it the user's clicks and keys as typed commands, one a line, until the input ends.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The scene names must be registered before the first load, because LoadScene looks the name up in
// SceneManager.scenes and an unknown name throws.
Scenes.Register();
SceneManager.LoadScene("Menu");
string line;
// ReadLine gives null only at the end of input, which ends the run; an empty line is not null and
// is ignored by Run.
while ((line = Console.ReadLine()) != null)
{
    // No frame passes between commands on its own: Start, Update, Invokes and scene loads wait
    // until a "frame" command is typed.
    Commands.Run(line);
}

/// <summary>The build's scene list, with the objects and names that the scripts look up.</summary>
public static class Scenes
{
    /// <summary>
    /// Each scene name maps to the method that builds it; calling this again overwrites the same
    /// two entries, which is why every test may call it.
    /// </summary>
    public static void Register()
    {
        SceneManager.scenes["Menu"] = MenuScene;
        SceneManager.scenes["Main"] = MainScene;
    }

    /// <summary>
    /// The new object joins the current scene when it is constructed and stays there until the next
    /// LoadScene removes the roots. Setting the parent keeps the world position, so a fresh object
    /// at the origin keeps its world origin under any parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Returns the added component rather than the object, so callers take .gameObject when they
    /// need the object itself.
    /// </summary>
    static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() =>
        Make(name, parent, active).AddComponent<T>();

    /// <summary>
    /// Builds the menu tree that the scripts and commands reach by path, such as
    /// "Canvas/Levels/Page1/Button2/Image". At first only the start menu, the first page and the
    /// first gun are active.
    /// </summary>
    static void MenuScene()
    {
        var canvas = Make("Canvas");
        var menu = canvas.AddComponent<ButtonClickScript>();
        Make("StartMenu", canvas);
        var levels = Make("Levels", canvas, false);
        // Two pages of three buttons: the inner bounds 3*page-2 to 3*page give Button1 to Button3
        // for page 1 and Button4 to Button6 for page 2.
        for (int page = 1; page <= 2; page++)
        {
            var p = Make("Page" + page, levels, page == 1);
            for (int i = 3 * page - 2; i <= 3 * page; i++)
            {
                var button = Make<Button>("Button" + i, p).gameObject;
                Make("Image", button);
                Make("Lock", button);
            }
        }
        // The next-page button starts active and the previous-page button inactive, which matches
        // Page1 being the page shown.
        Make<Button>("ButtonNextPage", levels);
        Make<Button>("ButtonPrevPage", levels, false);
        var weapons = Make("Weapons", canvas, false);
        for (int gun = 1; gun <= 3; gun++)
        {
            Make("Gun" + gun, weapons, gun == 1);
        }
        Make("Play", weapons);
        Make<Button>("Buy", weapons);
        Make("Unlock", weapons);
        // The Text component sits on a child named "Text" under Price, so its path is
        // "Canvas/Weapons/Price/Text"; Money below likewise becomes "Canvas/Money/Money".
        Make<Text>("Text", Make("Price", weapons));
        Make<Button>("ButtonNextGun", weapons);
        Make<Button>("ButtonPrevGun", weapons, false);
        Make<Text>("Money", Make("Money", canvas));

        // These fields are set before any frame runs, and Start is only sent during a frame, so
        // the script's Start already sees them.
        menu.canvas = canvas;
        menu.levelSelect = levels;
        // Loading and the dialogs are inactive roots outside Canvas, so commands reach them by
        // their own names, for example "UnlockDialog/PIN1".
        menu.loading = Make<LoadBar>("Loading", null, false).gameObject;
        menu.dialogError = Make("DialogError", null, false);
        Make<Text>("Message", menu.dialogError);
        var unlock = Make("UnlockDialog", null, false);
        Make<InputField>("PIN1", unlock);
        Make<InputField>("PIN2", unlock);
        Make<Text>("Message", Make("MyPINDialog", null, false));
        menu.messages = new[] { "The first PIN is not valid", "The second PIN is not valid", "The two PINs must differ" };
    }

    static void MainScene()
    {
        // LoadLevel on Level finds its planes with GetComponentsInChildren in Start, so the planes
        // must be children of Level and active when the first frame runs.
        var level = Make<LoadLevel>("Level").gameObject;
        // The Collider on Floor lets commands pass it as a Collider or Collision argument, for
        // example "Level/Plane1 OnCollisionEnter Floor".
        var floor = Make<Collider>("Floor").gameObject;
        floor.tag = "floor";
        Make<SimpleTankController>("Tank");
        Make<Selectable>("Cube").gameObject.AddComponent<Renderer>().gameObject.AddComponent<ChangeColor>();
        Make<Selectable>("Lamp").gameObject.AddComponent<Light>().gameObject.AddComponent<ChangeColor>();
        // Prefabs is an inactive root, so nothing under it gets Start or Update. A copy made with
        // Instantiate becomes a root with the source's own active flag, so the copy does run.
        var prefabs = Make("Prefabs", null, false);
        var smoke = Make<ParticleSystem>("Smoke", prefabs);
        var wingSmoke = Make<ParticleSystem>("WingSmoke", prefabs);
        var detonator = Make<Detonator>("Detonator", prefabs).gameObject;
        for (int i = 1; i <= 2; i++)
        {
            // The planes sit at x = 20 and x = 40 and y = 30. Their position is set after Make has
            // parented them to Level, which is at the origin, so it is also their world position.
            var plane = Make<PlaneHealth>("Plane" + i, level);
            plane.transform.position = new Vector3(20 * i, 30, 0);
            plane.gameObject.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
            plane.gameObject.AddComponent<Collider>();
            plane.gameObject.AddComponent<PlaneMover>();
            plane.engine = Make("Engine", plane.gameObject).transform;
            // With the plane's identity rotation, Engine ends up two units behind it on z, for
            // example at (20, 30, -2) for Plane1.
            plane.engine.position = plane.transform.position + new Vector3(0, 0, -2);
            plane.damageSmoke = smoke;
            plane.damageSmokeWing = wingSmoke;
            plane.detenator = detonator;
        }
    }
}

/// <summary>The typed commands of the README: calls, typing, input axes, frames and show.</summary>
public static class Commands
{
    public static void Run(string line)
    {
        // Empty entries are dropped, so runs of spaces never yield empty words. A first word that
        // is not a built-in command is taken as OBJECT METHOD ARG... and handled by Call.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                // FirstOrDefault gives null only when the line is empty or holds nothing but
                // spaces.
                case null:
                    return;
                case "frame":
                    // "frame" alone runs one frame and "frame 5" runs five; zero or a negative
                    // count runs none but still prints.
                    int frames = words.Length > 1 ? (int)Arg(typeof(int), words[1]) : 1;
                    for (int i = 0; i < frames; i++)
                    {
                        Engine.Frame();
                    }
                    Console.WriteLine("ran " + frames + " frame(s)");
                    return;
                case "axis":
                    Engine.SetAxis(words[1], (float)Arg(typeof(float), words[2]));
                    Console.WriteLine("axis " + words[1] + " held at " + words[2]);
                    return;
                case "type":
                    // The remaining words are joined with single spaces, so "type
                    // UnlockDialog/PIN1 12   34" stores "12 34".
                    var field = Find(words[1]).GetComponent<InputField>() ?? throw new ArgumentException("no InputField on " + words[1]);
                    field.text = string.Join(" ", words.Skip(2));
                    Console.WriteLine("typed '" + field.text + "' into " + words[1]);
                    return;
                case "show":
                    // With a path, only that object's subtree is printed; without one, every root
                    // is printed, and the saved prefs, the Levels values and the clipboard follow
                    // in either case.
                    foreach (var o in words.Length > 1 ? new[] { Find(words[1]) } : Engine.roots.ToArray())
                    {
                        Show(o, "");
                    }
                    Console.WriteLine("PlayerPrefs: " + string.Join(", ", Engine.prefs.Select(p => p.Key + "=" + p.Value)));
                    Console.WriteLine("Levels: level=" + Levels.level + ", selectedGun=" + Levels.selectedGun + ", returnLevelSelectDialog=" + Levels.returnLevelSelectDialog);
                    Console.WriteLine("clipboard: " + Engine.clipboard);
                    return;
            }
            Call(words);
        }
        catch (Exception e)
        {
            // Methods called through reflection throw TargetInvocationException, so the inner
            // exception is printed when there is one; a missing word shows up here as an index
            // error.
            Console.WriteLine((e.InnerException ?? e).Message);
        }
    }

    // Calls the method, public or a private message, on the behaviour of the object that has it.
    static void Call(string[] words)
    {
        // Behaviours are searched in component order, and the first method whose name matches and
        // whose non-PointerEventData parameters equal the argument count wins.
        var target = Find(words[0]);
        var name = words.Length > 1 ? words[1] : throw new ArgumentException("usage: OBJECT METHOD [ARG...]");
        var args = words.Skip(2).ToArray();
        foreach (var behaviour in target.GetComponents<MonoBehaviour>())
        {
            foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var parameters = method.GetParameters();
                if (method.Name != name || parameters.Count(p => p.ParameterType != typeof(PointerEventData)) != args.Length)
                {
                    continue;
                }
                int next = 0;
                // PointerEventData parameters get a new empty object and use up no word, and next
                // walks the words in parameter order. For example, M(PointerEventData e, int n)
                // with words ["3"] gives [new PointerEventData(), 3].
                var values = parameters.Select(p => p.ParameterType == typeof(PointerEventData) ? new PointerEventData() : Arg(p.ParameterType, args[next++])).ToArray();
                method.Invoke(behaviour, values);
                Console.WriteLine("called " + behaviour.GetType().Name + "." + name + "(" + string.Join(", ", args) + ") on " + words[0]);
                return;
            }
        }
        throw new ArgumentException("no method " + name + " with " + args.Length + " argument(s) on " + words[0]);
    }

    static GameObject Find(string path) => Engine.Find(path) ?? throw new ArgumentException("no object " + path);

    static object Arg(Type type, string word)
    {
        // An object argument is a path; a Collider or Collision argument is the Collider found on
        // the object at that path.
        if (type == typeof(GameObject))
        {
            return Find(word);
        }
        if (type == typeof(Collider) || type == typeof(Collision))
        {
            var collider = Find(word).GetComponent<Collider>() ?? throw new ArgumentException("no Collider on " + word);
            return type == typeof(Collider) ? collider : new Collision { collider = collider };
        }
        try
        {
            if (type == typeof(Vector3))
            {
                // A vector is written as "x,y,z", for example "20,31,1" gives (20, 31, 1). Fewer
                // than three parts throws inside the try and is reported as a bad argument; extra
                // parts are ignored.
                var v = word.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return new Vector3(v[0], v[1], v[2]);
            }
            // The invariant culture makes "0.5" parse the same in every locale.
            return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            throw new ArgumentException("bad argument '" + word + "' for " + type.Name);
        }
    }

    // The object, active or not, with its components' plain public values, then its children.
    static void Show(GameObject o, string indent)
    {
        var t = o.transform;
        // Place is left out when it equals the untransformed text. Values print with two decimals,
        // so an offset under 0.005, such as x = 0.001, also counts as the origin.
        var place = " at " + t.position + ", right " + t.right + ", forward " + t.forward;
        Console.WriteLine(indent + o.name + (o.activeSelf ? "" : " (inactive)") + (o.tag == "Untagged" ? "" : " [" + o.tag + "]")
            + (place == " at (0.00, 0.00, 0.00), right (1.00, 0.00, 0.00), forward (0.00, 0.00, 1.00)" ? "" : place));
        // The Transform is skipped here because its place is already on the object's line.
        foreach (var c in o.GetComponents<Component>().Where(c => c != t))
        {
            var type = c.GetType();
            // Public fields and properties are listed except name, which repeats the object's
            // name. Only value types, strings and Material are kept, and Material prints its
            // colour; references such as gameObject are left out.
            var values = type.GetFields().Select(f => (f.Name, f.FieldType, Value: f.GetValue(c)))
                .Concat(type.GetProperties().Where(p => p.Name != "name").Select(p => (p.Name, p.PropertyType, Value: p.GetValue(c))))
                .Where(v => v.Item2.IsValueType || v.Item2 == typeof(string) || v.Item2 == typeof(Material))
                .Select(v => v.Name + "=" + v.Value);
            Console.WriteLine(indent + "  " + type.Name + ": " + string.Join(", ", values));
        }
        foreach (Transform child in o.transform)
        {
            // Children are indented four spaces deeper than their parent, and components two.
            Show(child.gameObject, indent + "    ");
        }
    }
}
