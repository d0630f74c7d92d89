/*
 * Moves a Spine butterfly between tableau cards on butterfly levels, blocking the card it sits on,
 * and records each step so undo can reverse it. Setup makes the first jump and subscribes to deck
 * and tableau discards. Deck discards count up until the counter reaches butterflyNumber, then a
 * jump is attempted. If no slot is free the butterfly is queued, and the next tableau discard
 * retries the jump; discarding its card while it is the last slot sends it off to a fixed point.
 * Each handled discard pushes one record onto undoButterflyStack, and UndoButterfly pops one to
 * restore the counter, queued flag and position.
 */
using System.Collections.Generic;

using DG.Tweening;

using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;

using Spine.Unity;

using UnityEngine;
using UnityEngine.UI;

public class ButterflyController : MonoBehaviour
{
    public SkeletonAnimation butterflySkeleton;
    public string butterflyIdle;
    public string butterflyMove;

    /// <summary>
    /// Holds one record per handled discard, newest on top; ResetUndo empties it.
    /// </summary>
    private readonly Stack<ButterflyAction> undoButterflyStack = new Stack<ButterflyAction>();
    /// <summary>
    /// Set when no slot was free; while set, the next tableau discard attempts a jump regardless of
    /// the counter.
    /// </summary>
    private bool isQueued;
    /// <summary>
    /// Card the butterfly sits on and keeps disabled; null until the first jump.
    /// </summary>
    private Card currentCard;
    /// <summary>
    /// Deck discards since the last jump or settle, compared against butterflyNumber.
    /// </summary>
    private int counter;
    private int butterflyNumber;

    private GameController gameController;

    private bool isDisabledExternally;

