/*
 * Deals card configs in a seeded random order: Start seeds Unity's generator and shuffles, and
 * Draw takes the first id of the shuffled set, reshuffling once all are gone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Dealer : MonoBehaviour
{
    public List<CardConfig> cardConfigs;

    public int randomSeed = 2;
    private HashSet<int> shuffledCards = new HashSet<int>();

    private void Start()
    {
        Random.InitState(randomSeed);
        Shuffle();
    }

    public CardConfig Draw()
    {
        if (shuffledCards.Count == 0)
        {
            Shuffle();
        }

        // Card ids are 1-based, so id n maps to cardConfigs[n - 1].
        var card = cardConfigs[shuffledCards.First() - 1];
        shuffledCards.Remove(shuffledCards.First());
        return card;
    }

    private void Shuffle()
    {
        shuffledCards = new HashSet<int>();
        var added = 0;
        do
        {
            // Add rejects repeats, so the loop runs until 52 distinct ids are drawn from the first
            // 52 configs.
            if (shuffledCards.Add(cardConfigs[Random.Range(0, 52)].id))
            {
                ++added;
            }
        } while (added < 52);
    }
}
