using System;
using UnityEngine;

namespace DRAVEDEX.Game
{
    /// <summary>
    /// A level with experience. Each edition (Level_*) sets how much experience a level takes and
    /// how many levels there are.
    /// </summary>
    [Serializable]
    public abstract class Level
    {
        public int level = 1;
        public int experience;

        /// <summary>
        /// Level from which the experience needed stops growing.
        /// </summary>
        public abstract int Max_XP_Level { get; }
        /// <summary>
        /// Experience needed at level 1.
        /// </summary>
        public abstract int Base_XP { get; }
        /// <summary>
        /// Share of Base_XP added to the experience needed for each further level.
        /// </summary>
        public abstract float Factor { get; }
        public abstract int MaxLevel { get; }

        public delegate void OnExperienceChangeEvent(int xp);
        public event OnExperienceChangeEvent OnExperienceChange;
        public delegate void OnLevelChangeEvent();
        public event OnLevelChangeEvent OnLevelChange;

        /// <summary>
        /// Experience needed for the next level, e.g. base 50 and factor 1: 50 at level 1, 100 at
        /// level 2, up to level Max_XP_Level.
        /// </summary>
        public int xpCap()
        {
            int steps = Mathf.Min(level, Max_XP_Level) - 1;
            return Mathf.RoundToInt(Base_XP * (1 + Factor * steps));
        }

        public float xpPercent()
        {
            return Mathf.Clamp01((float)experience / xpCap());
        }

        public bool isMaxLevel()
        {
            return level >= MaxLevel;
        }

        /// <summary>
        /// Experience past the cap levels up, carrying the rest over; OnLevelChange is raised once
        /// for each level gained, then OnExperienceChange. No levels are gained past MaxLevel.
        /// </summary>
        public void AddExperience(int xp)
        {
            experience += xp;
            while (!isMaxLevel() && experience >= xpCap())
            {
                experience -= xpCap();
                level++;
                Debug.Log("Level up! Now level " + level);
                if (OnLevelChange != null)
                    OnLevelChange();
            }

            if (OnExperienceChange != null)
                OnExperienceChange(xp);
        }
    }
}
