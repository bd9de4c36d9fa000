/// <summary>
/// Perk identifiers, numbered by position from zero because no member sets a value: FastLoader is
/// 0, ExpBooster is 34 and NoFate is 35, since 35 members come before it. Adding, removing or
/// reordering a member therefore shifts every later number, so any integer that has been stored or
/// cast would name a different perk. Blank lines split the members into runs and do not affect the
/// numbers. Weapon names appear with a Timed suffix and with UpgradeTurrets and Coop prefixes,
/// matching PerkClassType's TimedWeapon, UpgradeTurretsTimedWeapon and CoopTimedWeapon, and
/// DeadlyTouch and Timelapse share names with PerkClassType members.
/// </summary>
public enum PerkType
{
    FastLoader,
    FatalLottery,
    ExtendedAmmobox,
    AnxiousLoader,
    FinalRevenge,
    GrimDeal,
    Dodger,
    Highlander,
    Ninja,
    Regeneration,
    HotTempered,
    Unstoppable,
    Untouchable,
    TheEnd,
    DeadlyTouch,
    BurningPhoenix,
    SwordMaster,
    Freezer,
    NukeDamage,
    FreezingBullets,
    WindRose,
    Miner,
    Heavyload,
    Lightweight,
    Minesweeper,
    Doppelganger,
    Scarebomb,
    Doomed,
    BarrelGreaser,
    FastMetabolism,
    SlowMetabolism,
    BreathingRoom,
    Invisible,
    InfernalContract,
    ExpBooster,

    NoFate,
    Pyrokinetic,
    PiercingBullets,
    RandomWeapon,
    RandomBullets,
    HardBones,
    Hexawall,
    Hexahole,
    Hexapit,
    Hexaring,
    RainbowBlast,
    FateDices,
    Timelapse,
    BloodyBullets,
    SmallHexawave,
    RamboRage,
    ArenaClean,
    Healer,
    AirStrike,
    UziTimed,
    CrossbowTimed,
    PlasmagunTimed,
    PipyakagunTimed,
    FlaregunTimed,
    VolcanoTimed,
    SpreadgunTimed,
    M16Timed,
    M60Timed,

    FlagShield,
    ReloadTurrets,
    UpgradeTurrets,
    UpgradeTurretsUziTimed,
    UpgradeTurretsCrossbowTimed,
    UpgradeTurretsPlasmagunTimed,
    UpgradeTurretsPipyakagunTimed,
    UpgradeTurretsFlaregunTimed,
    UpgradeTurretsVolcanoTimed,
    UpgradeTurretsSpreadgunTimed,
    UpgradeTurretsM16Timed,
    UpgradeTurretsM60Timed,
    ExpensiveSell,
    GiveTurretMoney,
    FreeTurret,

    FreeMoney,
    FlagMoat,

    AllHealed,
    FriendHealer,
    Transplantation,
    Tank,
    ArmyOfOne,
    InstantRevive,
    BloodTransfusion,
    LifeStealer,
    CoopUziTimed,
    CoopCrossbowTimed,
    CoopPlasmagunTimed,
    CoopPipyakagunTimed,
    CoopFlaregunTimed,
    CoopVolcanoTimed,
    CoopSpreadgunTimed,
    CoopM16Timed,
    CoopM60Timed,

    ShuffleWeapons,
    SpeedForHealth,
    DamageForHealth,
    BadBurningPhoenix,
    GoodBurningPhoenix,
    BossBurningPhoenix,
    Bullseye,
    StandingGun,
    Turret,
    DongerinoTouch,
    WaveNorth,
    WaveSouth,
    WaveWest,
    WaveEast
}
