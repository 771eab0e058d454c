using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UIElements;

/// <summary>
/// Manage all UI stuff. 
/// Like changing buttons to be able to interact, when to do what, starting canvas everything
/// </summary>

public class UiManager : Manager
{
    // 3d object with the main menu ui attached and it is on the main menu ui layer in the camera renderer
    public UIDocument uiMainMenu;
    // 3d object with the game menu ui attached and it is on the game menu ui layer in the camera renderer
    public UIDocument uiGameMenu;

    ///////////////// Actions //////////////////
    public UnityAction startAction;
    public UnityAction optionsAction;
    public UnityAction exitAction;

    // change active
    public UnityAction mainMenuButtonAction;
    public UnityAction selectViewButtonAction;
    public UnityAction selectColorSwitchAction;
    public UnityAction selectWheelButtonAction;
    public UnityAction selectSceneButtonAction;

    // clicked on any color value
    public UnityAction<string> selectColorAction;
    // clicked on the view button
    public UnityAction<string> selectViewAction;
    // clicked on the wheel buttons
    public UnityAction<string> selectWheelAction;
    // clicked on the scene button
    public UnityAction<string> selectSceneAction;
    /////////////////////////////////////////////


    // list of every possible MainMenuButton choice (to assign when to do what)
    private List<Label> MainMenuButtons;
    // list of every possible GameMenuButton choice (to assign when to do what)
    private List<Button> GameMenuButtons;

    // find both ui elements
    private void Awake()
    {
        // Both objects are found by name and must exist and be active. Otherwise Find returns null
        // and the queries below throw.
        uiMainMenu = GameObject.Find("UI_MainMenu").GetComponent<UIDocument>();
        uiGameMenu = GameObject.Find("UI_GameMenu").GetComponent<UIDocument>();

        // get all main menu labels that act as buttons
        MainMenuButtons = uiMainMenu.rootVisualElement.Q("MainMenuButtonGroup").Query<Label>().ToList();
        // and get all game manu buttons
        GameMenuButtons = uiGameMenu.rootVisualElement.Query<Button>().ToList();

        // for all main menu buttons that are labels register the callback
        foreach (Label label in MainMenuButtons)
        {
            // Only labels inside "MainMenuButtonGroup" are wired. A label does something only if
            // its name matches a check in OnMainButtonClicked.
            label.RegisterCallback<ClickEvent>(OnMainButtonClicked);
        }
        // for all game menu buttons also... but they are buttons
        foreach (Button button in GameMenuButtons)
        {
            // Every Button in the game menu shares one handler that routes by name. A new button
            // needs a name that OnGameMenuButtonClicked matches.
            button.RegisterCallback<ClickEvent>(OnGameMenuButtonClicked);
        }
    }

    // register the different button action to do stuff
    private void Start()
    {
        // The click handlers call startAction, optionsAction and exitAction without a null check,
        // so each needs a handler before the first click.
        startAction += StartGame;
        optionsAction += () => { Debug.Log("options button clicked"); };
        exitAction += () => { Application.Quit(); };

        mainMenuButtonAction += MainMenuButtonCallback;

        // if clicked on the color button (active/inactive)
        selectColorSwitchAction += () =>
        {
            // Each click flips the panel's current state. This relies on all panels being disabled
            // further down in Start.
            uiGameMenu.rootVisualElement.Q("ColorBallGroup").SetEnabled(!uiGameMenu.rootVisualElement.Q("ColorBallGroup").enabledSelf);
        };
        selectWheelButtonAction += () =>
        {
            uiGameMenu.rootVisualElement.Q("WheelButtonGroup").SetEnabled(!uiGameMenu.rootVisualElement.Q("WheelButtonGroup").enabledSelf);
        };
        selectSceneButtonAction += () =>
        {
            uiGameMenu.rootVisualElement.Q("sceneButtons").SetEnabled(!uiGameMenu.rootVisualElement.Q("sceneButtons").enabledSelf);
        };

        // if clicked on the view button (active/inactive)
        selectViewButtonAction += () =>
        {
            // only when it was active and deactivated (aka. currently change view buttons are seen)
            if (uiGameMenu.rootVisualElement.Q("ChangePosition").enabledSelf)
            {
                // reset to begin (interior)
                Main.GetManager<CameraManager>().ResetCameraToBegin();
            }
            // enabledSelf is read before it is flipped. The camera reset therefore runs only on
            // the click that closes the position panel.
            uiGameMenu.rootVisualElement.Q("ChangePosition").SetEnabled(!uiGameMenu.rootVisualElement.Q("ChangePosition").enabledSelf);
        };


        // deactivate the buttons at the beginning
        uiGameMenu.rootVisualElement.Q("ColorBallGroup").SetEnabled(false);
        uiGameMenu.rootVisualElement.Q("ChangePosition").SetEnabled(false);
        uiGameMenu.rootVisualElement.Q("WheelButtonGroup").SetEnabled(false);
        uiGameMenu.rootVisualElement.Q("sceneButtons").SetEnabled(false);
        // The whole game menu stays disabled until StartGame enables it.
        uiGameMenu.rootVisualElement.SetEnabled(false);

        // A Button named "sceneButton_2" must exist, or found is null and the delayed call throws.
        // The tween's getter and setter do nothing; it serves only as a 0.1 second timer.
        Button found = uiGameMenu.rootVisualElement.Q<Button>("sceneButton_2");

        // change the scene after a delay because the main menu button blocks the raycast left over
        DOTween.To(() => 0, x => { }, 1, 0.1f).OnComplete(()=>{selectSceneAction?.Invoke(found.name); });
    }