    private void Awake()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure( this );
    }

    public void Setup( GameController gameController )
    {
        // Non-butterfly levels return before storing the controller or subscribing, so none of the
        // discard handlers ever run.
        if ( !gameController.levelConfig.isButterflyLevel ) return;

        this.gameController = gameController;

        Debug.Log( "Go for first jump." );
        // currentCard is still null here, so any available slot can be picked for the first jump.
        StartJumpingProcess();

        gameController.AddOnDiscardFromDeckListener( DiscardFromDeck );
        gameController.AddOnDiscardFromTableauListener( DiscardFromTableau );
    }

    private void DiscardFromDeck( Card card, System.Action action )
    {
        counter++;
        // When the jump runs, StartJumpingProcess pushes its own record instead, keeping one
        // record per discard.
        if ( !TryToJump() )
        {
            // Stores the value before this discard. Example: butterflyNumber 3, counter goes from
            // 1 to 2, no jump, and the record holds 1.
            undoButterflyStack.Push( new ButterflyCounterIncrease( counter - 1 ) );
        }

        action();
    }

    private void DiscardFromTableau( Card card, System.Action action )
    {
        // It means discarding the butterfly's card from tableau
        // It must be a check since swap cards can results in discarding the butterfly card from tableau
        if ( card.isButterfly )
        {
            var availableButterflySlots = gameController.tableauController.GetAllButterflySlots();
            // Leaves only when the discarded butterfly card is both the last butterfly slot and
            // the one it sits on; otherwise the discard is handled like any other.
            if ( availableButterflySlots.Count == 1 && availableButterflySlots[0].Equals( currentCard ) )
            {
                ButterflyLeavesTheGame();
                // The marker is turned off and the card unblocked since the butterfly no longer
                // sits on it.
                gameController.gamePresenter.GetCardPresenterOf( currentCard ).ChangeButterflyActiveness( false );
                gameController.tableauController.EnableCard( currentCard );
                // currentCard is kept, so the leave record can refer back to it on undo.
                undoButterflyStack.Push( new ButterflyLeaving( currentCard, counter, isQueued ) );
                action();
                return;
            }
        }

        if ( isQueued )
        {
            // With isQueued set, TryToJump skips the counter check, so a jump is attempted here.
            if ( !TryToJump() )
            {
                undoButterflyStack.Push( new ButterflyNoOp( counter, isQueued ) );
            }
        }
        else
        {
            // Nothing moves, but a record is still pushed so undo pops one per discard.
            undoButterflyStack.Push( new ButterflyNoOp( counter, isQueued ) );
        }

        action();
    }

    private bool TryToJump()
    {
        Debug.Log( $"Counter: {counter}" );
        // Example: butterflyNumber 3 with counter 2 returns false; counter 3, or a queued
        // butterfly, jumps. With butterflyNumber left at 0, every deck discard jumps.
        if ( counter < butterflyNumber && !isQueued ) return false;

        StartJumpingProcess();
        return true;
    }

    private void StartJumpingProcess()
    {
        Debug.Log( "Start Jump Process" );
        var cardToJumpOn = GetAnAvailableCardToJumpOn();
        if ( cardToJumpOn == null )
        {
            Debug.Log( "Nothing Available" );
            QueueTheButterfly();
        }
        else if ( !cardToJumpOn.Equals( currentCard ) )
        {
            JumpOn( cardToJumpOn );
        }
        else
        {
            // The only slot is its own card, even once it has left: the jump ends there, the counter
            // starts over, and the record keeps one undo record per discard.
            undoButterflyStack.Push( new ButterflyNoOp( counter, isQueued ) );
            ResetCounter();
            isQueued = false;
        }
    }

    private void QueueTheButterfly()
    {
        undoButterflyStack.Push( new ButterflyNoOp( counter, isQueued ) );
        // The record keeps the earlier isQueued value, so undo can clear the flag again.
        isQueued = true;
    }

    private void JumpOn( Card card )
    {
        // Pushed before currentCard changes, so it holds the card being left.
        undoButterflyStack.Push( new ButterflyJumpOn( currentCard, counter, isQueued ) );
        Debug.Log( $"Jump on {card}" );
        gameController.tableauController.EnableCard( currentCard );
        currentCard = card;
        var presenter = gameController.gamePresenter.GetCardPresenterOf( currentCard );
        // The undo button stays non-interactable until the 2.5-second tween completes.
        gameController.gamePresenter.undoButton.interactable = false;
        butterflySkeleton.AnimationState.SetAnimation( 0, butterflyMove, false );
        butterflySkeleton.AnimationState.AddAnimation( 0, butterflyIdle, true, 0f );
        butterflySkeleton.transform.DOMove( presenter.transform.position, 2.5f ).OnComplete( () => gameController.gamePresenter.undoButton.interactable = true );
        gameController.tableauController.DisableCard( currentCard );
        ResetCounter();
        isQueued = false;
    }

    /// <summary>
    /// Returns null for a null or empty slot list.
    /// </summary>
    private Card GetAnAvailableCardToJumpOn()
    {
        var availableButterflySlots = gameController.tableauController.GetAvailableButterflySlots();
        if ( availableButterflySlots == null || availableButterflySlots.Count == 0 ) return null;
        // A single slot is returned even if it is the current card; StartJumpingProcess handles
        // that case.
        if ( availableButterflySlots.Count == 1 ) return availableButterflySlots[0];

        Card result;
        do
        {
            // Redraws at random while the pick equals the current card.
            result = availableButterflySlots.RandomOne();
        }
        while ( result.Equals( currentCard ) );

        return result;
    }

    private void ButterflyLeavesTheGame()
    {
        gameController.gamePresenter.undoButton.interactable = false;
        butterflySkeleton.AnimationState.SetAnimation( 0, butterflyMove, false );
        butterflySkeleton.AnimationState.AddAnimation( 0, butterflyIdle, true, 0f );
        // Flies to a fixed world point rather than to a card.
        butterflySkeleton.transform.DOMove( new Vector3( 15f, 3f, 0f ), 2.5f ).OnComplete( () => gameController.gamePresenter.undoButton.interactable = true );
    }

    private void ResetCounter()
    {
        counter = 0;
    }

    public void SetButterflyNumber( int butterflyNumber )
    {
        this.butterflyNumber = butterflyNumber;
    }

    public void UndoButterfly()
    {
        if ( isDisabledExternally ) return;

        if ( undoButterflyStack.Count == 0 ) return;

        var undoButterflyAction = undoButterflyStack.Pop();
        // Dispatches on the record's runtime type; a record matching no case is dropped with
        // nothing restored.
        switch ( undoButterflyAction )
        {
            case ButterflyNoOp action:
                counter = action.counter;
                isQueued = action.isQueued;
                break;
            case ButterflyCounterIncrease action:
                counter = action.counter;
                break;
            case ButterflyJumpOn action:
                UndoButterflyJumpOn( action );
                break;
            case ButterflyLeaving action:
                UndoButterflyLeaving( action );
                break;
        }
    }

    private void UndoButterflyJumpOn( ButterflyJumpOn butterflyJumpOn )
    {
        // Unblocks the card being left before currentCard is replaced.
        gameController.tableauController.EnableCard( currentCard );
        gameController.gamePresenter.undoButton.interactable = false;

        currentCard = butterflyJumpOn.previousCard;

        // A null previous card means this undoes the first jump, so the butterfly flies to a fixed
        // point instead of a card.
        if ( currentCard == null )
        {
            butterflySkeleton.transform.DOMove( new Vector3( 0f, 10f, 0f ), 1f ).OnComplete( () => gameController.gamePresenter.undoButton.interactable = true );
        }
        else
        {
            var presenter = gameController.gamePresenter.GetCardPresenterOf( currentCard );
            butterflySkeleton.transform.DOMove( presenter.transform.position, 1f ).OnComplete( () => gameController.gamePresenter.undoButton.interactable = true );
            Debug.Log( $"Jump on {currentCard}" );
            gameController.tableauController.DisableCard( currentCard );
        }

        // Counter and queued flag return to their values when the jump was recorded.
        counter = butterflyJumpOn.counter;
        isQueued = butterflyJumpOn.isQueued;
    }

    private void UndoButterflyLeaving( ButterflyLeaving butterflyLeaving )
    {
        var presenter = gameController.gamePresenter.GetCardPresenterOf( butterflyLeaving.previousCard );
        // The leave record keeps the card, so its butterfly marker can be turned back on and the
        // card blocked again.
        presenter.ChangeButterflyActiveness( true );
        gameController.tableauController.DisableCard( butterflyLeaving.previousCard );

        gameController.gamePresenter.undoButton.interactable = false;
        butterflySkeleton.transform.DOMove( presenter.transform.position, 1f ).OnComplete( () => gameController.gamePresenter.undoButton.interactable = true );

        // currentCard is unchanged because leaving never cleared it.
        counter = butterflyLeaving.counter;
        isQueued = butterflyLeaving.isQueued;
    }

    public void ResetUndo()
    {
        // Only the history is cleared; the butterfly's card, counter and queued flag stay as they
        // are.
        undoButterflyStack.Clear();
    }
}
