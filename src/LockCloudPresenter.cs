/*
 * Builds a vertical stack of lock icons beside a cloud from a LockCloudConfig, removes locks as
 * matching cards arrive, and opens the cloud when none remain. Setup creates one icon per lock,
 * centers the stack on zero and sets ExplodeLock as each icon's callback. FindLockThatOpensBy
 * takes a matching icon out of lockItems. ExplodeLock then records an undo step, and DropLockItems
 * closes the gap after a short delay. When the top lock's drop ends with the list empty,
 * LocksFinished slides the cloud away and reports through onOpened.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

public class LockCloudPresenter : MonoBehaviour {
    public LockItemIcon lockItemPrefab;
    public float firstLockYAxisOffset = 0.9f;
    public float lockYAxisOffset = 1.11f;
    public float dropStarDelay = 0.13f;
    public float dropingDuration = 0.3f;
    public float cloudOffset = 10.7f;
    public GameObject cloudObject;
    public GameObject topLock;
    public SortingGroup sortingGroup;
    
    private GameController gameController;
    private GamePresenter gamePresenter;
    private LockCloudConfig lockCloudConfig;
    private System.Action<LockCloudConfig> onOpened;
    /// <summary>
    /// Holds only unopened locks, so an empty list means every lock is open.
    /// </summary>
    private List<LockItemIcon> lockItems = new List<LockItemIcon>(5);

    public void Setup(LockCloudConfig lockCloudConfig, GameController gameController, System.Action<LockCloudConfig> onOpened) {
        this.lockCloudConfig = lockCloudConfig;
        this.gameController = gameController;
        this.gamePresenter = gameController.gamePresenter;
        this.onOpened = onOpened;
        Vector3 topLockPos = topLock.transform.position;
        List<LockCloudConfig.Lock> lockRequirements = lockCloudConfig.locks;

        int lockCount = lockCloudConfig.locks.Count;
        // Odd counts put the middle lock at zero; even counts have no middle slot, so each
        // position moves half a spacing toward zero.
        var offsetYAxis = lockYAxisOffset / 2f;
        if (lockCount % 2 == 1)
            offsetYAxis = 0f;
        transform.position = new Vector3(lockCloudConfig.lockPosX, transform.position.y, transform.position.z);
        // Slots run from lockCount / 2 downward, lock 0 on top, and slot 0 is skipped for even
        // counts. For example, 4 locks with spacing 1.11 land at 1.665, 0.555, -0.555 and -1.665,
        // while 3 locks land at 1.11, 0 and -1.11.
        var setLockPosIndex = lockCount / 2;
        // i advances only when a lock is placed, so skipping slot 0 costs no lock.
        for (var i = 0; i < lockRequirements.Count;) {
            if (setLockPosIndex == 0 && lockCount % 2 == 0) {
                setLockPosIndex--;
                continue;
            }
            var lockRequirement = lockRequirements[i];
            var lockItem = Instantiate(lockItemPrefab, transform, false);
            lockItem.Setup(lockRequirement, ExplodeLock);
            lockItem.index = i;
            lockItem.gameObject.SetActive(true);
            this.lockItems.Add(lockItem);
            var posY = 0f;
            if (setLockPosIndex > 0) {
                posY = setLockPosIndex * lockYAxisOffset - offsetYAxis;
            } else {
                posY = setLockPosIndex * lockYAxisOffset + offsetYAxis;
            }
            lockItem.transform.localPosition = new Vector3(topLockPos.x, posY, topLockPos.z);
            i++;
            setLockPosIndex--;
        }
        // Puts the top lock firstLockYAxisOffset above the highest slot, e.g. 4 locks: 2 * 1.11 -
        // 0.555 + 0.9 = 2.565.
        var topLockYPos = lockCount / 2 * lockYAxisOffset - offsetYAxis + firstLockYAxisOffset;
        topLock.transform.localPosition = new Vector3(topLockPos.x, topLockYPos, topLockPos.z);

        SetupCloud(lockCloudConfig.cloudDirection);
    }

    /// <summary>
    /// Left puts the cloud at -cloudOffset unrotated, and Right puts it at +cloudOffset turned 180
    /// degrees about Y; other directions leave it unchanged.
    /// </summary>
    private void SetupCloud(LockCloudConfig.Direction cloudDirection) {
        var cloudPositon = cloudObject.transform.localPosition;
        if (cloudDirection == LockCloudConfig.Direction.Left) {
            cloudObject.transform.localPosition = new Vector3(-1 * cloudOffset, cloudPositon.y, cloudPositon.z);
            cloudObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        } else if (cloudDirection == LockCloudConfig.Direction.Right) {
            cloudObject.transform.localPosition = new Vector3(cloudOffset, cloudPositon.y, cloudPositon.z);
            cloudObject.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        }
    }

    /// <summary>
    /// Returns null while the cloud is outside the active field. It scans from the bottom lock up
    /// and removes the first match at once, so a later card cannot claim the same lock.
    /// </summary>
    public LockItemIcon FindLockThatOpensBy(Card card) {
        if (!gameController.tableauController.IsInActiveField(transform.position)) {
            return null;
        }
        for (int i = lockItems.Count - 1; i >= 0; i--) {
            var lockItem       = lockItems[i];
            if (lockItem.DoesOpenThisLock(card)) {
                lockItems.RemoveAt(i);
                return lockItem;
            }
        }
        return null;
    }

    /// <summary>
    /// The icon is destroyed only when its explosion ends, but the stack moves after a fraction of
    /// that time. For example, a 1 s explosion with dropStarDelay 0.13 starts the drop at 0.13 s.
    /// </summary>
    private void ExplodeLock(LockItemIcon lockItem) {
        var index = lockItem.index;
        lockItem.PlayExplosionAnimation(() => {
            Destroy(lockItem.gameObject);
        });
        gameController.undoController.Add(new UndoLockExplode(lockCloudConfig, index, lockItem.Config()));
        StartCoroutine(DropLockItemsAfter(index, lockItem.ExplosionDuration() * dropStarDelay));
    }

    private IEnumerator DropLockItemsAfter(int index, float delay) {
        yield return new WaitForSeconds(delay);
        DropLockItems(index);
    }

    /// <summary>
    /// Closes the gap from both sides by half a spacing, keeping the shorter stack centered. Locks
    /// above the removed index (by original index) move down, and those below move up; removing
    /// index 1 of 3 moves lock 0 down 0.555 and lock 2 up 0.555.
    /// </summary>
    private void DropLockItems(int index) {
        // This tween runs 0.05 s longer than the others, and its completion is where an empty list
        // triggers LocksFinished.
        topLock.transform.DOLocalMoveY(-1 * lockYAxisOffset / 2f, dropingDuration + .05f)
            .SetRelative()
            .SetEase(Ease.OutBack)
            .OnComplete(() => {
                if (lockItems.Count == 0) {
                    LocksFinished();
                }
            });

        for (var i = 0; i < lockItems.Count; i++) {
            if (lockItems[i].index < index) {
                lockItems[i].transform.DOLocalMoveY(-1 * lockYAxisOffset / 2f, dropingDuration)
                    .SetRelative()
                    .SetEase(Ease.OutBack);
            } else if (lockItems[i].index >= index) {
                lockItems[i].transform.DOLocalMoveY(lockYAxisOffset / 2f, dropingDuration)
                    .SetRelative()
                    .SetEase(Ease.OutBack);
            }
        }
    }

    public void UndoLockExplode(LockCloudConfig.Lock lockConfig, int index) {
        var topLockPos = topLock.transform.position;
        var lockItemCount = lockItems.Count;
        var offsetYAxis = lockYAxisOffset / 2f;
        if ((lockItemCount + 1) % 2 == 1)
            offsetYAxis = 0f;
    }

    /// <summary>
    /// Mirror of DropLockItems: the top lock and items before index in the list move up half a
    /// spacing, and the rest move down.
    /// </summary>
    private void UndoDropLockItems(int index) {
        topLock.transform.DOLocalMoveY(1 * lockYAxisOffset / 2f, dropingDuration)
            .SetRelative()
            .SetEase(Ease.OutBack);

        for (var i = 0; i < lockItems.Count; i++) {
            if (i < index) {
                lockItems[i].transform.DOLocalMoveY(1 * lockYAxisOffset / 2f, dropingDuration)
                    .SetRelative()
                    .SetEase(Ease.OutBack);
            } else if (i >= index) {
                lockItems[i].transform.DOLocalMoveY(-1 * lockYAxisOffset / 2f, dropingDuration)
                    .SetRelative()
                    .SetEase(Ease.OutBack);
            }
        }
    }

    /// <summary>
    /// Hides the top lock, slides the cloud to local X +30 for Right or -30 for Left (0 otherwise),
    /// then hides it and calls onOpened. The undo entry is added before either animation ends.
    /// </summary>
    private void LocksFinished() {
        topLock.transform.DOScale(0, 0.5f).OnComplete(() => {
            topLock.SetActive(false);
        });
        var endPositionX = 0f;
        if (lockCloudConfig.cloudDirection == LockCloudConfig.Direction.Right) {
            endPositionX = 30f;
        } else if (lockCloudConfig.cloudDirection == LockCloudConfig.Direction.Left) {
            endPositionX = -30f;
        }
        cloudObject.transform.DOLocalMoveX(endPositionX, 1f).OnComplete(() => {
            cloudObject.SetActive(false);
            onOpened(lockCloudConfig);
        });
        gameController.undoController.Add(new UndoLockFinish(lockCloudConfig));
    }

    public LockCloudConfig Config() {
        return lockCloudConfig;
    }
}
