/*
 * Defines the abstract base for a serializable card. It holds the card's placement, face state,
 * value (name, rank, suit, color, image) and the ids of the cards it covers. A card's value is
 * filled in by SetValue or copied from another card by CopyFrom. Two cards are equal only when
 * their ids match, whatever their values. DoesAccepts decides whether another card can join this
 * one by rank adjacency. Each concrete subclass supplies Duplicate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable] public abstract class Card : IEquatable<Card>
{
    public readonly int id;
    public Vector3 position;
    public Vector3 rotation;
    public bool IsFacedUpByDefault { get; private set; }
    public bool IsFacedUp { get; private set; }
    /// <summary>
    /// Starts as a no-op, so it can be invoked before any real callback is assigned.
    /// </summary>
    public Action<Card> onClick = card => { }; //custom onClick callback set by ExecutionManager
    public List<int> hides = new List<int>(); //id of the cards hidden by this card

    public bool isValueSet = false;
    public int cardName;
    public int rank;
    public CardConfig.Suit suit;
    public CardConfig.Color color;
    public Sprite image;
    public int order; //legacy from advanced picks to specify the top and bottom card

    //zorro specific properities
    public bool isFlower;
    public int birdCardId;

    //spiderette specific properties
    public bool isButterfly;

    protected Card(){}

    protected Card(int id) => this.id = id;

    protected Card(LevelConfig.CardEditorData config)
    {
        id = config.id;
        position = config.position;
        rotation = config.rotation;
        // Stores the config's own list, not a copy, so later edits to either are seen by both.
        hides = config.hides;
    }

    /// <summary>
    /// Copies placement and value only; id, image, isValueSet, face state and hides are left as
    /// they were.
    /// </summary>
    protected void CopyFrom(Card card)
    {
        position = card.position;
        rotation = card.rotation;
        SetCardName(card.cardName);
        rank = card.rank;
        suit = card.suit;
        color = card.color;
    }
    
    protected void SetCardName(int cardName) => this.cardName = cardName;

    public virtual void SetValue(CardConfig card)
    {
        SetCardName(card.id);
        rank = card.rank;
        suit = card.suit;
        color = card.color;
        image = card.image;
        // Marks the value as filled, so code can tell a blank card from a dealt one.
        isValueSet = true;
    }

    public void SetFacedUpByDefault(bool isFacedUpByDefault) => IsFacedUpByDefault = isFacedUpByDefault;
    public void SetFaceUp(bool isFaceUp) => IsFacedUp = isFaceUp;

    /// <summary>
    /// Anything that is not a Card becomes null here and so compares unequal.
    /// </summary>
    public override bool Equals(object obj) => Equals(obj as Card);
    /// <summary>
    /// Identity is the id alone, so two cards with different ranks but the same id count as equal;
    /// GetHashCode returns the id to stay consistent with this.
    /// </summary>
    public bool Equals(Card other) => other != null && id == other.id;
    public override int GetHashCode() => id;
    public override string ToString() => string.Format("Card {0} Rank: {1} Suit: {2}", id, rank, suit);

    public virtual bool DoesAccepts(Card other)
    {
        return IsMatchTo(other.rank);
    }

    protected virtual bool IsMatchTo(int other)
    {
        // Accepts a rank one above or below, compared modulo 13; for example rank 12 accepts 0
        // because (12+1)%13 is 0, and rank 5 accepts 4 or 6.
        return (rank + 1)%13 == other%13 || (rank - 1)%13 == other%13;
    }

    public abstract Card Duplicate(int cardId);
}
