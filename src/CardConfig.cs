/*
 * Card data asset; OnValidate derives colour from suit, red for hearts and diamonds and black
 * otherwise, and rank from id. The big variant also fills a second rank, suit and colour.
 */
using System;
using UnityEngine;

public class CardConfig : ScriptableObject
{
    [Serializable]
    public enum Color
    {
        Red,
        Black
    }

    [Serializable]
    public enum Suit
    {
        Spades,
        Hearts,
        Diamonds,
        Clubs
    }

    public int id;
    public int rank;
    public Suit suit;
    public Color color = Color.Black;
    public Sprite image;

    private void OnValidate()
    {
        if (suit == Suit.Diamonds || suit == Suit.Hearts)
            color = Color.Red;
        else
            color = Color.Black;

        // Rank cycles 1 to 13 by id: id 14 gives 1, while id 13 and id 26 give 13.
        rank = id % 13 == 0 ? 13 : id % 13;
    }
}

public class CardConfigBig : CardConfig
{
    public int rank2;
    public Suit suit2;
    public Color color2 = Color.Black;

    private void OnValidate()
    {
        // The second rank is one below rank, wrapping from 1 to 13: rank 5 gives 4, and rank 1
        // gives 13.
        rank2 = rank - 1 == 0 ? 13 : rank - 1;
        suit2 = suit;
        if (suit == Suit.Diamonds || suit == Suit.Hearts)
        {
            color = Color.Red;
            color2 = Color.Red;
            return;
        }

        color = Color.Black;
        color2 = Color.Black;
    }
}
