// The start: plays Unity's part for the menu and exercise scenes. It builds their objects from the
// scripts' own classes, wires their buttons as the scenes would, runs the frames through the engine
// stand-in and takes a person's commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using SolviraDevelopment.PlatformPackage;
using SolviraDevelopment.PlatformPackage.StaticVR;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Main reads its commands from standard input and only passes an optional recording path into the
/// Session.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The path after "--platform" names the platform recording. With no flag, or with the flag
        // as the last argument, the session gets null and the platform input gives (0, 0) at every
        // sample.
        int platform = Array.IndexOf(args, "--platform");
        var session = new Session(Console.Out, platform >= 0 && platform + 1 < args.Length ? args[platform + 1] : null);
        string line;
        // Reading stops at end of input as well as at "quit". Either way Quit runs afterwards, so
        // the results are printed in both cases.
        while ((line = Console.ReadLine()) != null && session.Execute(line)) { }
        session.Quit();
    }
}

/// <summary>
/// Session keeps the roots of both scenes. Find, show and Activate filter them with Unity's object
/// truth test, so roots destroyed when the menu unloads drop out without ever being removed from
/// the list.
/// </summary>
public class Session
{
    /// <summary>
    /// Printed for an unknown command, and also when a command's target is not on screen or its
    /// number does not parse.
    /// </summary>
    public const string Usage = "usage: type FIELD TEXT | toggle NAME | click NAME | headset Y | wait SECONDS | show | quit";

    private readonly TextWriter output;
    /// <summary>
    /// Every root built by Root, menu and exercise alike, in creation order. That order decides
    /// which object Find returns first when two share a name.
    /// </summary>
    private readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Set when the exercise is built. Quit exports only then, because SaveManager.instance comes
    /// from the exercise scene.
    /// </summary>
    private bool exerciseLoaded;

    /// <summary>
    /// Destroys every object left by an earlier session, loads the recording and the menu scene, and
    /// runs its first frame.
    /// </summary>
    public Session(TextWriter output, string platformFile = null)
    {
        this.output = output;
        // Passing true also destroys objects kept by DontDestroyOnLoad, so a second Session in the
        // same process starts from an empty world.
        Engine.UnloadScene(true);
        // Load also rewinds the sample index to 0, so each session replays the recording from its
        // start.
        StaticVR_Manager.Input.Load(platformFile);
        BuildMenu();
        // Run(Time.deltaTime) rounds 1.0 frames to exactly one frame. Every script's Start runs
        // before the first command, and no FixedUpdate runs yet, because 6 × 1 > 5 × 1.
        Engine.Run(Time.deltaTime);
    }

