/*
 * Shared enums for maps, UI pages, vehicles, car, people and lane states, bonuses, dialogs, store
 * lists, prizes and sounds, plus constant event identifier strings. None of them carries
 * behaviour. WheelManager passes PrizeTypes names to Localization.Get, so renaming one of those
 * members changes its text lookup key.
 */
using UnityEngine;

public enum Maps
{
    City,
    Upstate,
    Military,
    Airport
}

public enum Pages
{
    Home,
    Cars,
    Maps,
    Game,
    GameOver,
    Pause,
    Loading
}

public enum VehicleTypes
{
    Car,
    Emergency,
    Tow
}

public enum CarTypes
{
    Car,
    Emergency,
    Apc,
    Tank
}

public enum PeopleStates
{
    OnCar,
    OnStation,
    OnPathWay,
    LightWaiting,
    OneHome
}

public enum CarStates
{
    Ready,
    GoingStation,
    Loading,
    Waiting,
    ComingHome,
    Goal,
    Crashed
}

public enum LaneState
{
    Open,
    RedLight,
    YellowLight,
    Crash,
    Close
}

public enum BonusTypes
{
    TrafficLight,
    Nitro,
    Coin
}

public enum MessageBoxTypes
{
    None,
    OkCancel,
    YesNo,
    OnlyOk,
    OnlyCancel,
    Wait
}

public enum AlertTypes
{
    None,
    Info,
    Warning,
    Stop,
    Congrats
}

public enum GiftTypes
{
    GIFT,
    WISH
}

public enum ListTypes
{
    Coin,
    Ticket,
    Free
}

public enum PrizeTypes
{
    Coin,
    Ticket,
    FreeCar
}

public enum SpeedyTypes
{
    Train,
    Airplane
}

/// <summary>
/// The trailing comments give each member's integer value, which follows declaration order, so
/// inserting a member shifts every later value.
/// </summary>
public enum AudioType
{
    UI_BUTTON,          //0
    UI_BACK,            //1
    UI_PURCHASE,        //2
    UI_SUPRISE,         //3
    UI_COIN_CHARGING,   //4
    UI_WARNING,         //5
    UI_STOP,            //6
    UI_POPUP,           //7
    BONUS,              //8
    NITRO,              //9
    GAME_LOST,          //10
    GAME_OVER,          //11
    BEST_SCORE,         //12
    DAILY_SCORE,        //13
    WHEEL,              //14
    WIN_NORMAL,         //15
    WIN_BIG,            //16
    WIN_MEGA,           //17
    WIN_CAR             //18
}

/// <summary>
/// Event identifier strings; because they are const, they can be used in switch cases and attribute
/// arguments.
/// </summary>
public static class Events
{
    public const string CoinsCollected = "EVENT_ID_COINS_COLLECTED";
    public const string MadeNearMisses = "EVENT_ID_MADE_NEAR_MISSES";
    public const string PassengersWereTransported = "EVENT_ID_PASSENGERS_TRANSPORTED";
    public const string NitroCollected = "EVENT_ID_NITRO_COLLECTED";
}