    public void SetUiResolution(int width, int height)
    {
        // This changes only the game menu's panel settings.
        uiGameMenu.panelSettings.referenceResolution = new Vector2Int(width, height);
    }

    // deactivate the buttons on program end
    private void OnDisable()
    {
        // Unregisters the same handlers Awake registered. Awake must have run, or the lists are
        // null.
        foreach (Label btn in MainMenuButtons)
        {
            btn.UnregisterCallback<ClickEvent>(OnMainButtonClicked);
        }
        foreach (Button btn in GameMenuButtons)
        {
            btn.UnregisterCallback<ClickEvent>(OnGameMenuButtonClicked);
        }
    }

    /// <summary>
    /// Start game button action: Show Game titles that are visible when playing.
    /// </summary>
    private void StartGame()
    {
        // activate the ui (an change the screen to game)
        uiMainMenu.rootVisualElement.SetEnabled(false);
        // Enabling one root and disabling the other switches which menu responds to clicks.
        uiGameMenu.rootVisualElement.SetEnabled(true);
    }

    /// <summary>
    /// Reactivate main menu.
    /// </summary>
    private void MainMenuButtonCallback()
    {
        // if the main menu button got clicked than change ui to the main menu/deactivate all game ui
        if (Main.busyTime)
            return;

        // activate main menu ui
        uiMainMenu.rootVisualElement.SetEnabled(true);
        // deactive game ui
        uiGameMenu.rootVisualElement.SetEnabled(false);

        // instantly show the main menu camera state
        Main.GetManager<CameraManager>().SetCameraToCurrentState(true, true);
    }

    /// <summary>
    /// This function is instantly called when any clickevent happens on something tagged with MainMenuButton
    /// </summary>
    /// <param name="clickEvent"></param>
    private void OnMainButtonClicked(ClickEvent clickEvent)
    {
        // only when the game is not busy
        if (Main.busyTime)
            return;

        // get the label as the current target
        Label currentTarget = clickEvent.currentTarget as Label;

        // depending on the name do something
        if (currentTarget.name == "ExitLabel")
        {
            // These are independent checks, not else-if. Each label name matches at most one, so
            // one action runs.
            exitAction();
        }
        if (currentTarget.name == "OptionsLabel")
        {
            optionsAction();
        }
        if (currentTarget.name == "BeginLabel")
        {
            startAction();
        }
    }

    /// <summary>
    /// This function is instantly called when any clickevent happens on something tagged with GameMenuButton
    /// </summary>
    /// <param name="clickEvent"></param>
    private void OnGameMenuButtonClicked(ClickEvent clickEvent)
    {
        // only when the game is not busy
        if (Main.busyTime)
            return;

        // get the button as the current target
        Button currentTarget = clickEvent.currentTarget as Button;

        // depending on the name do something

        // main menu button
        if (currentTarget.name == "MainMenuButton")
        {
            mainMenuButtonAction();
        }

        // color button
        if (currentTarget.name == "SelectColorButton")
        {
            selectColorSwitchAction();
        }

        // view button
        if (currentTarget.name == "SelectViewButton")
        {
            selectViewButtonAction();
        }

        // wheel button
        if (currentTarget.name == "SelectWheelButton")
        {
            selectWheelButtonAction();
        }

        // Fixed names are compared exactly, while the prefixes below use Contains. A name matching
        // both kinds triggers both. selectColorAction and selectViewAction are invoked without a
        // null check, so they need a subscriber before the first such click.
        if (currentTarget.name == "SelectSceneButton")
        {
            selectSceneButtonAction();
        }


        // check if the name contains a color value
        if (currentTarget.name.Contains("ColorButton_"))
        {
            // invoke the color selection
            selectColorAction(currentTarget.name);
        }

        // check if the name contains a view value
        if (currentTarget.name.Contains("seatPosition_") || currentTarget.name.Contains("outsidePosition_"))
        {
            // invoke the view positions
            selectViewAction(currentTarget.name);
        }

        // check if the name contains a wheel value
        if (currentTarget.name.Contains("WheelButton_"))
        {
            // invoke the wheel selection
            selectWheelAction?.Invoke(currentTarget.name);
        }

        // check if the name contains a scene value
        if (currentTarget.name.Contains("sceneButton_"))
        {

            // invoke the scene behaviour
            selectSceneAction?.Invoke(currentTarget.name);
        }
    }

    private void Update()
    {

    }
}
