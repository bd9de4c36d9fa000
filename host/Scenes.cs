/*
 * Registers build callbacks for the Loading and Game scenes with the host player, and each
 * callback creates that scene's objects, components and serialized field values through the
 * helpers imported from Kit. Loading gets one canvas holding three hidden splash groups and a skip
 * button, all wired into its LoadingController. Game builds the prefabs first, then per-player
 * canvases, cameras and boards, then each manager on its own object, and ends with the wand event
 * system. Tag strings connect the two sides: the builder tags an object and writes the same tag
 * into the config of the manager that looks it up.
 */
using System.Collections.Generic;
using System.Linq;
using TiltFive;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameHost.Kit;
using WandButton = TiltFive.Input.WandButton;

namespace GameHost;

/// <summary>The two scenes as Unity loads them: objects made in the build callback get their fields before Awake.</summary>
internal static class Scenes
{
    public const string Loading = "Loading", Game = "Game";
    /// <summary>
    /// Each tag is both set on objects here and written into a manager's config string, and Show
    /// looks up MenuRootTag and HudTag too, so the values must stay identical on every side.
    /// </summary>
    public const string MenuRootTag = "MenuRoot", AnnouncerRootTag = "AnnouncerRoot", HudTag = "Hud";
    /// <summary>The Game scene's logo object, for the show command.</summary>
    public static GameObject Logo { get; private set; }

    /// <summary>
    /// Only this builder uses these two: it tags the VirtualCameras and Units objects and passes
    /// the same strings to GameManager and ArenaUnitsManager.
    /// </summary>
    private const string VirtualCamerasTag = "VirtualCameras", UnitsRootTag = "UnitsRoot";

    public static void Register()
    {
        HostPlayer.RegisterScene(Loading, BuildLoading);
        HostPlayer.RegisterScene(Game, BuildGame);
    }

