/*
 * Drives one map chunk's icon. It looks up the chunk's data by chunkId, loads the house and
 * character Spine skeletons asynchronously, and then picks before or after animations from the
 * chunk's finished flag. Setup must run first, because every later call reads the cached chunkData
 * and the skeletons it initializes. RefreshUi re-applies animations to the loaded skeletons,
 * PlayHarvestAnimation and ShowEffect add animations on the house, and UnloadSpines detaches the
 * assets from both graphics before chunkData releases them.
 */
using System;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using Spine;
using Spine.Unity;
using UnityEngine;

public class ChunkIcon : MonoBehaviour
{
    public int chunkId;
    
    public RectTransform chunkRewardFlowSource;

    public SkeletonGraphic houseSpine;
    public SkeletonGraphic characterSpine;

    public SkeletonGraphic fixingEffectSpinePrefab;
    public string effectAnimationName;
    
    /// <summary>
    /// Set by Setup and read by every other method; it stays null until Setup runs, which
    /// UnloadSpines tolerates through the null-conditional calls.
    /// </summary>
    ChunkManager.ChunkData chunkData;
    public void Setup(ChunkManager chunkManager)
    {
        chunkData = chunkManager.GetChunkDataById(chunkId);

        // The two loads start independently, so house and character may finish in either order;
        // each applies its own animation in its own completion callback.
        SetupHomeSpineAsync();
        SetupCharacterSpineAsync();
    }

    void SetupHomeSpine()
    {
        SetHomeSkeleton();
        SetHomeAnimation();
    }

    void SetupHomeSpineAsync()
    {
        SetHomeSkeletonAsync(SetHomeAnimation);
    }
    
    void SetHomeSkeleton()
    {
        chunkData.LoadHouseSpine();
        
        houseSpine.skeletonDataAsset = chunkData.houseSkeletonDataAsset;
        houseSpine.material          = chunkData.houseSkeletonMaterial;
        
        houseSpine.Clear();
        houseSpine.Initialize(true);
    }

    void SetHomeSkeletonAsync(Action onFinish)
    {
        // The graphic is rebound only inside the load callback, so until it fires the house keeps
        // its previous skeleton. Clear followed by Initialize(true) rebuilds the skeleton and its
        // AnimationState from the new asset before onFinish sets animations on it.
        chunkData.LoadHouseSpineAsync(() =>
        {
            houseSpine.skeletonDataAsset = chunkData.houseSkeletonDataAsset;
            houseSpine.material          = chunkData.houseSkeletonMaterial;

            houseSpine.Clear();
            houseSpine.Initialize(true);

            onFinish();
        });
    }

    void SetHomeAnimation()
    {
        var isFinished = chunkData.isFinished;
        
        // Track 0 plays the before or after house state once, without looping.
        houseSpine.AnimationState.SetAnimation(0, isFinished ? chunkData.config.houseAfterState : chunkData.config.houseBeforeState, false);

        // A looping idle is layered on track 1 only when the chunk is finished and an idle name is
        // configured.
        if (isFinished && chunkData.config.houseAfterStateIdle.HasContent()) houseSpine.AnimationState.SetAnimation(1, chunkData.config.houseAfterStateIdle, true);
    }

    void SetupCharacterSpine()
    {
        SetCharacterSkeleton();
        SetCharacterAnimation();
    }

    void SetCharacterSkeleton()
    {
        chunkData.LoadCharacterSpine();
        
        characterSpine.skeletonDataAsset = chunkData.characterSkeletonDataAsset;
        characterSpine.material          = chunkData.characterSkeletonMaterial;
        
        characterSpine.Clear();
        characterSpine.Initialize(true);
    }

    void SetupCharacterSpineAsync()
    {
        SetCharacterSkeletonAsync(SetCharacterAnimation);
    }
    
    void SetCharacterSkeletonAsync(Action onFinish)
    {
        chunkData.LoadCharacterSpineAsync(() =>
        {
            characterSpine.skeletonDataAsset = chunkData.characterSkeletonDataAsset;
            characterSpine.material          = chunkData.characterSkeletonMaterial;

            characterSpine.Clear();
            characterSpine.Initialize(true);

            onFinish();
        });
    }

    void SetCharacterAnimation()
    {
        var isFinished = chunkData.isFinished;

        if (isFinished)
        {
            var rect = characterSpine.rectTransform;
            // The position is applied only when its x magnitude exceeds 1, so an x of 0 or 0.5
            // keeps the current anchored position; the scale is applied for every finished chunk.
            if (Math.Abs(chunkData.config.characterPositionInMapAfter.x) > 1f) rect.anchoredPosition = chunkData.config.characterPositionInMapAfter;
            rect.localScale = chunkData.config.characterScaleInMapAfter;

        }
        
        characterSpine.AnimationState.SetAnimation(0, isFinished ? chunkData.config.afterAnimation : chunkData.config.beforeAnimation, true);
    }

    public RectTransform GetChunkRewardFlowSource()
    {
        return chunkRewardFlowSource;
    }

    public void PlayHarvestAnimation()
    {
        // Skipped when this object or its parent has its own active flag off.
        if (gameObject.activeSelf && transform.parent.gameObject.activeSelf)
        {
            // Queued after the current track 0 entry rather than replacing it.
            houseSpine.AnimationState.AddAnimation(0, chunkData.config.houseHarvestAnimation, false, 0);
        }
    }

    public void ShowEffect(System.Action callback, float delay, System.Action onFinish)
    {
        // Each call spawns a new effect under the house; it destroys itself when its one-shot
        // animation completes, right after onFinish runs.
        var presenter = Instantiate(fixingEffectSpinePrefab, houseSpine.transform);

        presenter.AnimationState.SetAnimation(0, effectAnimationName, false).Complete += (TrackEntry trackEntry) =>
        {
            onFinish();
            Destroy(presenter.gameObject);
        };

        // callback fires after delay seconds whatever the effect's progress, scheduled with this
        // component as its owner.
        ServiceLocator.Find<UnityClock>().Schedule(delay, callback, this);
    }

    public void RefreshUi()
    {
        // Only re-selects animations on the skeletons already bound, so it expects Setup's loads
        // to have finished.
        SetHomeAnimation();
        SetCharacterAnimation();
    }

    public void UnloadSpines()
    {
        // References are cleared from the graphics before chunkData unloads the assets they point
        // to.
        houseSpine.skeletonDataAsset = null;
        houseSpine.material          = null;
        chunkData?.UnloadHouseSpine();

        characterSpine.skeletonDataAsset = null;
        characterSpine.material          = null;
        chunkData?.UnloadCharacterSpine();
    }
}
