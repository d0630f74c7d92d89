using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cloud covering the cards on one side of lockPosX until every lock on it is opened by the card
/// it asks for.
/// </summary>
public class LockCloudConfig : ScriptableObject
{
    public enum Direction
    {
        Left,
        Right
    }

    [Serializable]
    public class Lock
    {
        public Sprite requiredSprite;
        public int rank;
        public CardConfig.Suit suit;

        public bool IsSatisfied(Card card)
        {
            return card.rank == rank && card.suit == suit;
        }
    }

    public Direction cloudDirection;
    public float lockPosX;
    public List<Lock> locks = new List<Lock>();
}
