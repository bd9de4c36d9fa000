/*
 * Runs the game's flow through a StateMachine<GameState> whose None, Menu, Prepare, Started and
 * Finished states are all registered in Init. Init first builds four Cinemachine target groups
 * over the four heroes, then the menu, controls and per-player virtual cameras that follow them.
 * Each state then switches cameras on or off, sets group weights, spawns heroes, and resumes or
 * pauses the scene's managers. Update advances the machine only while Time.deltaTime is nonzero.
 * ClearGame resets those managers when Menu or Prepare is set up and when Finished is torn down.
 * Pause, Resume and TimeScale share the paused flag, and a repeating hex-wave coroutine runs
 * during Menu and Prepare.
 */
using System;
using System.Linq;
using UnityEngine;
using Cinemachine;
using CustomAttributes;
using VELTENOR.Entities;
using TiltFive;

public sealed class GameManager : SceneSingletonBehaviour<GameManager>
{
    [Header("Tags")]
    [SerializeField, TagAsString]
    private string virtualCamerasRootTag = "";

    [Header("Cinemachine Virtual Camera prefabs")]
    [SerializeField]
    private CinemachineVirtualCamera mainMenuTiltCameraPrefab;
    [SerializeField]
    private CinemachineVirtualCamera mainMenuMonitorCameraPrefab;
    [SerializeField]
    private CinemachineVirtualCamera controlsMenuTiltCameraPrefab;
    [SerializeField]
    private CinemachineVirtualCamera controlsMenuMonitorCameraPrefab;
    [SerializeField]
    private CinemachineVirtualCamera firstPlayerGameCameraTiltPrefab;
    [SerializeField]
    private CinemachineVirtualCamera firstPlayerGameCameraMonitorPrefab;
    [SerializeField]
    private CinemachineVirtualCamera secondPlayerGameCameraTiltPrefab;
    [SerializeField]
    private CinemachineVirtualCamera secondPlayerGameCameraMonitorPrefab;
    [SerializeField]
    private CinemachineVirtualCamera thirdPlayerGameCameraTiltPrefab;
    [SerializeField]
    private CinemachineVirtualCamera thirdPlayerGameCameraMonitorPrefab;
    [SerializeField]
    private CinemachineVirtualCamera fourthPlayerGameCameraTiltPrefab;
    [SerializeField]
    private CinemachineVirtualCamera fourthPlayerGameCameraMonitorPrefab;
    /// <summary>
    /// Init instantiates this four times, once per entry of targetGroups.
    /// </summary>
    [SerializeField]
    private CinemachineTargetGroup targetGroupPrefab;

    [Header("Floor config")]
    [SerializeField, Expand(true, false, new[] { "type" })]
    private HexDrawingTypeInfo[] floors;

    [Header("Wave configs")]
    [SerializeField]
    private HexWaveConfig menuWaveConfig;
    [SerializeField]
    private float menuWaveRepeatTime;
    [SerializeField]
    private HexWaveConfig controlsWaveConfig;
    [SerializeField]
    private float controlsWaveRepeatTime;

    [Header("Music")]
    [SerializeField]
    private AudioClip[] menuMusicAudioClip;
    [SerializeField]
    private AudioClip[] gameMusicAudioClip;

    /// <summary>
    /// Init instantiates all of these inactive under the virtual cameras root, and each state turns
    /// on only the ones it uses.
    /// </summary>
    private CinemachineVirtualCamera mainMenuTiltCamera;
    private CinemachineVirtualCamera mainMenuMonitorCamera;
    private CinemachineVirtualCamera controlsMenuTiltCamera;
    private CinemachineVirtualCamera controlsMenuMonitorCamera;
    private CinemachineVirtualCamera firstPlayerGameTiltCamera;
    private CinemachineVirtualCamera firstPlayerGameMonitorCamera;
    private CinemachineVirtualCamera secondPlayerGameTiltCamera;
    private CinemachineVirtualCamera secondPlayerGameMonitorCamera;
    private CinemachineVirtualCamera thirdPlayerGameTiltCamera;
    private CinemachineVirtualCamera thirdPlayerGameMonitorCamera;
    private CinemachineVirtualCamera fourthPlayerGameTiltCamera;
    private CinemachineVirtualCamera fourthPlayerGameMonitorCamera;

    /// <summary>
    /// One group per player index. Each group has four target slots, one per hero index, and its
    /// weights decide which heroes it frames.
    /// </summary>
    private CinemachineTargetGroup[] targetGroups = new CinemachineTargetGroup[4];
    /// <summary>
    /// Group 0 is the one the menu, controls and game tilt cameras follow.
    /// </summary>
    public CinemachineTargetGroup FirstCameraTargetGroup => targetGroups[0];

    private StateMachine<GameState> stateMachine = new StateMachine<GameState>();

    /// <summary>
    /// Set when Prepare is set up: coopPlayerCount in Coop mode, otherwise 1. The Prepare and
    /// Started loops stop at this count, so hero slots at or above it keep weight 0.
    /// </summary>
    private uint heroesCount = 1;
    /// <summary>
    /// Read only when Prepare is set up. It indexes the four target slots of each group, so it must
    /// stay between 1 and 4.
    /// </summary>
    public uint coopPlayerCount = 2;

