/*
 * Builds a lock cloud presenter for each lock cloud in the level config and registers a LockCover
 * with the tableau for each one, so the tableau can treat the covered side as blocked. When a
 * presenter reports its lock opened, the matching cover is removed and inactive presenters are
 * dropped from the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class LockCloudController : MonoBehaviour
{
    public LockCloudPresenter lockCloudPrefab;

    private readonly List<LockCloudPresenter> lockClouds = new List<LockCloudPresenter>();
    private readonly Dictionary<LockCloudConfig, Cover> lockCovers = new Dictionary<LockCloudConfig, Cover>();
    private GamePresenter gamePresenter;
    private GameController gameController;

    /// <summary>
    /// A cover whose edge is half a unit left or right of the cloud's x position; any other
    /// direction gives 0.
    /// </summary>
    public class LockCover : Cover
    {
        public Transform cover;

        protected override float Position()
        {
            var position = 0f;
            if (direction == Direction.Left)
            {
                position = cover.position.x - 0.5f;
            }
            else if (direction == Direction.Right)
            {
                position = cover.position.x + 0.5f;
            }

            return position;
        }
    }

    public void Init(GamePresenter gamePresenter, GameController gameController)
    {
        this.gamePresenter = gamePresenter;
        this.gameController = gameController;
    }

    public void Setup()
    {
        var config = gamePresenter.levelConfig.lockCloudConfig;

        for (var i = 0; i < config.Count; i++)
        {
            var cloud = config[i];
            LockCloudPresenter lockCloudPresenter =
                Instantiate(lockCloudPrefab, gamePresenter.lockCloudsParent, true);
            lockCloudPresenter.Setup(cloud, gameController, LockOpened);
            // The first configured cloud gets the highest sorting order and draws on top.
            lockCloudPresenter.sortingGroup.sortingOrder = config.Count - i;

            var cover = new LockCover();
            cover.cover = lockCloudPresenter.transform;
            if (cloud.cloudDirection == LockCloudConfig.Direction.Left)
            {
                cover.direction = Cover.Direction.Left;
            }
            else if (cloud.cloudDirection == LockCloudConfig.Direction.Right)
            {
                cover.direction = Cover.Direction.Right;
            }

            gameController.tableauController.AddCover(cover);

            lockClouds.Add(lockCloudPresenter);
            // Keyed by config; Dictionary.Add throws if the same config appears twice in the list.
            lockCovers.Add(cloud, cover);
        }

        UpdateLockCloudOrders();
    }

    public LockItemIcon FindLockThatOpensBy(Card card)
    {
        LockItemIcon lockItem = null;
        // When several locks match, the first cloud's lock is taken; the others stay for another
        // card.
        foreach (LockCloudPresenter lockCloudPresenter in lockClouds)
        {
            var found = lockCloudPresenter.FindLockThatOpensBy(card);
            if (found != null)
            {
                lockItem = found;
                break;
            }
        }

        return lockItem;
    }

    public void UndoLockExplode(LockCloudConfig lockCloudConfig, LockCloudConfig.Lock lockConfig, int index)
    {
        // Find returns null when no cloud holds this config, and the call on it then throws.
        lockClouds.Find(x => x.Config() == lockCloudConfig).UndoLockExplode(lockConfig, index);
    }

    public void UndoLockFinish(LockCloudConfig lockCloudConfig)
    {
        Debug.Log("Undo Lock Finished Not Implemented");
    }

    private void LockOpened(LockCloudConfig config)
    {
        // Removes the cover registered for this config in Setup, then drops presenters that are no
        // longer active and enabled.
        gameController.tableauController.RemoveCover(lockCovers[config]);
        lockClouds.RemoveAll(x => x.isActiveAndEnabled == false);
        UpdateLockCloudOrders();
    }

    private void UpdateLockCloudOrders()
    {
    }
}
