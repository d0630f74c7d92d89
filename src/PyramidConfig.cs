using UnityEngine;

/// <summary>
/// One challenge pyramid of a chunk: the row modifiers that scale its prices and rewards, its base
/// prices, and the factors of its win, lose and completion rewards.
/// </summary>
public class PyramidConfig : ScriptableObject
{
    public int id;
    public int index;
    public int chunkId;

    public float row2Modifier;
    public float row3Modifier;
    public float row4Modifier;
    public float row5Modifier;

    public int entryBasePrice;
    public int undoBasePrice;
    public int wildCardBasePrice;
    public int moreCardPrice;

    public float challengeFactor;
    public float winModifier;
    public float loseModifier;
    public float divisionModifier;
    public int baseRowReward;
    public float completionPyramidModifier;
    public int harvestReward;
}
