/*
 * Picks the random seed for a level: a level not yet won uses the seed listed for its 1-based
 * round number, and a won level, or a round past the end of the list, gets a fresh random seed.
 */
using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;

public class LevelRandomSeedController
{
    private List<int> seeds;

    public LevelRandomSeedController()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void Init(List<int> seeds)
    {
        // Copies the list, so later changes to the caller's list have no effect here.
        this.seeds = new List<int>(seeds);
    }

    public int GetSeedForLevel(LevelManager.LevelData levelData)
    {
        if (!levelData.IsLevelWon())
        {
            return GetSeedForRound(levelData.roundPlayed);
        }

        return Random.Range(int.MinValue, int.MaxValue);
    }

    private int GetSeedForRound(int round)
    {
        // Rounds start at 1: round 1 uses seeds[0], so a round of 0 would index out of range.
        if (round <= seeds.Count)
        {
            return seeds[round - 1];
        }

        return Random.Range(int.MinValue, int.MaxValue);
    }
}
