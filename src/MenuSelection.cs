using System;

/// <summary>
/// All of the options a player can select (by clicking/tapping) in the menu.
/// </summary>
public enum MenuSelection
{
    /// <summary>
    /// None is 0, the default of any unset MenuSelection field.
    /// </summary>
    None,       // Player did not select
    MainMenu,   // Exit button to the Main Menu, or Cancel button
    WeaponSelect, // Attack button to join a game
    FreeCoinsAndGems,
    FacebookGifts, // Gift from a friend
    FacebookFriends,
    IAPStore,
    Settings,
    Statistics,
    WeaponCategories, // In-game menu
    Explosives, // Category for weapon selection
    Guns, // Category for weapon selection
    Melee, // Category for weapon selection    
    RandomWeapons, // "Weapon Boxes" in weapon selection
    FunWeapons, // Fun toys in weapon selection
    TimeLocked, // Mystery box option in weapon select
    SpinWheel,
    /// <summary>
    /// Values follow declaration order, so add members at the end; Unity serializes enums as
    /// integers.
    /// </summary>
    PlatformPortal,
}

/// <summary>
/// All weapons in the game belong to a weapon category.
/// </summary>
public enum WeaponCategory
{
    /// <summary>
    /// Unknown is 0, so an unset WeaponCategory reads as Unknown.
    /// </summary>
    Unknown,
    Fun,
    /// <summary>Weapons not belonging to specific categories</summary> 
    Random,
    Explosive,
    Gun,
    Melee
}
