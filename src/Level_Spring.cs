/*
 * Supplies a fixed XP cap, base XP and factor for this level type, and reads both max and current
 * level from recipe counts over BakedItem_Spring.
 */
using DRAVEDEX.Game;
using System;

[Serializable]
public class Level_Spring  : Level
{
    public const int MAX_XP_LEVEL = 150;
    public const int BASE_XP = 40;
    public const float FACTOR = 1f;

    public override int Max_XP_Level { get { return MAX_XP_LEVEL; } }

    public override int Base_XP { get { return BASE_XP; } }

    public override float Factor { get { return FACTOR; } }

    public override int MaxLevel { get { return BakedItem.NumberOfRecipes<BakedItem_Spring>(BakedItem.Categories.Undefined, false, true, false); } }
    /// <summary>
    /// The same count as MaxLevel except that the second argument is true here.
    /// </summary>
    public int CurrentLevel { get { return BakedItem.NumberOfRecipes<BakedItem_Spring>(BakedItem.Categories.Undefined, true, true, false); } }
}
