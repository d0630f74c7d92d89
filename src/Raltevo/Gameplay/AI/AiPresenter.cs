/*
 * Sets up AI runs in Start. One stats controller is made first. Then, for every seed and every
 * draw-pile number, it builds a RandomGenerator seeded with that seed plus fresh game and player
 * controllers.
 */
using System.Collections.Generic;
using Raltevo.Gameplay.AI.Logic;
using UnityEngine;

namespace Raltevo.Gameplay.AI
{
    public class AiPresenter : MonoBehaviour
    {
        /// <summary>
        /// Chooses whether sequences are ranked by their open total or by their streak length.
        /// </summary>
        public enum SequencePriority
        {
            Open,
            Streak
        }

        public List<int> seeds;
        public LevelConfig levelConfig;
        public SequencePriority priority;
        public List<int> drawPileNumbers;
        public Dealer_DeterministicAlgorithm dealingController;

        private Utility.RandomGenerator randomGenerator;
        private AiGameController aiGameController;
        private AiPlayerController aiPlayerController;
        private AiStatsController aiStatsController;

        private void Start()
        {
            aiStatsController = new AiStatsController();

            for (var j = 0; j < seeds.Count; j++)
            {
                for (var i = 0; i < drawPileNumbers.Count; i++)
                {
                    // A new generator reseeded with seeds[j] on each pass makes every pass with
                    // the same seed yield the same number sequence.
                    randomGenerator = new Utility.RandomGenerator();
                    randomGenerator.Initialize(seeds[j]);
                    aiGameController = new AiGameController();
                    aiPlayerController = new AiPlayerController();
                }
            }
        }

        void Update()
        {
        }
    }
}
