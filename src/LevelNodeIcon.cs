/*
 * Draws one level's button in a chunk's level list and handles taps on it. Setup stores the level
 * data, the two managers and a tap callback, then SetupPresentation uses the level config to
 * choose between the lucky-wheel node and the normal node. RefreshUi makes that choice again from
 * the stored data, so Setup must run first. OnClick reads the same stored data to decide whether
 * to log a message, do nothing, or pass the level to the callback and raise the click, analytics
 * and tutorial events.
 */
using System;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.DesignPattern;
using Norbevex.Foundation.Unity;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelNodeIcon : MonoBehaviour
{
    public int levelId;
    public CanvasGroup canvasGroup;
    public RTLTextMeshPro levelIndexLabel;

    public Image levelNodeTypeIcon;
    public GameObject normalNode;

    public Image platform;

    public Sprite normalPlatformButtonSprite;
    public Sprite goldPlatformButtonSprite;

    public Sprite doneSprite;
    public Sprite currentSprite;
    public Sprite lockedSprite;

    public Sprite butterflySprite;
    public Sprite birdSprite;
    public Sprite harvestReadySprite;

    public GameObject luckyWheelNode;
    public Image luckyWheelImage;
    public Sprite availableWheelSprite;
    public Sprite lockedWheelSprite;



    public GameObject starsContainer;
    public Image starImage;
    public Sprite[] starSprites;
    
    /// <summary>
    /// Receives the level data on a tap; Setup sets it, and it is invoked only for unlocked normal
    /// levels.
    /// </summary>
    private Action<LevelManager.LevelData> callback;

    private LevelManager levelManager;
    private ChunkManager chunkManager;

    public LevelManager.LevelData levelData;

    public void Setup(
        LevelManager.LevelData levelData, 
        LevelManager levelManager, 
        ChunkManager chunkManager,
        Action<LevelManager.LevelData> callback)
    {
        this.levelData = levelData;
        this.levelManager = levelManager;
        this.chunkManager = chunkManager;
        this.callback = callback;
        
        levelId = levelData.id;
        
        SetupPresentation();
    }

    private void SetupPresentation()
    {
        if (levelData.config.IsLuckyLevel())
        {
            SetupLuckyWheelNode();
        }
        else
        {
            SetupNormalNode();
        }
    }

    private void SetupLuckyWheelNode()
    {
        // An unlocked wheel that already has stars shows the locked sprite; every other case,
        // including a still-locked wheel, shows the available sprite.
        if (levelData.isUnlocked && levelData.maxStar != 0)
        {
            luckyWheelImage.sprite = lockedWheelSprite;
        }
        else
        {
            luckyWheelImage.sprite = availableWheelSprite;
        }
        
        luckyWheelNode.SetActive(true);
        normalNode.SetActive(false);
    }

    private void SetupNormalNode()
    {
        luckyWheelNode.SetActive(false);
        normalNode.SetActive(true);
        
        // The shown number is the chunk's offset plus the level's index inside the chunk, e.g.
        // offset 20 and index 3 give "23".
        var chunkOffset = chunkManager.GetChunkDataById(levelData.config.chunkId).config.chunkOffset;
        levelIndexLabel.text = (chunkOffset + levelData.config.levelIndex).ToString();

        // Locked levels are drawn at half opacity, and their star row is hidden.
        canvasGroup.alpha = levelData.isUnlocked ? 1f : 0.5f;
        platform.sprite = levelData.maxStar == 3 ? goldPlatformButtonSprite : normalPlatformButtonSprite;
        starsContainer.SetActive(levelData.isUnlocked);
        // maxStar indexes starSprites directly, so the array needs an entry for every value from 0
        // to the highest star count; three stars also switch the platform to gold.
        starImage.sprite = starSprites[levelData.maxStar];

        // The harvest icon shows on the chunk's last level until it is won, and a redraw after the
        // win hides it.
        if (!levelData.IsLevelWon() && levelManager.IsLastLevelOfChunk(levelData))
        {
            levelNodeTypeIcon.sprite = harvestReadySprite;
            levelNodeTypeIcon.gameObject.SetActive(true);
        }
        else
        {
            levelNodeTypeIcon.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        if (levelData.config.IsLuckyLevel())
        {
            // Lucky levels never reach the callback: a used wheel and a locked one log a message,
            // and an unlocked unused one does nothing here.
            if (levelData.isUnlocked)
            {
                if (levelData.maxStar != 0)
                {
                    ServiceLocator.Find<InGameMessageLogger>()
                                    .Log("این گردونه شانس رو استفاده کردید.");
                }
            }
            else
            {
                ServiceLocator.Find<InGameMessageLogger>()
                        .Log("باید مراحل قبل رو تمام کنید.");
            }

            return;
        }

        // Taps on locked normal levels are ignored without feedback.
        if(!levelData.isUnlocked){return;}

        // The callback runs before the sound plays and before the analytics and tutorial events
        // are sent.
        callback(levelData);
        
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();

        ServiceLocator.Find<EventManager>().Propagate(new MatchInfoOpenEvent(levelData.config.id, 
            "button", "core_campaign"), this);

        ServiceLocator.Find<EventManager>().Propagate(new TutorialStep("ClickLevelNode", 0), this);
    }

    public void RefreshUi()
    {
        SetupPresentation();
    }
}
