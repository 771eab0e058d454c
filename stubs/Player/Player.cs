// Stand-in for the Unity player: builds the car viewer's scene in code (no engine scene file is
// written), loads it, and turns typed commands into clicks, drags, scrolls, touches and frames.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UIElements;

Player.LoadScene();
Console.WriteLine(Player.Commands);
// Frames run only while a wait, pinch or twofinger command lasts, not on their own as in the Unity
// player, so clicks, drags and scrolls typed one after another land with no frame between them.
for (string line; (line = Console.ReadLine()) != null && Player.Execute(line);) { }

public static class Player
{
    public const string Commands = "commands: click NAME, drag DX DY [left|middle], scroll DY, pinch PIXELS, twofinger DX DY, wait SECONDS, show, quit";
    /// <summary>
    /// Every frame here lasts exactly this long, whereas the Unity player's frame time varies from
    /// frame to frame.
    /// </summary>
    private const float FrameTime = 1 / 60f;
    private static readonly string[] Panels = { "ColorBallGroup", "ChangePosition", "WheelButtonGroup", "sceneButtons" };

    public static void LoadScene() => PlayerLoop.Load(BuildScene);

    // The scene the scripts expect, with the fields an editor would have set.
    private static void BuildScene()
    {
        new GameObject("Main").AddComponent<Main>();
        var managers = new GameObject("Managers");
        managers.AddComponent<UiManager>();
        managers.AddComponent<InteractionManager>();
        var cameraManager = managers.AddComponent<CameraManager>();
        var carManager = managers.AddComponent<CarManager>();
        var sceneManager = managers.AddComponent<SceneManager>();

        new GameObject("UI_MainMenu").AddComponent<UIDocument>().sourceAsset = "UI/MainMenu.uxml";
        var gameMenu = new GameObject("UI_GameMenu").AddComponent<UIDocument>();
        gameMenu.sourceAsset = "UI/GameMenu.uxml";
        gameMenu.panelSettings = new PanelSettings();

        new GameObject("Main Camera").tag = "MainCamera";
        cameraManager.cameraController = new GameObject("CameraController");
        cameraManager.cameraController.AddComponent<Rigidbody>();
        cameraManager.cameraController.transform.position = new Vector3(0, 1.84f, 4.23f);
        cameraManager.cameraTarget = new GameObject("CameraTarget");
        cameraManager.cameraTarget.transform.position = new Vector3(0, 0.3f, 0);
        cameraManager.viewPointRoot = new GameObject("ViewPoints").transform;
        Child(cameraManager.viewPointRoot, "seatPosition_driver", new Vector3(-0.35f, 1.1f, -0.1f), Quaternion.Euler(5, 0, 0));
        Child(cameraManager.viewPointRoot, "seatPosition_back", new Vector3(0.35f, 1.1f, -0.9f), Quaternion.Euler(5, 0, 0));
        Child(cameraManager.viewPointRoot, "outsidePosition_front", new Vector3(0, 1, 4), Quaternion.Euler(10, 180, 0));
        Child(cameraManager.viewPointRoot, "outsidePosition_left", new Vector3(-4, 1, 0), Quaternion.Euler(10, 90, 0));

        carManager.currentCar = new GameObject("Car").transform;
        foreach (var type in new[] { "Sport", "Classic" })
            foreach (var corner in new[] { "FL", "FR", "RL", "RR" })
                Child(carManager.currentCar, $"Wheel_{type}_{corner}", default, Quaternion.identity).gameObject.SetActive(type == "Classic");
        carManager.carBodyMaterial = new Material { name = "CarBody" };
        carManager.carColors.Add("Red", new Color(0.7f, 0.05f, 0.05f));
        carManager.carColors.Add("Silver", new Color(0.75f, 0.75f, 0.78f));
        carManager.carColors.Add("Black", new Color(0.02f, 0.02f, 0.02f));
        carManager.carBodyMaterial.SetColor("_MainColor", carManager.carColors.Get("Red"));
        carManager.wheelTypes.AddRange(new[] { "Sport", "Classic" });

        sceneManager.skyMaterial = new Material { name = "Sky" };
        sceneManager.groundMaterial = new Material { name = "Ground" };
        sceneManager.exteriorReflectionProbe = new GameObject("ExteriorProbe").AddComponent<ReflectionProbe>();
        sceneManager.interiorReflectionProbe = new GameObject("InteriorProbe").AddComponent<ReflectionProbe>();
        sceneManager.sun = new GameObject("Sun");
        for (int i = 1; i <= 3; i++)
        {
            // A blank placeholder for each background's sky art.
            var sky = new Cubemap { name = "Sky_" + i };
            sceneManager.backgroundDatas.Add("sceneButton_" + i, new backgroundData
            {
                cubemap = sky, exteriorCubemap = sky, interiorCubemap = sky, skyExposure = 1, groundModifyValue = 0.5f,
                skyColor = new Color(0.3f * i, 0.5f, 0.9f), groundColor = new Color(0.2f * i, 0.2f, 0.2f), sunRotation = new Vector3(50, 60 * i, 0),
            });
        }
    }

    private static Transform Child(Transform parent, string name, Vector3 position, Quaternion rotation)
    {
        var child = new GameObject(name).transform;
        child.parent = parent;
        child.position = position;
        child.rotation = rotation;
        return child;
    }

