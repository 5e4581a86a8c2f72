/*
 * Maps an experience total to a rank in the ranks array. The lookups walk the array in order and
 * treat it as sorted by ascending xp threshold. Some overloads read the saved "xp" value or
 * SettingsManager.XP instead of taking xp as an argument.
 */
using UnityEngine;

public class RankManager : MonoBehaviour {
	public static RankManager Instance;

	[System.Serializable]
	public class Rank {
		public string name;
		public int xp;
		public Sprite icon;
		public string[] saveKeysOfUnlockedItems;
	}
    public Rank[] ranks;

	void Awake() {
		Instance = this;
	}

    /// <summary>
    /// Counts ranks from the start whose threshold is at most xp, stopping at the first higher one:
    /// thresholds 0, 100, 300 with xp 150 give 2.
    /// </summary>
    public int getRankNumber(int xp)
    {
        int i = 0;
        foreach (Rank rank in ranks)
        {
            if (xp >= rank.xp)
            {
                i++;
                continue;
            }

            return i;
        }
        return i;
    }

    public int getRankNumber()
    {
        int xp = Saver.GetInt("xp",0);
        int i = 0;
        foreach (Rank rank in ranks)
        {
            if (xp >= rank.xp)
            {
                i++;
                continue;
            }

            return i;
        }
        return i;
    }

    public int getNextRankXP()
    {
        var rank = getNextRank(SettingsManager.XP);
        return rank.xp;
    }

    public int getNextRankXP(int xp)
    {
        var rank = getNextRank(xp);
        return rank.xp;
    }

    /// <summary>
    /// returns progress to the next rank
    /// returns 1f if maximum rank is reached
    /// </summary>
    /// <param name="currentRankLevel"></param>
    /// <returns></returns>
    public float nextRankProgress(int currentRankLevel)
    {
        // The level is a count from getRankNumber, so ranks[level-1] is the current rank. With
        // thresholds 0, 100, 300, level 2 and 150 saved xp, progress is 50/200 = 0.25.
        if(currentRankLevel >= ranks.Length)
        {
            return 1f;
        }
        int currentProgress = Saver.GetInt("xp",0);
        int currentRankXP = ranks[currentRankLevel-1].xp;
        int nextRankXP = ranks[currentRankLevel].xp;
        float percentage = (float)(currentProgress - currentRankXP) / (nextRankXP - currentRankXP);
        print("percentage " + percentage + " = " + (currentProgress - currentRankXP) + " / " + (nextRankXP - currentRankXP)); 
        return percentage;
    }

    /// <summary>
    /// Returns the first rank whose threshold exceeds xp, or the last rank once every threshold is
    /// reached.
    /// </summary>
    public Rank getNextRank(int xp)
    {
        Rank returnRank = ranks[0];
        foreach (Rank rank in ranks)
        {
            if (xp >= rank.xp)
            {
                returnRank = rank;
                continue;
            }
            return rank;
        }
        return returnRank;
    }

    /// <summary>
    /// Returns the last rank reached, or ranks[0] when xp is below every threshold.
    /// </summary>
    public Rank getRank(int xp)
    {
        Rank returnRank = ranks[0];

        foreach (Rank rank in ranks)
        {
            if (xp >= rank.xp)
            {
                returnRank = rank;
                continue;
            }

            return returnRank;
        }
        return returnRank;
    }
}
