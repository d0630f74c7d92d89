/*
 * Turns a mission's steps into a row of images under this transform, with one instantiated prefab
 * per step. Each sprite is chosen from the step's first condition and, for rank steps, from a
 * second condition. Setup must be called first, because BuildStreak reads the stored mission; the
 * created objects are returned to the caller. The sprite lists follow fixed layouts: suits in
 * clubs, diamonds, hearts, spades order, colors black then red, and rank tables in blocks of 13.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionStreakBar : MonoBehaviour
{
    public GameObject missionStepPrefab;

    public Sprite emptyCard;

    public List<Sprite> suiteCards,colorCards;

    public List<Sprite> rankAndEmpty, rankAndColor, rankAndSuit;

    private Mission mission;

    private CardConfigsController cardConfigController;

    public MissionStreakBar Setup(Mission mission, CardConfigsController cardConfigController)
    {
        this.mission = mission;
        this.cardConfigController = cardConfigController;
        return this;
    }

    public List<GameObject> BuildStreak()
    {
        List<Step> steps = mission.GetSteps();
        List<GameObject> stepGameObjects = new List<GameObject>();
        BuildSteps(steps, stepGameObjects);
        return stepGameObjects;
    }

    private void BuildSteps(List<Step> steps, List<GameObject> stepGameObjects)
    {
        foreach (Step step in steps)
        {
            Image missionStepImg = Instantiate(missionStepPrefab, transform).GetComponent<Image>();
            stepGameObjects.Add(missionStepImg.gameObject);

            // Only the first condition picks the card type, so Conditions() must hold at least one
            // entry, and two when the first is a rank condition. A condition of none of these
            // kinds, or an unmatched suit or color, keeps the prefab's own sprite.
            Condition condition = step.Conditions()[0];
            if (condition is NeutralCondition)
            {
                missionStepImg.sprite = emptyCard;
            }
            else if (condition is SuitCondition)
            {
                SuitCondition suitCondition = condition as SuitCondition;
                // suiteCards holds one sprite per suit, in clubs, diamonds, hearts, spades order.
                switch (suitCondition.RequiredSuit())
                {
                    case CardConfig.Suit.Clubs:
                        missionStepImg.sprite = suiteCards[0];
                        break;
                    case CardConfig.Suit.Diamonds:
                        missionStepImg.sprite = suiteCards[1];
                        break;
                    case CardConfig.Suit.Hearts:
                        missionStepImg.sprite = suiteCards[2];
                        break;
                    case CardConfig.Suit.Spades:
                        missionStepImg.sprite = suiteCards[3];
                        break;
                }
            }
            else if (condition is ColorCondition)
            {
                ColorCondition colorCondition = condition as ColorCondition;
                CardConfig.Color color = colorCondition.RequiredColor();
                // colorCards puts black at index 0 and red at index 1.
                if (color == CardConfig.Color.Red)
                {
                    missionStepImg.sprite = colorCards[1];
                }
                else if (color == CardConfig.Color.Black)
                {
                    missionStepImg.sprite = colorCards[0];
                }
            }
            else if (condition is RankCondition)
            {
                RankCondition rankCondition = condition as RankCondition;
                Condition secondCondition = step.Conditions()[1];

                if (secondCondition is SuitCondition)
                {
                    // Rank-and-suit cards get a fixed anchored width of 60; every other card kind
                    // keeps the prefab width.
                    missionStepImg.rectTransform.SetAnchordWidth(60);
                    SuitCondition suitCondition = secondCondition as SuitCondition;
                    // rankAndSuit has four blocks of 13 in suit order, indexed by block offset
                    // plus rank minus 1, so ranks run 1 to 13. For example, the 5 of hearts is 26
                    // + 4 = 30.
                    switch (suitCondition.RequiredSuit())
                    {
                        case CardConfig.Suit.Clubs:
                            missionStepImg.sprite = rankAndSuit[(rankCondition.RequiredRank() - 1)];
                            break;
                        case CardConfig.Suit.Diamonds:
                            missionStepImg.sprite = rankAndSuit[13 + (rankCondition.RequiredRank() - 1)];
                            break;
                        case CardConfig.Suit.Hearts:
                            missionStepImg.sprite = rankAndSuit[26 + (rankCondition.RequiredRank() - 1)];
                            break;
                        case CardConfig.Suit.Spades:
                            missionStepImg.sprite = rankAndSuit[39 + (rankCondition.RequiredRank() - 1)];
                            break;
                    }
                }
                else if (secondCondition is ColorCondition)
                {
                    ColorCondition colorCondition = secondCondition as ColorCondition;
                    CardConfig.Color color = colorCondition.RequiredColor();
                    // rankAndColor holds black ranks at 0 to 12 and red ranks at 13 to 25, so a
                    // red 13 is index 25.
                    if (color == CardConfig.Color.Red)
                    {
                        missionStepImg.sprite = rankAndColor[13 + (rankCondition.RequiredRank() - 1)];
                    }
                    else if (color == CardConfig.Color.Black)
                    {
                        missionStepImg.sprite = rankAndColor[(rankCondition.RequiredRank() - 1)];
                    }
                }
                else if (secondCondition is NeutralCondition)
                {
                    // rankAndEmpty holds one sprite per rank, with rank 1 at index 0.
                    missionStepImg.sprite = rankAndEmpty[(rankCondition.RequiredRank() - 1)];
                }
            }
        }
    }
}