    /// <summary>The splash canvas with the LoadingController, and the scene's EventSystem.</summary>
    private static void BuildLoading()
    {
        var canvas = Obj("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(LoadingController));
        // The three splashScreens entries line up by position with the three splash names in the
        // loop below, which fills splashScreens[i].canvasGroup, so a splash added in one place
        // needs a matching entry in the other.
        var loading = Json(canvas.GetComponent<LoadingController>(), "{assetsBundles:'Settings/AssetsBundles',scenesBundles:'Settings/ScenesBundles'," +
            "splashScreens:[{fadingDuration:0.5,durration:1.5},{fadingDuration:0.5,durration:1.5},{fadingDuration:0.5,durration:1.5}]}");
        foreach (var (splash, i) in new[] { "SplashTiltFive", "SplashStudio", "SplashGame" }.Select((s, i) => (s, i)))
        {
            // Each splash starts inactive and fully transparent, with alpha 0.
            var group = Inactive(UI(splash, canvas, typeof(CanvasGroup))).GetComponent<CanvasGroup>();
            group.alpha = 0;
            Set(loading, $"splashScreens[{i}].canvasGroup", group);
        }
        var skip = UI("Skip", canvas, typeof(Button)).GetComponent<Button>();
        // The skip button's click calls the controller's OnSkip method by name.
        Listen(skip.onClick, loading, "OnSkip");
        // Setting the EventSystem's first-selected field to the skip button means the button has
        // the selection from the start.
        Set(Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule)).GetComponent<EventSystem>(), "m_FirstSelected", skip.gameObject);
    }

    private static void BuildGame()
    {
        Prefabs prefabs;
        // The prefabs are built while the host's prefab scope is open, and the using block closes
        // that scope before any scene object is created.
        using (HostPlayer.PrefabScope()) prefabs = Prefabs.Build();

        // Players: menu root (Canvas, PlayerIdentifier, menu tag), announcer root, HUDs.
        var hudFields = new List<(string, object)>();
        for (int i = 0; i < 4; i++)
        {
            // The loop index is 0-based but PlayerIndex is i + 1. For i = 0, the names and
            // identifiers use player 1, while the hotkey components and the playerHuds slots keep
            // the 0-based i.
            var player = (PlayerIndex)(i + 1);
            var root = UI($"Player{i + 1}", null, typeof(Canvas), typeof(PlayerIdentifier));
            root.tag = MenuRootTag;
            Json(root.GetComponent<PlayerIdentifier>(), $"{{playerIndex:'{player}'}}");
            var announcer = UI("Announcer", root, typeof(PlayerIdentifier));
            announcer.tag = AnnouncerRootTag;
            Json(announcer.GetComponent<PlayerIdentifier>(), $"{{playerIndex:'{player}'}}");
            var hud = UI("Hud", root);
            hud.tag = HudTag;
            var controls = UI("Controls", hud);
            // Each of the seven bindings gets its own HotkeySpriteRendererComponent under
            // Controls, carrying the 0-based player index.
            foreach (var binding in new[] { "Move", "Aim", "Shoot", "Reload", "Melee", "Perks", "Pause" })
                Json(Obj(binding, controls, typeof(HotkeySpriteRendererComponent)).GetComponent<HotkeySpriteRendererComponent>(), $"{{bindingType:'{binding}',playerIndex:{i}}}");
            var game = UI("Game", hud);
            // The HUD references are only collected here and are applied at the end, after
            // HudManager exists.
            hudFields.Add(($"playerHuds[{i}].controlsHud", controls));
            hudFields.Add(($"playerHuds[{i}].gameHud", game));
            // For example, "Health" is lowered to the field playerHuds[i].health, and its value is
            // the IntTextWrapperComponent found by Value under the Game object.
            foreach (var value in new[] { "Health", "Ammo", "Level", "Score", "Money" })
                hudFields.Add(($"playerHuds[{i}].{value.ToLower()}", Value<IntTextWrapperComponent>(game, value)));
        }

        // Cameras and boards; the TiltFive manager; the virtual cameras' root.
        var tiltFive = Obj("TiltFiveManager2", null, typeof(TiltFiveManager2)).GetComponent<TiltFiveManager2>();
        var cameras = Manager<CamerasManager>();
        // The index selects the special cameras: index 0 is tagged MainCamera, and index 4
        // (onscreenCamera) gets OnscreenCameraLayers linked to the TiltFive manager. Each object
        // is named after the CamerasManager field it fills.
        foreach (var (field, i) in new[] { "tiltCamera", "secondPlayerCamera", "thirdPlayerCamera", "fourthPlayerCamera", "onscreenCamera" }.Select((f, i) => (f, i)))
        {
            var camera = Obj(field, null, typeof(Camera), typeof(GamePostEffect), typeof(PostBrightness), typeof(PostVignette));
            // Every camera starts at (0, 20, -10) and looks at the origin.
            camera.transform.position = new Vector3(0, 20, -10);
            camera.transform.LookAt(Vector3.zero);
            if (i == 0) camera.tag = "MainCamera";
            if (i == 4) camera.AddComponent<OnscreenCameraLayers>().TiltFiveManager2 = tiltFive;
            Set(cameras, field, camera.GetComponent<Camera>());
        }
        foreach (var field in new[] { "firstPlayerTiltGameBoard", "secondPlayerTiltGameBoard", "thirdPlayerTiltGameBoard", "fourthPlayerTiltGameBoard" })
            Set(cameras, field, Obj(field, null, typeof(GameBoard), typeof(TargetObjectFollower)).GetComponent<GameBoard>());
        // An empty object that GameManager finds through virtualCamerasRootTag.
        Obj("VirtualCameras").tag = VirtualCamerasTag;

        // Managers, each on its own object at the origin.
        var gameManager = Json(Manager<GameManager>(), "{virtualCamerasRootTag:'" + VirtualCamerasTag + "',floors:[{type:'Rings'},{type:'Stripes'},{type:'Dots'},{type:'Flat'}]," +
            "menuWaveConfig:{speed:10,amplitude:0.3,width:2,duration:4},menuWaveRepeatTime:3,controlsWaveConfig:{speed:12,amplitude:0.2,width:1.5,duration:3}," +
            "controlsWaveRepeatTime:5,menuMusicAudioClip:[{name:'music_menu',length:95}],gameMusicAudioClip:[{name:'music_game_1',length:140},{name:'music_game_2',length:160}]}");
        foreach (var (field, camera) in prefabs.VirtualCameras) Set(gameManager, field, camera);
        Set(gameManager, "targetGroupPrefab", prefabs.TargetGroup);

        // The menus are inactive templates in the scene, so their buttons can play the click through its AudioManager.
        var audio = Json(Manager<AudioManager>(), "{musicChannelsCount:2,soundSourcesCount:16}");
        var menus = GameHost.Menus.Build(Inactive(Obj("MenuTemplates")), audio);
        var menuManager = Json(Manager<MenuManager>(), $"{{menuRootTag:'{MenuRootTag}',menuOpendAtStart:'Main',NoZTestMaterial:'NoZTest'}}");
        // menuPrefabs is filled by position: entry i takes the key as its type and the value as
        // its menu object.
        foreach (var (menu, i) in menus.Select((m, i) => (m, i)))
        {
            Set(menuManager, $"menuPrefabs[{i}].type", menu.Key);
            Set(menuManager, $"menuPrefabs[{i}].menu", menu.Value);
        }

        Set(Json(Manager<AnnouncerManager>(), $"{{maxAnnouncementCount:3,announcerRootTag:'{AnnouncerRootTag}'}}"), "announcementPrefab", prefabs.Announcement);

        // Range(1, 4) writes playerIndex 1 to 4 into the JSON, while the loop below sets hudPrefab
        // on array slots 0 to 3, so slot 0 holds player 1.
        var perks = Json(Manager<PerksManager>(), "{perksControllers:[" + string.Join(",", Enumerable.Range(1, 4).Select(i =>
            $"{{config:'ScriptableObjects/PerksConfig',maxActivePerks:2,hudTag:'{HudTag}',playerIndex:{i}," +
            "activateAudioClip:{name:'perk_activate',length:1},deactivateAudioClip:{name:'perk_deactivate',length:1}}")) + "]}");
        for (int i = 0; i < 4; i++) Set(perks, $"perksControllers[{i}].hudPrefab", prefabs.PerksHud);

        var units = Json(Manager<ArenaUnitsManager>(), $"{{maxSpawnedUnits:5,maxUnitsToSpawn:2,spawnCooldown:8,fissureCooldown:10,unitsRootTag:'{UnitsRootTag}'," +
            "survivalWaveConfig:'ScriptableObjects/ArenaUnitsWavesSurvival',tdWaveConfig:'ScriptableObjects/ArenaUnitsWavesTd',coopWaveConfig:'ScriptableObjects/ArenaUnitsWavesCoop'," +
            "minKillUnitCooldownDuration:0.2,maxKillUnitCooldownDuration:0.6}");
        Set(units, "unitsPrefabs", prefabs.Units);
        // Empty object that ArenaUnitsManager finds through unitsRootTag.
        Obj("Units").tag = UnitsRootTag;

        Set(Json(Manager<HeroesManager>(), "{defaultHeroPositions:[{x:0,y:0},{x:1,y:0},{x:-1,y:0},{x:0,y:1}]," +
            "defaultCoopHeroPositions:[{x:-1,y:1},{x:1,y:1},{x:-1,y:-1},{x:1,y:-1}]}"), "heroPrefab", prefabs.Hero);
        var zombies = Manager<ZombiesManager>();
        Set(zombies, "zombiesPrefabs", prefabs.Zombies);
        Set(zombies, "rhinoPrefab", prefabs.Rhino);
        Json(Manager<ZombiesWavesManager>(), "{survivalWavesConfig:'ScriptableObjects/ZombiesWavesSurvival',tdWavesConfig:'ScriptableObjects/ZombiesWavesTd',coopWavesConfig:'ScriptableObjects/ZombiesWavesCoop'}");
        Set(Manager<BonusesManager>(), "bonusesPrefabs", prefabs.Bonuses);
        // Six spots evenly spaced around a circle of radius about 3: (2.6, 1.5) lies at distance
        // √(6.76 + 2.25) ≈ 3.0, the same as (0, 3).
        Json(Manager<ArsenalManager>(), "{pickupRadius:0.6,items:[{type:'Pistol',position:{x:0,y:3}},{type:'Shotgun',position:{x:2.6,y:1.5}},{type:'Uzi',position:{x:2.6,y:-1.5}}," +
            "{type:'Revolver',position:{x:0,y:-3}},{type:'Crossbow',position:{x:-2.6,y:-1.5}},{type:'M16',position:{x:-2.6,y:1.5}}]}");
        Set(Json(Manager<TdManager>(), "{config:'ScriptableObjects/TdConfig'}"), "turretPrefab", prefabs.Turret);
        Json(Manager<GameStatisticManager>(), "{config:'ScriptableObjects/GameStatisticConfig'}");
        var hudManager = Json(Manager<HudManager>(), "{pauseButtonName:'Pause',pauseWandButton:'T5'}");
        // Applies the HUD references collected during the player loop, now that HudManager exists.
        foreach (var (field, value) in hudFields) Set(hudManager, field, value);
        // Kept in a static property so Show can report whether the logo is active, and also handed
        // to LogoManager.
        Logo = Obj("Logo", null, typeof(SpriteRenderer));
        Logo.GetComponent<SpriteRenderer>().sprite = HostPlayer.Asset<Sprite>("Logo");
        Set(Manager<LogoManager>(), "logo", Logo);
        // Managers that need no config are still created, each on its own object named after its
        // type.
        Manager<SystemsManager>();
        Manager<ProjectilesManager>();
        Manager<HexManager>();
        Manager<EffectsManager>();
        Manager<GameEventsManager>();
        Manager<TiltFivePlayerMonitor>();

        // The event system: one module for all wands, one input per player.
        var eventSystem = Obj("EventSystem", null, typeof(TiltFiveEventSystem), typeof(TiltFiveInputModule));
        var module = eventSystem.GetComponent<TiltFiveInputModule>();
        (module.SubmitButtons, module.CancelButtons, module.UseWandTriggerSubmit) = (new[] { WandButton.A }, new[] { WandButton.B }, true);
        // One TiltFiveBaseInput child per player index 1 to 4, all under the single input module.
        for (int i = 1; i <= 4; i++)
        {
            var input = Obj($"Input{i}", eventSystem, typeof(TiltFiveBaseInput)).GetComponent<TiltFiveBaseInput>();
            (input.playerIndex, input.SubmitButtons, input.CancelButtons) = ((PlayerIndex)i, new[] { WandButton.A }, new[] { WandButton.B });
        }
    }

    /// <summary>
    /// The object is named after the type, so Manager&lt;HudManager&gt;() creates an object called
    /// "HudManager" holding that component.
    /// </summary>
    private static T Manager<T>() where T : Component => Obj(typeof(T).Name, null, typeof(T)).GetComponent<T>();
}