    /// <summary>
    /// Requested game speed, kept apart from Time.timeScale so that Pause can set the engine's
    /// scale to 0 and Resume can bring this value back.
    /// </summary>
    private float timeScale = 1.0f;

    protected override void Init()
    {
        // The groups are filled before any camera is created, because every camera's Follow and
        // LookAt point at a group transform.
        var virtualCamerasTransform = GameObject.FindGameObjectWithTag(virtualCamerasRootTag).transform;
        for (int i = 0; i < targetGroups.Length; i++)
        {
            targetGroups[i] = Instantiate(targetGroupPrefab, virtualCamerasTransform, false);
            // All four slots are filled from HeroesManager.GetHero(j) and its transform is read
            // directly, so heroes 0 to 3 must be retrievable when Init runs. With weight 0,
            // Cinemachine leaves a target out of the group's framing.
            targetGroups[i].m_Targets = new CinemachineTargetGroup.Target[4];
            for (int j = 0; j < 4; j++)
            {
                HeroController hero = SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(j);
                targetGroups[i].m_Targets[j].target = hero.transform;
                targetGroups[i].m_Targets[j].radius = hero.Config.Radius;
                targetGroups[i].m_Targets[j].weight = 0;
            }
        }

        // The menu tilt camera's follower tracks Camera.main, so a camera tagged MainCamera must
        // exist at this point.
        mainMenuTiltCamera = Instantiate(mainMenuTiltCameraPrefab, virtualCamerasTransform, false);
        mainMenuTiltCamera.gameObject.SetActive(false);
        mainMenuTiltCamera.Follow = targetGroups[0].transform;
        mainMenuTiltCamera.LookAt = targetGroups[0].transform;
        mainMenuTiltCamera.GetComponent<TargetObjectFollower>().target = Camera.main.transform;

        mainMenuMonitorCamera = Instantiate(mainMenuMonitorCameraPrefab, virtualCamerasTransform, false);
        mainMenuMonitorCamera.gameObject.SetActive(false);
        mainMenuMonitorCamera.Follow = targetGroups[0].transform;
        mainMenuMonitorCamera.LookAt = targetGroups[0].transform;

        controlsMenuTiltCamera = Instantiate(controlsMenuTiltCameraPrefab, virtualCamerasTransform, false);
        controlsMenuTiltCamera.gameObject.SetActive(false);
        controlsMenuTiltCamera.Follow = targetGroups[0].transform;
        controlsMenuTiltCamera.LookAt = targetGroups[0].transform;
        controlsMenuTiltCamera.GetComponent<TargetObjectFollower>().target = Camera.main.transform;

        controlsMenuMonitorCamera = Instantiate(controlsMenuMonitorCameraPrefab, virtualCamerasTransform, false);
        controlsMenuMonitorCamera.gameObject.SetActive(false);
        controlsMenuMonitorCamera.Follow = targetGroups[0].transform;
        controlsMenuMonitorCamera.LookAt = targetGroups[0].transform;

        // Each tilt camera is placed on group 0 by InitializeGameTiltCamera. Each monitor camera
        // gets its own player's group, so spectating player k frames hero k.
        firstPlayerGameTiltCamera = InitializeGameTiltCamera(firstPlayerGameCameraTiltPrefab, virtualCamerasTransform);
        firstPlayerGameMonitorCamera = InitializeGameMonitorCamera(firstPlayerGameCameraMonitorPrefab, virtualCamerasTransform, targetGroups[0]);

        secondPlayerGameTiltCamera = InitializeGameTiltCamera(secondPlayerGameCameraTiltPrefab, virtualCamerasTransform);
        secondPlayerGameMonitorCamera = InitializeGameMonitorCamera(secondPlayerGameCameraMonitorPrefab, virtualCamerasTransform, targetGroups[1]);

        thirdPlayerGameTiltCamera = InitializeGameTiltCamera(thirdPlayerGameCameraTiltPrefab, virtualCamerasTransform);
        thirdPlayerGameMonitorCamera = InitializeGameMonitorCamera(thirdPlayerGameCameraMonitorPrefab, virtualCamerasTransform, targetGroups[2]);

        fourthPlayerGameTiltCamera = InitializeGameTiltCamera(fourthPlayerGameCameraTiltPrefab, virtualCamerasTransform);
        fourthPlayerGameMonitorCamera = InitializeGameMonitorCamera(fourthPlayerGameCameraMonitorPrefab, virtualCamerasTransform, targetGroups[3]);

        // The tilt game boards are optional. Each one that is set follows its own player's group.
        if (SceneSingletonBehaviour<CamerasManager>.Instance.firstPlayerTiltGameBoard != null)
        {
            SceneSingletonBehaviour<CamerasManager>.Instance.firstPlayerTiltGameBoard.GetComponent<TargetObjectFollower>().target = targetGroups[0].transform;
        }

        if (SceneSingletonBehaviour<CamerasManager>.Instance.secondPlayerTiltGameBoard != null)
        {
            SceneSingletonBehaviour<CamerasManager>.Instance.secondPlayerTiltGameBoard.GetComponent<TargetObjectFollower>().target = targetGroups[1].transform;
        }

        if (SceneSingletonBehaviour<CamerasManager>.Instance.thirdPlayerTiltGameBoard != null)
        {
            SceneSingletonBehaviour<CamerasManager>.Instance.thirdPlayerTiltGameBoard.GetComponent<TargetObjectFollower>().target = targetGroups[2].transform;
        }

        if (SceneSingletonBehaviour<CamerasManager>.Instance.fourthPlayerTiltGameBoard != null)
        {
            SceneSingletonBehaviour<CamerasManager>.Instance.fourthPlayerTiltGameBoard.GetComponent<TargetObjectFollower>().target = targetGroups[3].transform;
        }

        // None
        stateMachine.AddState(GameState.None, null, null, null, null);
        // The machine starts in None, which is one of the two states in which the CurrentGameMode
        // setter accepts a change.
        stateMachine.CurrentState = GameState.None;
        stateMachine.AddState
        (
            GameState.None,
            null, null, null,
            () => CurrentGameState == GameState.None
        );

        // Menu
        stateMachine.AddState
        (
            GameState.Menu,
            () =>
            {
                // ClearGame runs before the wave starts. If Menu is entered while a wave is
                // already repeating, StartRepeatingWave returns early and that wave keeps running.
                ClearGame();
                StartRepeatingWave(Vector3.zero, ref menuWaveConfig, menuWaveRepeatTime);
                // All four heroes are removed and every slot is zeroed. Then only hero 0 is
                // respawned, non-interactive, at its default position, and it gets weight 1 in
                // every group, so every camera frames that single hero.
                for (int i = 0; i < 4; i++)
                {
                    SceneSingletonBehaviour<HeroesManager>.Instance.DestroyHero(i);
                    targetGroups[0].m_Targets[i].weight = 0;
                    targetGroups[1].m_Targets[i].weight = 0;
                    targetGroups[2].m_Targets[i].weight = 0;
                    targetGroups[3].m_Targets[i].weight = 0;
                }
                SceneSingletonBehaviour<HeroesManager>.Instance.InstantiateHero(0, SceneSingletonBehaviour<HeroesManager>.Instance.GetDefaultHeroPosition(0)).CurrentAction = HeroAction.NonInteractive;
                targetGroups[0].m_Targets[0].weight = 1;
                targetGroups[1].m_Targets[0].weight = 1;
                targetGroups[2].m_Targets[0].weight = 1;
                targetGroups[3].m_Targets[0].weight = 1;

                // Only the two main-menu cameras stay active. The controls and game cameras are
                // switched off in case Menu is entered from another state.
                mainMenuTiltCamera.gameObject.SetActive(true);
                mainMenuMonitorCamera.gameObject.SetActive(true);
                controlsMenuTiltCamera.gameObject.SetActive(false);
                controlsMenuMonitorCamera.gameObject.SetActive(false);
                firstPlayerGameTiltCamera.gameObject.SetActive(false);
                firstPlayerGameMonitorCamera.gameObject.SetActive(false);
                secondPlayerGameTiltCamera.gameObject.SetActive(false);
                secondPlayerGameMonitorCamera.gameObject.SetActive(false);
                thirdPlayerGameTiltCamera.gameObject.SetActive(false);
                thirdPlayerGameMonitorCamera.gameObject.SetActive(false);
                fourthPlayerGameTiltCamera.gameObject.SetActive(false);
                fourthPlayerGameMonitorCamera.gameObject.SetActive(false);

                SceneSingletonBehaviour<LogoManager>.Instance.PrepareToStart();
                // ClearGame starts menu music only when index 0 is silent. Here the music is
                // always stopped and restarted with a freshly picked random clip.
                SceneSingletonBehaviour<AudioManager>.Instance.StopAllMusic();
                SceneSingletonBehaviour<AudioManager>.Instance.PlayMusic(0, MenuMusicAudioClip, 0f, true);

                // Pads are disconnected from the highest index down to 1, so only pad 0 is left.
                // With one pad or none, the loop body never runs.
                for (int i = AutoSingletonBehaviour<PadsManager>.Instance.Service.PadsCount - 1; i >= 1; i--)
                {
                    AutoSingletonBehaviour<PadsManager>.Instance.Service.DisconnectPad(i);
                }
            },
            null,
            () =>
            {
                // Clearing the coroutine handle here lets Prepare start its controls wave, because
                // StartRepeatingWave returns early while coRepeatWave is set.
                StopRepeatingWave();
            },
            () => stateMachine.CurrentState != GameState.Menu
        );

        // Prepare
        stateMachine.AddState
        (
            GameState.Prepare,
            () =>
            {
                // Menus are closed and the controls wave takes the place of the menu wave before
                // the heroes are rebuilt.
                ClearGame();
                SceneSingletonBehaviour<MenuManager>.Instance.CloseAll();
                StartRepeatingWave(Vector3.zero, ref controlsWaveConfig, controlsWaveRepeatTime);
                SceneSingletonBehaviour<LogoManager>.Instance.PrepareToFinish();

                for (int i = 0; i < 4; i++)
                {
                    SceneSingletonBehaviour<HeroesManager>.Instance.DestroyHero(i);
                    targetGroups[0].m_Targets[i].weight = 0;
                    targetGroups[1].m_Targets[i].weight = 0;
                    targetGroups[2].m_Targets[i].weight = 0;
                    targetGroups[3].m_Targets[i].weight = 0;
                }

                // Example: in Coop mode with coopPlayerCount 2, heroesCount becomes 2 and heroes 0
                // and 1 are spawned. In any other mode it is 1 and only hero 0 is spawned.
                heroesCount = CurrentGameMode == ModeType.Coop ? coopPlayerCount : 1;
                // The cast maps the count onto PlayerIndex, so monitoring runs from
                // PlayerIndex.One up to the index whose value equals heroesCount.
                for (PlayerIndex i = PlayerIndex.One; i <= (PlayerIndex)heroesCount; i++)
                {
                    SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.MonitorPlayer(i);
                }

                for (int i = 0; i < heroesCount; i++)
                {
                    // Coop heroes spawn at the coop default positions, and all other modes use the
                    // regular default positions.
                    var hero = SceneSingletonBehaviour<HeroesManager>.Instance.InstantiateHero(i, CurrentGameMode == ModeType.Coop ? SceneSingletonBehaviour<HeroesManager>.Instance.GetDefaultCoopHeroPosition(i) : SceneSingletonBehaviour<HeroesManager>.Instance.GetDefaultHeroPosition(i));
                    // Heroes start unable to aim or move. Moving is turned back on by the delayed
                    // call below, and aiming only when Started is set up. Only Coop heroes can be
                    // resurrected.
                    hero.AimingEnabled = false;
                    hero.MovingEnabled = false;
                    hero.CurrentAction = HeroAction.Idle;
                    hero.ResurrectEnabled = CurrentGameMode == ModeType.Coop;

                    // Each spawned hero gets weight 1 in all four groups, so during Prepare every
                    // camera frames all the active heroes together.
                    targetGroups[0].m_Targets[i].weight = 1;
                    targetGroups[1].m_Targets[i].weight = 1;
                    targetGroups[2].m_Targets[i].weight = 1;
                    targetGroups[3].m_Targets[i].weight = 1;
                }

                // Movement is enabled after a 0.1 delay rather than at once. The loop reads
                // heroesCount when the delayed call fires.
                this.Invoke(() =>
                {
                    for (int i = 0; i < heroesCount; i++)
                    {
                        SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(i).MovingEnabled = true;
                    }
                },
                0.1f);

                // Only the two controls cameras stay active during Prepare.
                controlsMenuTiltCamera.gameObject.SetActive(true);
                controlsMenuMonitorCamera.gameObject.SetActive(true);
                mainMenuTiltCamera.gameObject.SetActive(false);
                mainMenuMonitorCamera.gameObject.SetActive(false);
                firstPlayerGameTiltCamera.gameObject.SetActive(false);
                firstPlayerGameMonitorCamera.gameObject.SetActive(false);
                secondPlayerGameTiltCamera.gameObject.SetActive(false);
                secondPlayerGameMonitorCamera.gameObject.SetActive(false);
                thirdPlayerGameTiltCamera.gameObject.SetActive(false);
                thirdPlayerGameMonitorCamera.gameObject.SetActive(false);
                fourthPlayerGameTiltCamera.gameObject.SetActive(false);
                fourthPlayerGameMonitorCamera.gameObject.SetActive(false);

                // The arsenal is started here and finished in Prepare's teardown. The controls HUD
                // is shown until Started hides it.
                SceneSingletonBehaviour<ArsenalManager>.Instance.StartArsenal();
                SceneSingletonBehaviour<HudManager>.Instance.Resume();
                SceneSingletonBehaviour<HudManager>.Instance.ShowControlsHud();

                // Pads are requested only when the connected count differs from heroesCount, and
                // the completion callback does nothing.
                if (AutoSingletonBehaviour<PadsManager>.Instance.Service.PadsCount != heroesCount)
                {
                    AutoSingletonBehaviour<PadsManager>.Instance.Service.RequestPads((int)heroesCount, () => { });
                }
            },
            () =>
            {
                // This second Prepare delegate checks whether every alive player hero holds a
                // weapon and, in Td mode, stands outside the bunker. When both hold, it moves the
                // game to Started.
                var allHeroesArmed = true;
                var allHeroesAwayFromSpawn = true;
                // In Td mode the limit is (floor(radius) + 0.514)². Example: bunker radius 3.7
                // gives 3.514², about 12.35, so a hero at XZ (3, 2) with 13 passes. In other modes
                // the limit is -1, which any squared length exceeds, so only weapons count.
                var outsideRadiusSqrMag = CurrentGameMode == ModeType.Td
                    ? Mathf.Pow(Mathf.Floor(SceneSingletonBehaviour<TdManager>.Instance.Bunker.Radius) + 0.514f, 2)
                    : -1.0f;

                foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
                {
                    // With no alive heroes, both stay true and the round starts.
                    allHeroesArmed &= hero.GetWeapon() != null;
                    // The distance is measured on the XZ plane of the hero's local position, so it
                    // is relative to the hero's parent and not to world space.
                    allHeroesAwayFromSpawn &= MathTools.XZ(hero.transform.localPosition).sqrMagnitude > outsideRadiusSqrMag;
                }

                if (allHeroesArmed && allHeroesAwayFromSpawn)
                {
                    // Writing CurrentGameState goes straight to the state machine, which switches
                    // to Started.
                    CurrentGameState = GameState.Started;
                }
            },
            () =>
            {
                // Prepare's teardown stops the controls wave and closes the arsenal that Prepare's
                // set-up started.
                StopRepeatingWave();
                SceneSingletonBehaviour<ArsenalManager>.Instance.FinishArsenal();
            },
            null
        );

        // Started
        Func<bool> IsGameFinished = null;
        // IsGameFinished is captured by all of Started's delegates. It is assigned in the set-up's
        // switch, and the other two delegates call it, so they rely on the set-up having handled
        // the current mode.
        stateMachine.AddState
        (
            GameState.Started,
            () =>
            {
                for (int i = 0; i < heroesCount; i++)
                {
                    // Group k keeps weight 1 only on hero k. Example with heroesCount 2: group 0
                    // is [1,0,0,0], group 1 is [0,1,0,0], and groups 2 and 3 are all 0. With one
                    // hero, only slot 0 is written.
                    targetGroups[0].m_Targets[i].weight = i == 0 ? 1 : 0;
                    targetGroups[1].m_Targets[i].weight = i == 1 ? 1 : 0;
                    targetGroups[2].m_Targets[i].weight = i == 2 ? 1 : 0;
                    targetGroups[3].m_Targets[i].weight = i == 3 ? 1 : 0;
                }

                // Outside Coop mode, the first monitor camera is always shown. In Coop mode, only
                // the spectated player's monitor camera is active, while the tilt cameras of
                // players two to four are active however many heroes were spawned.
                var spectatedPlayer = TiltFiveManager2.Instance.spectatorSettings.spectatedPlayer;

                firstPlayerGameTiltCamera.gameObject.SetActive(true);
                firstPlayerGameMonitorCamera.gameObject.SetActive(CurrentGameMode != ModeType.Coop || spectatedPlayer == PlayerIndex.One);
                secondPlayerGameTiltCamera.gameObject.SetActive(CurrentGameMode == ModeType.Coop);
                secondPlayerGameMonitorCamera.gameObject.SetActive(CurrentGameMode == ModeType.Coop && spectatedPlayer == PlayerIndex.Two);
                thirdPlayerGameTiltCamera.gameObject.SetActive(CurrentGameMode == ModeType.Coop);
                thirdPlayerGameMonitorCamera.gameObject.SetActive(CurrentGameMode == ModeType.Coop && spectatedPlayer == PlayerIndex.Three);
                fourthPlayerGameTiltCamera.gameObject.SetActive(CurrentGameMode == ModeType.Coop);
                fourthPlayerGameMonitorCamera.gameObject.SetActive(CurrentGameMode == ModeType.Coop && spectatedPlayer == PlayerIndex.Four);
                mainMenuTiltCamera.gameObject.SetActive(false);
                mainMenuMonitorCamera.gameObject.SetActive(false);
                controlsMenuTiltCamera.gameObject.SetActive(false);
                controlsMenuMonitorCamera.gameObject.SetActive(false);

                // Aiming, which was disabled in Prepare, is turned on for every alive player hero.
                foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
                {
                    hero.AimingEnabled = true;
                }

                // The managers that ClearGame reset and paused are resumed here, and the automatic
                // zombie waves start.
                SceneSingletonBehaviour<AnnouncerManager>.Instance.Resume();
                SceneSingletonBehaviour<HudManager>.Instance.HideControlsHud();
                SceneSingletonBehaviour<HudManager>.Instance.ShowGameHud();
                SceneSingletonBehaviour<EffectsManager>.Instance.Resume();
                SceneSingletonBehaviour<ZombiesWavesManager>.Instance.Resume();
                SceneSingletonBehaviour<BonusesManager>.Instance.Resume();
                SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Resume();
                SceneSingletonBehaviour<PerksManager>.Instance.Resume();
                SceneSingletonBehaviour<GameEventsManager>.Instance.Resume();
                SceneSingletonBehaviour<GameStatisticManager>.Instance.Resume();
                SceneSingletonBehaviour<ZombiesWavesManager>.Instance.StarAutoWave();
                SceneSingletonBehaviour<ArsenalManager>.Instance.Resume();

                SceneSingletonBehaviour<AudioManager>.Instance.StopAllMusic();
                SceneSingletonBehaviour<AudioManager>.Instance.PlayMusic(0, GameMusicAudioClip, 2, true);

                SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Resume();

                // The mode sets the zombies' target and the finish test. Survival ends when
                // exactly one player hero is dead, Coop when the dead count equals heroesCount,
                // and Td when the bunker is no longer alive.
                switch (CurrentGameMode)
                {
                    case ModeType.Survival:
                        SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.TargetType = ZombieTargetType.Heroes;
                        IsGameFinished = () => SceneSingletonBehaviour<HeroesManager>.Instance.DeadPlayerHeroes.Count() == 1;
                        break;
                    case ModeType.Coop:
                        SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.TargetType = ZombieTargetType.Heroes;
                        IsGameFinished = () =>
                        {
                            // DeadPlayerHeroes is counted by enumerating it, and the total is
                            // compared with heroesCount, so Coop ends only when every spawned hero
                            // is dead at once.
                            int deadCount = 0;
                            foreach (var item in SceneSingletonBehaviour<HeroesManager>.Instance.DeadPlayerHeroes)
                            {
                                deadCount++;
                            }
                            return deadCount == heroesCount;
                        };
                        break;
                    case ModeType.Td:
                        // The bunker is given hero 0's state info, and the null-conditional passes
                        // null when GetHero(0) returns null.
                        SceneSingletonBehaviour<TdManager>.Instance.InstantiateBunker(SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0)?.HeroStateInfo);
                        SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.TargetType = ZombieTargetType.Bunker;
                        IsGameFinished = () => !SceneSingletonBehaviour<TdManager>.Instance.Bunker.IsAlive;
                        break;
                }
            },
            () =>
            {
                // Once the mode's finish test is true, the machine moves to Finished and the
                // delegate returns without doing anything else.
                if (IsGameFinished())
                {
                    stateMachine.CurrentState = GameState.Finished;
                    return;
                }
            },
            () =>
            {
                // SaveTools.Save runs only when Started is left while the finish test is still
                // false. A finished round skips this save, and Finished saves statistics instead.
                if (!IsGameFinished())
                {
                    SaveTools.Save();
                }

                SceneSingletonBehaviour<AudioManager>.Instance.StopAllSound();
            },
            () => stateMachine.CurrentState == GameState.Prepare
        );