    #region Commands
    /// <summary>
    /// Carries out one command; false once the person quits.
    /// </summary>
    public bool Execute(string line)
    {
        // The limit of three parts keeps spaces inside the typed text: "type Age 42 years" gives
        // ["type", "Age", "42 years"]. A blank line trims to "" and lands on the "" case. A
        // doubled space makes the name "", which finds nothing and prints Usage.
        string[] words = line.Trim().Split(' ', 3);
        string name = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            // When Find returns null the pattern fails and control drops to Usage. Setting text
            // does not end an edit, so onEndEdit is raised by hand, which runs the clamp listeners
            // wired in BuildMenu.
            case "type" when Find<InputField>(name) is InputField field:
                field.text = words.Length > 2 ? words[2] : "";
                field.onEndEdit.Invoke(field.text);
                return true;
            // This command can only switch a toggle on. The others in its Group go off through the
            // listener, so no command turns a toggle off directly.
            case "toggle" when Find<Toggle>(name) is Toggle toggle:
                toggle.isOn = true;
                return true;
            // A button that is not interactable is refused with a message instead of having its
            // listeners run.
            case "click" when Find<Button>(name) is Button button:
                if (button.interactable)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    output.WriteLine(name + " can't be clicked now.");
                }
                return true;
            // The invariant culture makes "1.75" parse on any machine locale. Only the height is
            // kept, and x and z are reset to 0. Camera.main is whichever camera Headset built
            // last, which in the exercise is the transform handed to DataInputManager.
            case "headset" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float height):
                Camera.main.transform.position = new Vector3(0, height, 0);
                return true;
            // Engine.Run rounds seconds to whole frames. With frames 1/60 s apart, "wait 0.5" runs
            // 30 frames, while "wait 0.005" rounds to 0 and runs nothing.
            case "wait" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                return true;
            case "show":
                roots.Where(root => root).ToList().ForEach(root => Print(root.transform, 0));
                return true;
            case "quit":
                return false;
            case "":
                return true;
        }
        // Reached by an unknown first word, a target that Find did not return, or a number that
        // failed to parse.
        output.WriteLine(Usage);
        return true;
    }

    /// <summary>
    /// Once the exercise is loaded, hands the results to the host as it does when the exercise closes,
    /// and prints each of them.
    /// </summary>
    public void Quit()
    {
        // Before the exercise there is no SaveManager to export from, so quitting from the menu
        // prints nothing.
        if (!exerciseLoaded)
        {
            return;
        }
        try
        {
            // A failing export is logged rather than thrown, so the results below are still
            // printed.
            SaveManager.instance.ExportData();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        // This flattens every module's parameters, module by module, in each dictionary's
        // enumeration order.
        foreach (CommunicationParameter result in SaveManager.instance.communicationManagerOutput.CommunicationModules.SelectMany(m => m.Parameters.Values))
        {
            // TrimEnd drops the trailing space when Suffix is empty: a value of 30 with no suffix
            // prints "Name: 30", not "Name: 30 ". Value is the text of the parameter's Text
            // component.
            output.WriteLine($"{result.Name["English"]}: {result.Value} {result.Suffix}".TrimEnd() + (result.Visible ? "" : " (hidden)"));
        }
    }

    /// <summary>
    /// The component of that name on screen, as a pointer would find it.
    /// </summary>
    public T Find<T>(string name) where T : Component =>
        roots.Where(root => root).SelectMany(root => Descendants(root.transform))
            .Where(t => t.gameObject.name == name && t.gameObject.activeInHierarchy)
            .Select(t => t.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// This walks the tree depth first, with each transform before its children. Find therefore
    /// takes the first match in root order and then tree order, and passes over any object of that
    /// name that lacks a T.
    /// </summary>
    private static IEnumerable<Transform> Descendants(Transform transform) =>
        new[] { transform }.Concat(transform.Cast<Transform>().SelectMany(Descendants));

    private void Print(Transform transform, int depth)
    {
        // This checks activeSelf rather than activeInHierarchy: an inactive object hides its whole
        // subtree, while the roots above it are already known to be printed.
        if (transform.gameObject.activeSelf)
        {
            // Each level indents by two spaces. Component descriptions follow in the order the
            // object holds its components; most components add nothing.
            output.WriteLine(new string(' ', 2 * depth) + transform.gameObject.name + string.Concat(transform.gameObject.GetComponents<Component>().Select(Describe)));
            foreach (Transform child in transform)
            {
                Print(child, depth + 1);
            }
        }
    }

    /// <summary>
    /// Examples: a slider at 2.5 of 1..5 gives " 2.5 of 1..5"; a white Text reading Next gives "
    /// \"Next\""; a disabled Image with sprite Icon gives " (off) Icon" plus its colour.
    /// </summary>
    private static string Describe(Component component) => component switch
    {
        Text text => $" \"{text.text}\"" + ColourName(text.color),
        Image image => (image.enabled ? "" : " (off)") + (image.sprite ? " " + image.sprite.name : "") + ColourName(image.color),
        RawImage raw => raw.texture ? $" {raw.texture.width}x{raw.texture.height} image" : "",
        InputField field => $" [{field.text}]",
        Slider slider => $" {slider.value:0.###} of {slider.minValue}..{slider.maxValue}",
        Toggle toggle => toggle.isOn ? " on" : " off",
        Button button => button.interactable ? "" : " (not interactable)",
        LineRenderer line => $" {line.positionCount} points",
        Camera camera => $" at {camera.transform.position.y:0.00} m",
        _ => ""
    };

    /// <summary>
    /// The name of the CustomColor field of that colour, with its alpha when that differs.
    /// </summary>
    private static string ColourName(Color colour)
    {
        // With no CustomColor.instance, as in the menu, no named colour is tried. Only r, g and b
        // are compared exactly, so the first Color field in reflection order with equal rgb wins;
        // (0.1, 0.5, 0.8, 0.5) prints " BlueSolvira alpha 0.5".
        foreach (FieldInfo field in CustomColor.instance ? typeof(CustomColor).GetFields().Where(f => f.FieldType == typeof(Color)) : new FieldInfo[0])
        {
            var named = (Color)field.GetValue(CustomColor.instance);
            if (named.r == colour.r && named.g == colour.g && named.b == colour.b)
            {
                return " " + field.Name + (named.a == colour.a ? "" : $" alpha {colour.a:0.##}");
            }
        }
        // Plain white prints nothing. Any other unmatched colour prints its four channels to two
        // decimals.
        return colour.Equals(Color.white) ? "" : $" rgba({colour.r:0.##}, {colour.g:0.##}, {colour.b:0.##}, {colour.a:0.##})";
    }
    #endregion

    #region Scene building
    private GameObject Root(string name, params Type[] types)
    {
        var root = new GameObject(name, types);
        // Starting inactive holds back each script's Awake and OnEnable until Activate, so they
        // run after this file has set their fields.
        root.SetActive(false);
        roots.Add(root);
        return root;
    }

    /// <summary>
    /// Children are not added to roots. They are reached through their parent and start active, so
    /// they wake together with their root.
    /// </summary>
    private static GameObject Child(string name, Component parent, params Type[] types)
    {
        var child = new GameObject(name, types);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Fills every empty field that holds a scene object with a child named after the field (arrays:
    /// Field[i]), and every empty sprite or clip with one named after the field.
    /// </summary>
    private static T Fill<T>(T owner) where T : Component
    {
        // The cast to object compares by reference rather than through Unity's operator.
        // Value-type fields box to non-null and are skipped, and so is any field already set by
        // hand before Fill.
        foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => (object)f.GetValue(owner) == null))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // GameObject fields get a bare child. Sprite and AudioClip fields get a loose named
            // asset outside the tree. Any other component type gets a child carrying that
            // component, filled in turn, so nested script fields get their own children.
            Object Make(string name)
            {
                if (type == typeof(GameObject))
                {
                    return Child(name, owner);
                }
                if (type == typeof(Sprite) || type == typeof(AudioClip))
                {
                    var asset = (Object)Activator.CreateInstance(type);
                    asset.name = name;
                    return asset;
                }
                Component component = Fill(Child(name, owner, type).GetComponent(type));
                (component as Slider)?.fillRect.gameObject.AddComponent<Image>();
                return component;
            }
            // Strings, curves and textures are left null. This is why UIManager's curves and the
            // RenderTextures are set by hand before their Fill calls.
            if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
                && type != typeof(Sprite) && type != typeof(AudioClip))
            {
                continue;
            }
            if (field.FieldType.IsArray)
            {
                // Example: each TrialFeedbackImage array gets five Images, named
                // TrialFeedbackImage[0] to TrialFeedbackImage[4]; the two tab arrays get two
                // entries and the condition arrays four.
                int length = field.Name switch { "ConditionPanels" or "OrderedConditions" => 4, "TabsToggles" or "TabsContent" => 2, _ => 5 };
                Array items = Array.CreateInstance(type, length);
                for (int i = 0; i < length; i++)
                {
                    // These bracketed names are the names that type, toggle and click commands
                    // use.
                    items.SetValue(Make($"{field.Name}[{i}]"), i);
                }
                field.SetValue(owner, items);
            }
            else
            {
                field.SetValue(owner, Make(field.Name));
            }
        }
        return owner;
    }

    /// <summary>
    /// Turning one toggle on turns the others off, then tells which is on.
    /// </summary>
    private static void Group(Toggle[] toggles, Action<int> selected)
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            // The for loop shares one variable across iterations. Without this copy every listener
            // would read toggles.Length and index past the array.
            int index = i;
            toggles[i].onValueChanged.AddListener(on =>
            {
                if (on)
                {
                    // The others go off first, and their listeners ignore false, so selected runs
                    // once per switch, with only the chosen toggle on.
                    toggles.Where(t => t != toggles[index]).ToList().ForEach(t => t.isOn = false);
                    selected(index);
                }
            });
        }
    }

    private Camera Headset()
    {
        // Each scene gets its own camera root, and Camera.main always points at the latest one.
        Camera.main = Root("Camera", typeof(Camera)).GetComponent<Camera>();
        return Camera.main;
    }

    /// <summary>
    /// Activates the new roots once every field is set, as when Unity loads a scene.
    /// </summary>
    private void Activate()
    {
        roots.Where(root => root).ToList().ForEach(root => root.SetActive(true));
    }

    private void BuildMenu()
    {
        Root("Variables").AddComponent<Variables>().TrialDuration = 10;
        Headset();
        // Fill gives TrialNumberToggles five toggles, so the Group below maps toggle 0 to trial
        // number 1 and toggle 4 to trial number 5, matching the slider's range.
        UIManagerMenu menu = Fill(Root("UIManagerMenu").AddComponent<UIManagerMenu>());
        menu.TrialNumberSliderGhost.minValue = 1;
        menu.TrialNumberSliderGhost.maxValue = 5;
        menu.TrialNumberSliderGhost.value = 3;
        // The auto-start script is handed the same StartButton the person clicks.
        Root("PatientManager_AutoStart_Menu", typeof(Image)).AddComponent<PatientManager_AutoStart_Menu>().startButton = menu.StartButton;
        Button calibrate = Root("CalibrateButton", typeof(Button)).GetComponent<Button>();

        menu.AgeInputfield.onEndEdit.AddListener(_ => menu.ClampAgeInputfield());
        menu.HeightInputfield.onEndEdit.AddListener(_ => menu.ClampHeightInputfield());
        Group(menu.TrialNumberToggles, i => menu.SetTrialNumber(i + 1));
        calibrate.onClick.AddListener(menu.CalibrateHeightFromCamera);
        // The inputs are read before the unload destroys the fields that hold them. The menu goes
        // before the exercise roots exist, so Find and show only see the new scene.
        menu.StartButton.onClick.AddListener(() =>
        {
            menu.SetAgeFromInputfield();
            menu.SetHeightFromInputfield();
            menu.SetDurationFromInputfield();
            Engine.UnloadScene(false);
            BuildExercise();
        });
        Activate();
    }

    private void BuildExercise()
    {
        // Set first so that Quit exports even if building the exercise fails partway.
        exerciseLoaded = true;
        Camera headset = Headset();
        CustomColor colours = Root("CustomColor").AddComponent<CustomColor>();
        // These rgb values are what ColourName matches to print colours by field name. The
        // three-argument Color gives an alpha of 1.
        colours.BlueSolvira = new Color(0.1f, 0.5f, 0.8f);
        colours.OrangeSolvira = new Color(1f, 0.6f, 0.1f);
        colours.DarkGreySolvira = new Color(0.3f, 0.3f, 0.3f);
        colours.GreySolvira = new Color(0.5f, 0.5f, 0.5f);
        colours.LightGreySolvira = new Color(0.8f, 0.8f, 0.8f);
        colours.WhiteBackgroundUI = new Color(0.95f, 0.95f, 0.95f);
        colours.BlueHighlightedUI = new Color(0.6f, 0.8f, 1f);
        colours.RedFallUI = new Color(0.9f, 0.2f, 0.2f);
        Fill(Root("IconsManager").AddComponent<IconsManager>());
        Fill(Root("AudioManager").AddComponent<AudioManager>());
        Fill(Root("BlackFilterManager").AddComponent<BlackFilterManager>());
        Root("DataInputManager").AddComponent<DataInputManager>().MainCamera = headset.transform;
        Root("DataOutputManager").AddComponent<DataOutputManager>();
        StatokinesigramDrawer drawer = Root("StatokinesigramDrawer").AddComponent<StatokinesigramDrawer>();
        // Fill skips textures, so the renderer target is set here, before Fill.
        drawer.StatokinesigramRenderer = new RenderTexture(1024, 1024, 24);
        Fill(drawer);
        Root("SequenceManager").AddComponent<SequenceManager>();
        LeftPanelUIManager leftPanel = Fill(Root("LeftPanelUIManager").AddComponent<LeftPanelUIManager>());
        // Four panels with five feedback images each get 20 Icon children in total.
        foreach (Image trialImage in leftPanel.ConditionPanels.SelectMany(panel => panel.TrialFeedbackImage))
        {
            Child("Icon", trialImage, typeof(Image));
        }

        UIManager ui = Root("UIManager").AddComponent<UIManager>();
        // Fill leaves AnimationCurve fields null. The countdown scales from 1.5 to 1 and fades
        // from alpha 1 to 0 between key times 0 and 1.
        ui.CountDownSizeOvertTime = new AnimationCurve(new Keyframe(0, 1.5f), new Keyframe(1, 1));
        ui.CountDownAlphaOvertTime = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        Fill(ui);
        // FallButton is a GameObject field, so it needs a Button before "click FallButton" can
        // find it.
        ui.FallButton.AddComponent<Button>().onClick.AddListener(() => SequenceManager.instance.SetFall());
        // Hidden objects are invisible to Find, so their buttons cannot be clicked until scene
        // code shows them.
        ui.FallButton.SetActive(false);
        ui.Countdown.gameObject.SetActive(false);
        ui.NotificationEndTrial.SetActive(false);
        ui.ResultsPanel.SetActive(false);
        // The notification script sits on the NotificationEndTrial object, so its filled children
        // hide and show with it.
        NotificationNextSequence notification = Fill(ui.NotificationEndTrial.AddComponent<NotificationNextSequence>());
        Child("Text", notification.NextButton, typeof(Text)).GetComponent<Text>().text = "Next";
        notification.NextButton.onClick.AddListener(() =>
        {
            ui.NotificationEndTrial.SetActive(false);
            SequenceManager.instance.StartTrial();
        });
        notification.RedoButton.AddComponent<Button>().onClick.AddListener(() =>
        {
            ui.NotificationEndTrial.SetActive(false);
            SequenceManager.instance.RestartTrial();
        });
        notification.FallButton.AddComponent<Button>().onClick.AddListener(() => SequenceManager.instance.ToggleFall());

        // Tab 0 is switched on before Group attaches listeners, so no TabsBehaviour call happens
        // during setup.
        ResultsPanelUI tabs = Fill(ui.ResultsPanel.AddComponent<ResultsPanelUI>());
        tabs.TabsToggles[0].isOn = true;
        Group(tabs.TabsToggles, _ => tabs.TabsBehaviour());
        ResultAnalysis analysis = Fill(tabs.TabsContent[0].AddComponent<ResultAnalysis>());
        // Names containing "Comparison" get a maximum of 50 and are checked first; other names
        // starting with "Opened" get 4, and all the rest get 10.
        foreach (FieldInfo field in typeof(ResultAnalysis).GetFields().Where(f => f.FieldType == typeof(Slider)))
        {
            ((Slider)field.GetValue(analysis)).maxValue = field.Name.Contains("Comparison") ? 50 : field.Name.StartsWith("Opened") ? 4 : 10;
        }
        ResultsStatokinesigram statokinesigrams = Fill(tabs.TabsContent[1].AddComponent<ResultsStatokinesigram>());
        foreach (ResultsStatokinesigramContainer container in statokinesigrams.OrderedConditions)
        {
            for (int trial = 0; trial < container.Trials.Length; trial++)
            {
                // Fill made these parts direct children of the container. Moving them under
                // Trials[trial] makes them show and hide with their trial. All five arrays have
                // five entries, so the index fits each of them.
                foreach (Component part in new Component[] { container.StatokinesigramContainers[trial], container.VelocityTexts[trial], container.DurationTexts[trial], container.FallIcon[trial].transform })
                {
                    part.transform.parent = container.Trials[trial].transform;
                }
            }
        }

        SaveManager save = Root("SaveManager").AddComponent<SaveManager>();
        save.AnalysisScreenshotRenderTexture = new RenderTexture(1024, 1024, 24);
        // The screenshot camera and canvas render off screen, so they are not among the shown roots.
        save.AnalysisScreenshotCamera = new GameObject("AnalysisScreenshotCamera").AddComponent<Camera>();
        save.AnalysisScreenshotCanvas = new GameObject("AnalysisScreenshotCanvas").AddComponent<Canvas>();
        // Set before Fill, which then only fills the SaveManager fields still empty.
        save.AnalysisContainer = tabs.TabsContent[0];
        save.StatokinesigramContainer = tabs.TabsContent[1];
        Fill(save);
        Root("StaticVR_Manager").AddComponent<StaticVR_Manager>();
        Fill(Root("SubPlatformPanel_UIManager").AddComponent<SubPlatformPanel_UIManager>());
        // The exercise auto-start drives the same Next button that starts each trial.
        Root("PatientManager_AutoStart_Exercice").AddComponent<PatientManager_AutoStart_Exercice>().startButton = notification.NextButton;
        Activate();
    }
    #endregion
}