    // Runs one typed command; false when the player ends.
    public static bool Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.Length == 0 ? "" : words[0])
            {
                case "": break;
                case "click": Click(words[1]); break;
                case "drag": Pointer(new PointerEventData { delta = new Vector2(Number(words[1]), Number(words[2])), dragging = true, button = words.Length > 3 && words[3] == "middle" ? PointerEventData.InputButton.Middle : PointerEventData.InputButton.Left }); break;
                case "scroll": Pointer(new PointerEventData { scrollDelta = new Vector2(0, Number(words[1])) }); break;
                case "pinch": Touches(new Vector2(-Number(words[1]) / 20, 0), new Vector2(Number(words[1]) / 20, 0)); break;
                case "twofinger": Touches(new Vector2(Number(words[1]) / 10, Number(words[2]) / 10), new Vector2(Number(words[1]) / 10, Number(words[2]) / 10)); break;
                case "wait": Wait(Number(words[1])); break;
                case "show": Show(); break;
                case "quit": return false;
                default: Console.WriteLine(Commands); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException or FormatException)
        {
            Console.WriteLine(Commands);
        }
        return !PlayerLoop.quit;
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    private static void Click(string name)
    {
        // Elements are found by name, not by where a pointer is as in UI Toolkit, and the first
        // active document holding that name takes the click, in the order FindObjectsByType
        // returns them.
        foreach (var document in GameObject.FindObjectsByType<UIDocument>(FindObjectsSortMode.None))
        {
            var element = document.rootVisualElement.Q(name);
            if (element == null) continue;
            if (!element.Click()) Console.WriteLine(name + " is disabled");
            return;
        }
        Console.WriteLine("no UI element named " + name);
    }

    // A drag goes to the scene's drag handlers, anything else to its scroll handlers.
    private static void Pointer(PointerEventData data)
    {
        // Every active behaviour with a handler gets the event, without the raycast that Unity's
        // event system uses to pick the object under the pointer.
        foreach (var behaviour in GameObject.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None))
        {
            if (data.dragging && behaviour is IDragHandler dragHandler) dragHandler.OnDrag(data);
            if (!data.dragging && behaviour is IScrollHandler scrollHandler) scrollHandler.OnScroll(data);
        }
    }

    // Two fingers held for ten frames, each moving by its step a frame, then lifted.
    private static void Touches(Vector2 firstStep, Vector2 secondStep)
    {
        Touch first = new() { position = new Vector2(200, 400) }, second = new() { position = new Vector2(800, 400) };
        for (int i = 0; i < 10; i++)
        {
            first.deltaPosition = firstStep;
            first.position += firstStep;
            second.deltaPosition = secondStep;
            second.position += secondStep;
            Input.touches.Clear();
            Input.touches.Add(first);
            Input.touches.Add(second);
            PlayerLoop.Frame(FrameTime);
        }
        // The fingers vanish between frames, with no frame reporting them as ended as Unity would.
        Input.touches.Clear();
    }

    private static void Wait(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / FrameTime) && !PlayerLoop.quit; frame++)
            PlayerLoop.Frame(FrameTime);
    }

    // What a screen would show.
    private static void Show()
    {
        var ui = Main.GetManager<UiManager>();
        var game = ui.uiGameMenu.rootVisualElement;
        Console.WriteLine($"main menu {Enabled(ui.uiMainMenu.rootVisualElement)}, game menu {Enabled(game)}");
        foreach (var panel in Panels)
            Console.WriteLine($"  panel {panel} {Enabled(game.Q(panel))}");
        var camera = Main.GetManager<CameraManager>();
        var controller = camera.cameraController.transform;
        Console.WriteLine($"camera controller {controller.position} forward {controller.forward}, main camera {GameObject.FindGameObjectWithTag("MainCamera").transform.position}");
        Console.WriteLine($"camera target {camera.cameraTarget.transform.position}, autoRotate {camera.autoRotate}, view mode {camera.isCameraViewMode}");
        var carManager = Main.GetManager<CarManager>();
        var body = carManager.carBodyMaterial;
        Console.WriteLine($"body _MainColor {body.GetColor("_MainColor")} _ChangeColor {body.GetColor("_ChangeColor")} _ColorLerp {body.GetFloat("_ColorLerp").ToString("F2", CultureInfo.InvariantCulture)}");
        foreach (Transform wheel in carManager.currentCar)
            Console.WriteLine($"  {wheel.name} {(wheel.gameObject.activeSelf ? "shown" : "hidden")}, x angle {(2 * Math.Atan2(wheel.rotation.x, wheel.rotation.w) * 180 / Math.PI + 360) % 360:F0}");
        var scene = Main.GetManager<SceneManager>();
        Console.WriteLine($"sky _Tex {scene.skyMaterial.GetTexture("_Tex")?.name} _Tint {scene.skyMaterial.GetColor("_Tint")}, ground _Cubemap {scene.groundMaterial.GetTexture("_Cubemap")?.name} _Color {scene.groundMaterial.GetColor("_Color")}");
        Console.WriteLine($"reflection probes rendered: exterior {scene.exteriorReflectionProbe.renderCount}, interior {scene.interiorReflectionProbe.renderCount}");
    }

    private static string Enabled(VisualElement element) => element.enabledSelf ? "enabled" : "disabled";
}
