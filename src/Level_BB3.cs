/*
 * Supplies a fixed XP level cap, base XP and factor for this level type, and takes its max level
 * from the recipe count that BakedItem.NumberOfRecipes returns.
 */
using DRAVEDEX.Game;
using System;

[Serializable]
public class Level_BB3 : Level
{
    public const int MAX_XP_LEVEL = 150;
    public const int BASE_XP = 50;
    public const float FACTOR = 1f;

    public override int Max_XP_Level { get { return MAX_XP_LEVEL; } }

    public override int Base_XP { get { return BASE_XP; } }

    public override float Factor { get { return FACTOR; } }

    public override int MaxLevel { get { return BakedItem.NumberOfRecipes(BakedItem.Categories.Undefined, false, true, false); } }
}
