/*
 * Points the ChunkManager and LevelManager, found through the service locator, at the chunk and
 * level of an inspector-assigned LevelConfig, then loads the Game scene. Both load methods run the
 * same two steps, setting the selection before the scene load is requested.
 */
using Norbevex.Foundation.Base;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Raltevo.Gameplay.Tutorial
{
    public class GameInitializerTutorialUtility : MonoBehaviour
    {
        public LevelConfig levelConfig;

        public void SetLevelConfig()
        {
            ServiceLocator.Find<ChunkManager>().SetCurrentChunk(levelConfig.chunkId);
            ServiceLocator.Find<LevelManager>().SetCurrentLevelByConfig(levelConfig);
        }

        public void LoadGameWithLevelConfig()
        {
            SetLevelConfig();
            SceneManager.LoadScene("Game");
        }

        public void ReloadGameWithNewLevelConfig()
        {
            SetLevelConfig();
            SceneManager.LoadScene("Game");
        }
    }
}
