/*
 * Records game actions on a stack and reverses them newest first. Undo pops one entry and hands it
 * to the matching game controller method, and some entries pull further entries with them through
 * nested calls that never count toward the used-undo stat. Each call that gets past the disabled
 * and empty checks then runs the onUndo listeners and propagates an undo event.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base;

public class UndoController
{
    private GameController gameController;
    private StatsController statsController;
    private Stack<UndoObject> sequence;
    private Action onUndo = () => { };

    /// <summary>
    /// Once set by DisableExternally, nothing in this class clears it, so Undo stays a no-op.
    /// </summary>
    private bool isDisabledExternally = false;

    public void Init(GameController gameController, StatsController statsController)
    {
        this.gameController = gameController;
        this.statsController = statsController;
        sequence = new Stack<UndoObject>();
    }

    public void Add(UndoObject undoObject)
    {
        sequence.Push(undoObject);
    }

    public void DisableExternally()
    {
        isDisabledExternally = true;
    }

    public void Undo(bool increaseUsed)
    {
        if (isDisabledExternally) return;
        if (sequence.Count == 0) return;

        var undoObject = sequence.Pop();

        if (undoObject is UndoDiscard undoDiscard)
        {
            if (undoDiscard.type is UndoDiscard.Type.Tableau or UndoDiscard.Type.TableauConnected)
            {
                // Face-up and purple-card entries lying directly under a tableau discard are
                // undone with it; the loop stops at the first entry of any other kind.
                while (sequence.Count != 0 &&
                       (sequence.Peek() is UndoFaceUp || sequence.Peek() is UndoPurpleCard))
                {
                    var entry = sequence.Pop();
                    switch (entry)
                    {
                        case UndoFaceUp u:
                            gameController.UndoFaceUp(u.card);
                            break;
                        case UndoPurpleCard u:
                            gameController.UndoAddCardToDeckFrontFromPurpleCard(u.purpleCard, u.cards);
                            break;
                        case UndoLockFinish u:
                            gameController.gamePresenter.lockCloudController.UndoLockFinish(u.lockCloudConfig);
                            break;
                        case UndoLockExplode u:
                            gameController.gamePresenter.lockCloudController.UndoLockExplode(u.lockCloudConfig,u.lockConfig,u.index);
                            break;
                    }
                }

                // A connected discard also undoes the next entry down, through a nested call,
                // before this card is restored.
                if (undoDiscard.type == UndoDiscard.Type.TableauConnected)
                {
                    Undo(false);
                }

                gameController.UndoDiscardTableau(undoDiscard.card);
            }
            else
            {
                if (undoDiscard.type == UndoDiscard.Type.Deck)
                {
                    gameController.UndoDiscardDeck(undoDiscard.card);
                }
            }
        }
        else if (undoObject is UndoFaceUp undoFaceUp)
        {
            // A face-up undo continues into the next entry: with Discard(Tableau, A) below
            // FaceUp(B), one Undo unflips B and then restores A, counting one used undo.
            gameController.UndoFaceUp(undoFaceUp.card);
            Undo(false);
        }
        else if (undoObject is UndoLockExplode or UndoLockFinish)
        {
            // A lock is recorded once the card reaches it, after the card's discard, so its entries
            // go with the entry beneath them; the lock itself is not put back.
            Undo(false);
        }

        // Nested calls pass false, so one user undo adds one to the stat however many entries it
        // unwinds.
        if (increaseUsed)
        {
            statsController.IncreaseUsedUndo();
        }

        onUndo();

        ServiceLocator.Find<EventManager>().Propagate(new UndoGameEvent(), this);
    }

    public void ResetSequence()
    {
        sequence.Clear();
    }

    /// <summary>
    /// True when at least one entry remains, even while undo is disabled externally.
    /// </summary>
    public bool IsUndoAvailable()
    {
        return sequence.Count >= 1;
    }

    public void AddOnUndoListener(Action action)
    {
        onUndo += action;
    }
}

/// <summary>
/// Empty base type so entries of every kind share one stack.
/// </summary>
public class UndoObject
{
}

public class UndoDiscard : UndoObject
{
    public readonly Card card;
    public readonly Type type;

    public UndoDiscard(Card card, Type type)
    {
        this.card = card;
        this.type = type;
    }

    /// <summary>
    /// TableauConnected is handled like Tableau but makes Undo unwind one more entry through a
    /// nested call.
    /// </summary>
    public enum Type
    {
        Tableau,
        TableauConnected,
        Deck
    }
}

public class UndoFaceUp : UndoObject
{
    public readonly Card card;

    public UndoFaceUp(Card card)
    {
        this.card = card;
    }
}

public class UndoPurpleCard : UndoObject
{
    public readonly PurpleXCard purpleCard;
    /// <summary>
    /// Passed with the purple card to the game controller's undo of the deck-front addition.
    /// </summary>
    public readonly List<Card> cards;

    public UndoPurpleCard(PurpleXCard purpleCard, List<Card> cards)
    {
        this.purpleCard = purpleCard;
        this.cards = cards;
    }
}

public class UndoLockExplode : UndoObject
{
    public readonly int index;
    public readonly LockCloudConfig.Lock lockConfig;
    public LockCloudConfig lockCloudConfig;

    public UndoLockExplode(LockCloudConfig lockCloudConfig, int index, LockCloudConfig.Lock lockConfig)
    {
        this.lockCloudConfig = lockCloudConfig;
        this.index = index;
        this.lockConfig = lockConfig;
    }
}

public class UndoLockFinish : UndoObject
{
    public readonly LockCloudConfig lockCloudConfig;

    public UndoLockFinish(LockCloudConfig lockCloudConfig)
    {
        this.lockCloudConfig = lockCloudConfig;
    }
}
