/*
 * Data asset for one map chunk, with no behaviour of its own. It groups the item prices and
 * harvest coin amount, the house and character placement on the map and in dialogue, animation
 * state names, and skeleton and material asset paths. It also holds two integer sequences and the
 * prologue and epilogue stories.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChunkConfig : ScriptableObject
{
    public int id;
    public int chunkIndex;
    public int chunkOffset;
    public float chunkModifier;
    public int chunkCapNumber;
    public int wildCardPrice;
    public int undoPrice;
    public int moreCardPrice;
    public int levelEntryPrice;
    public int harvestCoin;
    public Vector3 housePositionInMap = Vector3.zero;
    public Vector3 houseScaleInMap = Vector3.one;
    public string characterName;
    public Sprite characterHead;
    public Sprite characterChallengeHead;
    public Vector3 characterPositionInMap = Vector3.zero;
    public Vector3 characterScaleInMap = Vector3.one;
    public Vector3 characterPositionInMapAfter = Vector3.zero;
    public Vector3 characterScaleInMapAfter = Vector3.one;
    public string houseBeforeState;
    public string houseAfterState;
    public string houseHarvestAnimation;
    public string houseAfterStateIdle;

    /// <summary>
    /// These asset paths are plain strings, not asset references, so Unity's serializer does not
    /// follow a moved or renamed asset.
    /// </summary>
    public string houseSkeletonDataAssetPath;
    public string houseMaterialPath;

    public string characterSkeletonDataAssetPath;
    public string characterMaterialPath;

    public string beforeAnimation;
    public string afterAnimation;
    public string beforeInDialogueAnimation;
    public string afterInDialogueAnimation;

    /// <summary>
    /// Both sequences start as empty lists, so code that reads a newly created asset gets an empty
    /// list, not null.
    /// </summary>
    public List<int> tableauCreditSequence = new List<int>();
    public List<int> drawPileSequence = new List<int>();

    public Vector3 characterAnchoredPositionInDialogue = Vector3.zero;
    public Vector3 characterScaleInDialogue = Vector3.one;
    
    public Story prologueStory;
    public Story epilogueStory;

    [System.Serializable]
    public class Story
    {
        public AudioClip audio;
        public List<Dialogue> dialogues;

        [System.Serializable]
        public class Dialogue
        {
            public float length;
            public float fontSize;
            public string text;
        }

    }
}
