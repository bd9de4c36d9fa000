/*
 * Builds the Game scene's prefab objects in one pass and returns them in a Prefabs holder whose
 * public fields are the built components. Controllers are made by Config as bare objects whose
 * config fields come from JSON. The HUD, the announcement and the cameras get extra children,
 * animation tables or components. Every object is created without a parent.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using static GameHost.Kit;

namespace GameHost;

/// <summary>The Game scene's prefab assets; built inside a prefab scope, so nothing runs on them.</summary>
internal sealed class Prefabs
{
    public HeroController Hero;
    public BaseZombieController[] Zombies;
    public RhinoBossZombieController Rhino;
    public BaseArenaUnitController[] Units;
    public BonusController[] Bonuses;
    public TurretController Turret;
    public PerksHud PerksHud;
    public Announcement Announcement;
    public (string field, CinemachineVirtualCamera camera)[] VirtualCameras;
    public CinemachineTargetGroup TargetGroup;

    public static Prefabs Build()
    {
        // Names map straight into config paths: "Runner" becomes
        // "ScriptableObjects/Zombies/Runner" and "Mine" becomes
        // "ScriptableObjects/ArenaUnits/Mine". Each of the twelve cameras is kept with its field
        // name, and its object is named without "Prefab", as in "secondPlayerGameCameraTilt". Only
        // names containing "Tilt" also get a TargetObjectFollower.
        return new Prefabs
        {
            Hero = Config<HeroController>("Hero", "{config:'ScriptableObjects/HeroConfig',weaponsConfig:'ScriptableObjects/WeaponsConfig'}"),
            Zombies = new[] { "Walker", "Runner" }.Select(n => Config<BaseZombieController>(n, $"{{config:'ScriptableObjects/Zombies/{n}'}}")).ToArray(),
            Rhino = Config<RhinoBossZombieController>("Rhino", "{config:'ScriptableObjects/Zombies/Rhino'}"),
            Units = new[] { "Barrel", "Crate", "Car", "Mine" }.Select(n => Config<BaseArenaUnitController>(n, $"{{config:'ScriptableObjects/ArenaUnits/{n}'}}")).ToArray(),
            Bonuses = new[] { "HealthBox", "WeaponBox" }.Select(n => Config<BonusController>(n, $"{{config:'ScriptableObjects/Bonuses/{n}'}}")).ToArray(),
            Turret = Config<TurretController>("Turret", "{weaponsConfig:'ScriptableObjects/WeaponsConfig'}"),
            PerksHud = MakePerksHud(),
            Announcement = MakeAnnouncement(),
            VirtualCameras = new[] { "mainMenuTiltCameraPrefab", "mainMenuMonitorCameraPrefab", "controlsMenuTiltCameraPrefab", "controlsMenuMonitorCameraPrefab",
                    "firstPlayerGameCameraTiltPrefab", "firstPlayerGameCameraMonitorPrefab", "secondPlayerGameCameraTiltPrefab", "secondPlayerGameCameraMonitorPrefab",
                    "thirdPlayerGameCameraTiltPrefab", "thirdPlayerGameCameraMonitorPrefab", "fourthPlayerGameCameraTiltPrefab", "fourthPlayerGameCameraMonitorPrefab" }
                .Select(f => (f, Obj(f.Replace("Prefab", ""), null, f.Contains("Tilt") ? new[] { typeof(CinemachineVirtualCamera), typeof(TargetObjectFollower) } : new[] { typeof(CinemachineVirtualCamera) })
                    .GetComponent<CinemachineVirtualCamera>())).ToArray(),
            TargetGroup = Obj("TargetGroup", null, typeof(CinemachineTargetGroup)).GetComponent<CinemachineTargetGroup>(),
        };
    }

    /// <summary>
    /// Creates an unparented object with T and fills T from JSON; fields the JSON does not name
    /// keep their defaults.
    /// </summary>
    private static T Config<T>(string name, string json) where T : Component => Json(Obj(name, null, typeof(T)).GetComponent<T>(), json);

    /// <summary>Two panels of an icon above its faded copy.</summary>
    private static PerksHud MakePerksHud()
    {
        var hud = UI("PerksHud", null, typeof(PerksHud)).GetComponent<PerksHud>();
        for (int i = 0; i < 2; i++)
        {
            var panel = UI($"Panel{i + 1}", hud.gameObject);
            // Each "panel[i]." path grows the hud's panel array and fills the entry. IconFade is
            // added before Icon, and in uGUI a later sibling is drawn over an earlier one, so the
            // icon is drawn above the fade.
            Set(hud, $"panel[{i}].gameObject", panel);
            Set(hud, $"panel[{i}].iconFade", UI("IconFade", panel, typeof(Image)).GetComponent<Image>());
            Set(hud, $"panel[{i}].icon", UI("Icon", panel, typeof(Image)).GetComponent<Image>());
        }
        return hud;
    }

    /// <summary>Shows for 2 s (fading from 1.5 s); the Interrupt trigger cuts to a 0.5 s fade.</summary>
    private static Announcement MakeAnnouncement()
    {
        var announcement = UI("Announcement", null, typeof(Announcement)).GetComponent<Announcement>();
        // The Fade state fires both events, starting at 0 s, so an announcement cut short by
        // Interrupt still gets its fading start and finish calls.
        HostPlayer.SetAnimatorTable(announcement.GetComponent<Animator>(), new HostPlayer.AnimatorTable("Show")
            .State("Show", 2, events: new[] { (1.5f, "OnAnimationEventFadingStart"), (2f, "OnAnimationEventFadingFinish") })
            .State("Fade", 0.5f, events: new[] { (0f, "OnAnimationEventFadingStart"), (0.5f, "OnAnimationEventFadingFinish") })
            .Trigger("Interrupt", "Fade"));
        return announcement;
    }
}