        // Finished
        stateMachine.AddState
        (
            GameState.Finished,
            () =>
            {
                // On finishing, the same managers that Started resumed are paused, and the HUD and
                // announcer are also reset. HexManager is paused too, and Finished's teardown
                // resumes it.
                SceneSingletonBehaviour<HudManager>.Instance.Pause();
                SceneSingletonBehaviour<HudManager>.Instance.Reset();
                SceneSingletonBehaviour<AnnouncerManager>.Instance.Pause();
                SceneSingletonBehaviour<AnnouncerManager>.Instance.Reset();
                SceneSingletonBehaviour<EffectsManager>.Instance.Pause();
                SceneSingletonBehaviour<HexManager>.Instance.Pause();
                SceneSingletonBehaviour<ZombiesWavesManager>.Instance.Pause();
                SceneSingletonBehaviour<BonusesManager>.Instance.Pause();
                SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Pause();
                SceneSingletonBehaviour<PerksManager>.Instance.Pause();
                SceneSingletonBehaviour<GameStatisticManager>.Instance.Pause();
                SceneSingletonBehaviour<GameEventsManager>.Instance.Pause();
                SceneSingletonBehaviour<ArsenalManager>.Instance.Pause();
                SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Pause();
                SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.ClearMonitoredPlayers();

                // Zombies, arena units, bonuses and turrets still alive are forced idle, and
                // heroes become non-interactive, so the field stays frozen behind the results
                // menu.
                foreach (var zombie in SceneSingletonBehaviour<ZombiesManager>.Instance.AliveZombies)
                {
                    zombie.EnableForceIdleState(true);
                }

                foreach (var arenaUnit in SceneSingletonBehaviour<ArenaUnitsManager>.Instance.AliveArenaUnits)
                {
                    arenaUnit.EnableForceIdleState(true);
                }

                foreach (var bonus in SceneSingletonBehaviour<BonusesManager>.Instance.AliveBonuses)
                {
                    bonus.EnableForceIdleState(true);
                }

                foreach (var turret in SceneSingletonBehaviour<TdManager>.Instance.AliveTurrets)
                {
                    turret.EnableForceIdleState(true);
                }

                foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
                {
                    hero.CurrentAction = HeroAction.NonInteractive;
                }

                // Menus are closed before the result menu is shown to all players, and statistics
                // are saved last.
                SceneSingletonBehaviour<MenuManager>.Instance.CloseAll();
                SceneSingletonBehaviour<MenuManager>.Instance.ShowAllPlayers(MenuType.Result, false);
                SceneSingletonBehaviour<GameStatisticManager>.Instance.SaveStatistic();
            },
            null,
            () =>
            {
                // HexManager is resumed before ClearGame, because ClearGame resets the hex field
                // and draws a new floor on it.
                SceneSingletonBehaviour<HexManager>.Instance.Resume();
                ClearGame();
            },
            () => stateMachine.CurrentState == GameState.Started
        );
    }

    private void Update()
    {
        // Time.deltaTime is 0 while Time.timeScale is 0, so during Pause the state machine and
        // every state's per-update check stop.
        if (Time.deltaTime != 0)
        {
            stateMachine.Update();
        }
    }

    private void OnApplicationPause(bool paused)
    {
        // A system pause is passed to the HUD's pause handler only during Prepare or Started. In
        // other states it is ignored.
        if (paused && (stateMachine.CurrentState == GameState.Prepare || stateMachine.CurrentState == GameState.Started))
        {
            SceneSingletonBehaviour<HudManager>.Instance.OnPausePressed();
        }
    }

    private void ClearGame()
    {
        // paused is cleared before TimeScale is set, so the TimeScale setter writes 1 straight to
        // Time.timeScale and undoes any earlier Pause.
        paused = false;
        TimeScale = 1.0f;

        // The systems' Dependency is completed before any manager below is paused or reset.
        SceneSingletonBehaviour<SystemsManager>.Instance.Dependency.Complete();

        SceneSingletonBehaviour<HudManager>.Instance.Pause();
        SceneSingletonBehaviour<HudManager>.Instance.Reset();
        SceneSingletonBehaviour<AnnouncerManager>.Instance.Pause();
        SceneSingletonBehaviour<AnnouncerManager>.Instance.Reset();
        SceneSingletonBehaviour<EffectsManager>.Instance.Pause();
        SceneSingletonBehaviour<EffectsManager>.Instance.Reset();
        SceneSingletonBehaviour<HexManager>.Instance.Reset();
        // Floor types are drawn from the floors array with UnityEngine.Random.Range, whose upper
        // bound is exclusive, so index floors.Length is never picked.
        if (floors.Length > 0)
        {
            SceneSingletonBehaviour<HexManager>.Instance.CreateDrawing(Vector2.zero, floors[UnityEngine.Random.Range(0, floors.Length)].Type);
        }
        // Most managers are reset and then paused, so Started must resume them. TdManager,
        // ProjectilesManager and HeroesManager are only reset.
        SceneSingletonBehaviour<ZombiesManager>.Instance.Reset();
        SceneSingletonBehaviour<ZombiesWavesManager>.Instance.Reset();
        SceneSingletonBehaviour<ZombiesWavesManager>.Instance.Pause();
        SceneSingletonBehaviour<BonusesManager>.Instance.Reset();
        SceneSingletonBehaviour<BonusesManager>.Instance.Pause();
        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Reset();
        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Pause();
        SceneSingletonBehaviour<PerksManager>.Instance.Reset();
        SceneSingletonBehaviour<PerksManager>.Instance.Pause();
        SceneSingletonBehaviour<GameStatisticManager>.Instance.Reset();
        SceneSingletonBehaviour<GameStatisticManager>.Instance.Pause();
        SceneSingletonBehaviour<GameEventsManager>.Instance.Reset();
        SceneSingletonBehaviour<GameEventsManager>.Instance.Pause();
        SceneSingletonBehaviour<ArsenalManager>.Instance.Reset();
        SceneSingletonBehaviour<ArsenalManager>.Instance.Pause();
        SceneSingletonBehaviour<TdManager>.Instance.Reset();
        SceneSingletonBehaviour<ProjectilesManager>.Instance.Reset();
        SceneSingletonBehaviour<HeroesManager>.Instance.Reset();
        SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Pause();
        SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.ClearMonitoredPlayers();

        // Master volume is put back to 100 on every clear.
        SceneSingletonBehaviour<AudioManager>.Instance.MasterVolume = 100;

        // Menu music is started only when index 0 is silent. This keeps a track that is already
        // playing from restarting.
        if (!SceneSingletonBehaviour<AudioManager>.Instance.IsMusicPlaying(0))
        {
            SceneSingletonBehaviour<AudioManager>.Instance.StopAllMusic();
            SceneSingletonBehaviour<AudioManager>.Instance.PlayMusic(0, MenuMusicAudioClip, 0f, true);
        }
    }

    /// <summary>
    /// Builds an inactive tilt camera on group 0 whose TargetObjectFollower tracks CamerasManager's
    /// tilt camera, so that camera must exist when Init runs.
    /// </summary>
    private CinemachineVirtualCamera InitializeGameTiltCamera(CinemachineVirtualCamera playerGameCameraTiltPrefab, Transform virtualCamerasTransform)
    {
        var playerGameTiltCamera = Instantiate(playerGameCameraTiltPrefab, virtualCamerasTransform, false);
        playerGameTiltCamera.gameObject.SetActive(false);
        // Every game tilt camera starts on group 0. A prefab or a later step must point it at
        // another group if needed.
        playerGameTiltCamera.Follow = targetGroups[0].transform;
        playerGameTiltCamera.LookAt = targetGroups[0].transform;
        playerGameTiltCamera.GetComponent<TargetObjectFollower>().target = SceneSingletonBehaviour<CamerasManager>.Instance.tiltCamera.transform;

        return playerGameTiltCamera;
    }

    /// <summary>
    /// A player's monitor camera follows that player's group, so spectating the player frames its hero.
    /// </summary>
    private CinemachineVirtualCamera InitializeGameMonitorCamera(CinemachineVirtualCamera playerGameCameraMonitorPrefab, Transform virtualCamerasTransform, CinemachineTargetGroup targetGroup)
    {
        var playerGameMonitorCamera = Instantiate(playerGameCameraMonitorPrefab, virtualCamerasTransform, false);
        playerGameMonitorCamera.gameObject.SetActive(false);
        playerGameMonitorCamera.Follow = targetGroup.transform;
        playerGameMonitorCamera.LookAt = targetGroup.transform;

        return playerGameMonitorCamera;
    }

    /// <summary>
    /// Picks a random clip on each read, so two reads can return different clips. A null or empty
    /// array gives null.
    /// </summary>
    private AudioClip MenuMusicAudioClip => menuMusicAudioClip != null && menuMusicAudioClip.Length > 0 ? menuMusicAudioClip[UnityEngine.Random.Range(0, menuMusicAudioClip.Length)] : null;

    private AudioClip GameMusicAudioClip => gameMusicAudioClip != null && gameMusicAudioClip.Length > 0 ? gameMusicAudioClip[UnityEngine.Random.Range(0, gameMusicAudioClip.Length)] : null;

    private ModeType currentGameMode;
    /// <summary>
    /// Changes are accepted only in None or Menu and are passed on to the HUD, zombie, wave, arena
    /// unit, perk, statistics and input managers. In any other state the value is kept as it was
    /// and a warning is logged.
    /// </summary>
    public ModeType CurrentGameMode
    {
        get { return currentGameMode; }
        set
        {
            if (CurrentGameState == GameState.None || CurrentGameState == GameState.Menu)
            {
                currentGameMode = value;
                SceneSingletonBehaviour<HudManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<ZombiesManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<ZombiesWavesManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<ArenaUnitsManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<PerksManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<GameStatisticManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<SystemsManager>.Instance.InputSystem.ModeType = currentGameMode;
            }
            else
            {
                Debug.LogWarning("Game mode can be changed only in game state: None, Menu");
            }
        }
    }

    /// <summary>
    /// Reading and writing go straight to the state machine, so setting this property is how other
    /// code switches states.
    /// </summary>
    public GameState CurrentGameState
    {
        get => stateMachine.CurrentState;
        set => stateMachine.CurrentState = value;
    }

    /// <summary>
    /// True between Pause and Resume, and cleared by ClearGame. While it is set, TimeScale only
    /// stores its value.
    /// </summary>
    private bool paused;

    public void Pause()
    {
        paused = true;
        // Only Time.timeScale drops to 0. The timeScale field is kept so that Resume can restore
        // it.
        Time.timeScale = 0.0f;

        SceneSingletonBehaviour<HudManager>.Instance.Pause();
        SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Pause();
    }

    public void Resume()
    {
        paused = false;
        Time.timeScale = timeScale;

        SceneSingletonBehaviour<HudManager>.Instance.Resume();
        SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Resume();
    }

    /// <summary>
    /// Example: Pause sets Time.timeScale to 0. Setting TimeScale to 0.5 then only stores 0.5, and
    /// Resume applies it.
    /// </summary>
    public float TimeScale
    {
        get => timeScale;
        set
        {
            timeScale = value;
            if (!paused)
            {
                Time.timeScale = timeScale;
            }
        }
    }

    private float lastGcCollectTime = 0;
    private const float gcCollectInterval = 5.0f;

    /// <summary>
    /// Throttled by unscaled time, so it still works while paused. Since lastGcCollectTime starts
    /// at 0, a call at unscaledTime 3 does nothing, and one at 5.2 unloads assets, collects and
    /// records 5.2.
    /// </summary>
    public void TryGcCollet()
    {
        if (Time.unscaledTime - lastGcCollectTime >= gcCollectInterval)
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
            lastGcCollectTime = Time.unscaledTime;
        }
    }

    /// <summary>
    /// A non-null coroutine handle marks a running wave. StopRepeatingWave sets it back to null.
    /// </summary>
    private bool IsWaveRepeating => coRepeatWave != null;
    private Coroutine coRepeatWave;
    private HexWaveConfig repeatWaveConfig;
    private float repeatWaveTime;

    /// <summary>
    /// Returns at once if a wave is already repeating. In that case, the running wave keeps its
    /// stored config and interval.
    /// </summary>
    private void StartRepeatingWave(Vector3 position, ref HexWaveConfig config, float repeatTime)
    {
        if (IsWaveRepeating)
        {
            return;
        }

        repeatWaveConfig = config;
        repeatWaveTime = repeatTime;

        coRepeatWave = this.InvokeRepeating(
            () =>
            {
                // Each repeat creates a wave at the origin from the stored repeatWaveConfig,
                // passed by ref.
                SceneSingletonBehaviour<HexManager>.Instance.CreateWave(Vector2.zero, ref repeatWaveConfig);
            },
            0, repeatWaveTime);
    }

    /// <summary>
    /// Stops the coroutine only if one is running, and always clears the handle so the next
    /// StartRepeatingWave can start.
    /// </summary>
    private void StopRepeatingWave()
    {
        if (IsWaveRepeating)
        {
            StopCoroutine(coRepeatWave);
        }

        coRepeatWave = null;
    }
}
