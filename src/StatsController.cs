using Norbevex.Foundation.Base;

/// <summary>
/// Counts one match: the credits earned, the boosters bought, and the draw pile's size and the
/// cards drawn from it.
/// </summary>
public class StatsController
{
    public readonly ListenableVariable<int> totalTableaCredit = new ListenableVariable<int>(0);
    public readonly ListenableVariable<int> totalUsedUndo = new ListenableVariable<int>(0);
    public readonly ListenableVariable<int> totalUsedWildCard = new ListenableVariable<int>(0);
    public readonly ListenableVariable<int> totalUsedMoreCard = new ListenableVariable<int>(0);
    public readonly ListenableVariable<int> totalDrawPileCards = new ListenableVariable<int>(0);
    private int usedDrawPileCards;

    /// <summary>
    /// Reads the deck of the registered GameController, so it runs after the deal.
    /// </summary>
    public void InitDrawPileCardNumber()
    {
        totalDrawPileCards.SetValue(ServiceLocator.Find<GameController>().DeckCards().Count);
    }

    public void IncreaseDrawPileCardNumber(int number)
    {
        Add(totalDrawPileCards, number);
    }

    public void DecreaseDrawPileCardNumber(int number)
    {
        Add(totalDrawPileCards, -number);
    }

    public void IncreaseUsedDrawPileCard()
    {
        usedDrawPileCards++;
    }

    public void DecreaseUsedDrawPileCard()
    {
        usedDrawPileCards--;
    }

    public int NumberOfUsedDrawPileCards()
    {
        return usedDrawPileCards;
    }

    public void AddScore(int score)
    {
        Add(totalTableaCredit, score);
    }

    public int TableauCredits()
    {
        return totalTableaCredit.Value();
    }

    public void IncreaseUsedUndo()
    {
        Add(totalUsedUndo, 1);
    }

    public void IncreaseUsedWildCard()
    {
        Add(totalUsedWildCard, 1);
    }

    public void IncreaseUsedExtraCard()
    {
        Add(totalUsedMoreCard, 1);
    }

    private static void Add(ListenableVariable<int> variable, int amount)
    {
        variable.SetValue(variable.Value() + amount);
    }
}
