/*
 * Stores card configs in nested dictionaries keyed by suit and then rank, with one table for
 * normal cards and one for big cards. The Add overloads fill the tables. The Find and FindBig
 * overloads turn a flat index into a suit and rank, then look the entry up.
 */
using System.Collections.Generic;

using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;

public class CardConfigsController
{
    /// <summary>
    /// Outer key is the suit, inner key the rank; 52 and 6 are only the outer tables' starting
    /// capacities.
    /// </summary>
    private readonly Dictionary<CardConfig.Suit, Dictionary<int, CardConfig>> cardConfigs = new Dictionary<CardConfig.Suit, Dictionary<int, CardConfig>>( 52 );
    private readonly Dictionary<CardConfig.Suit, Dictionary<int, CardConfigBig>> bigCardsConfigs = new Dictionary<CardConfig.Suit, Dictionary<int, CardConfigBig>>( 6 );

    public CardConfigsController()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure( this );
    }

    public void Add( List<CardConfig> configs )
    {
        for ( int i = 0; i < configs.Count; i++ )
        {
            CardConfig config = configs[i];
            if ( cardConfigs.ContainsKey( config.suit ) )
            {
                // Dictionary.Add throws ArgumentException if this suit already has a config for
                // this rank, stopping the loop with earlier entries kept.
                cardConfigs[config.suit].Add( config.rank, config );
            }
            else
            {
                // The first config of a suit creates that suit's rank table.
                var suitConfig = new Dictionary<int, CardConfig>();
                suitConfig.Add( config.rank, config );
                cardConfigs.Add( config.suit, suitConfig );
            }
        }
    }

    public void Add( List<CardConfigBig> configs )
    {
        for ( var i = 0; i < configs.Count; i++ )
        {
            var config = configs[i];
            if ( bigCardsConfigs.ContainsKey( config.suit ) )
            {
                bigCardsConfigs[config.suit].Add( config.rank, config );
            }
            else
            {
                var suitConfig = new Dictionary<int, CardConfigBig>();
                suitConfig.Add( config.rank, config );
                bigCardsConfigs.Add( config.suit, suitConfig );
            }
        }
    }

    /// <summary>
    /// Indexes 0–2 map to Spades and 3–5 to Hearts, with ranks shifted round to the top of the
    /// suit: 0→12, 1→13, 2→1, 3→12, 4→13, 5→1.
    /// </summary>
    public CardConfigBig FindBig( int index )
    {
        // These defaults, Clubs rank 1, are looked up for index 6 and above, where index / 3
        // matches no case.
        CardConfig.Suit suit = CardConfig.Suit.Clubs;
        var rank = 1;

        switch ( index / 3 )
        {
            case 0:
            {
                suit = CardConfig.Suit.Spades;
                // Example: index 1 gives (1 + 11) % 13 + 1 = 13.
                rank = (index + 11) % 13 + 1;
                break;
            }
            case 1:
            {
                suit = CardConfig.Suit.Hearts;
                rank = (index + 8) % 13 + 1;
                break;
            }
        }

        return FindBig( suit, rank );
    }

    public CardConfigBig FindBig( CardConfig.Suit suit, int rank )
    {
        // Throws KeyNotFoundException if that suit or rank was never added.
        return bigCardsConfigs[suit][rank];
    }

    public CardConfig Find( int index )
    {
        CardConfig.Suit suit = CardConfig.Suit.Clubs;
        var rank = 1;

        // Each block of 13 indexes is one suit: 0–12 Spades, 13–25 Hearts, 26–38 Diamonds, 39–51
        // Clubs; 52 and above fall back to the Clubs rank 1 defaults.
        switch ( index / 13 )
        {
            case 0:
            {
                suit = CardConfig.Suit.Spades;
                rank = index % 13 + 1;
                break;
            }
            case 1:
            {
                suit = CardConfig.Suit.Hearts;
                rank = index % 13 + 1;
                break;
            }
            case 2:
            {
                suit = CardConfig.Suit.Diamonds;
                // Example: index 27 gives 27 / 13 = 2, Diamonds, and rank 27 % 13 + 1 = 2.
                rank = index % 13 + 1;
                break;
            }
            case 3:
            {
                suit = CardConfig.Suit.Clubs;
                rank = index % 13 + 1;
                break;
            }
        }

        return Find( suit, rank );
    }

    public CardConfig Find( CardConfig.Suit suit, int rank )
    {
        return cardConfigs[suit][rank];
    }
}
