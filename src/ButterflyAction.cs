/// <summary>
/// An undo record of the butterfly; ButterflyController tells them apart by type.
/// </summary>
public interface ButterflyAction
{
}

/// <summary>
/// counter is the value that undo restores when this record is popped.
/// </summary>
public class BasicButterflyAction : ButterflyAction
{
    public int counter;

    public BasicButterflyAction( int counter )
    {
        this.counter = counter;
    }
}

public class ButterflyNoOp : BasicButterflyAction
{
    public bool isQueued;

    public ButterflyNoOp( int counter, bool isQueued ) : base( counter )
    {
        this.isQueued = isQueued;
    }
}

/// <summary>
/// Pushed by a deck discard that triggers no jump; counter holds the value before the increment.
/// </summary>
public class ButterflyCounterIncrease : BasicButterflyAction
{
    public ButterflyCounterIncrease( int counter ) : base( counter )
    {
    }
}

/// <summary>
/// previousCard is the card sat on before the jump, null for the first jump made in Setup.
/// </summary>
public class ButterflyJumpOn : BasicButterflyAction
{
    public Card previousCard;
    public bool isQueued;

    public ButterflyJumpOn( Card previousCard, int counter, bool isQueued ) : base( counter )
    {
        this.previousCard = previousCard;
        this.isQueued = isQueued;
    }
}

public class ButterflyLeaving : BasicButterflyAction
{
    public Card previousCard;
    public bool isQueued;

    public ButterflyLeaving( Card previousCard, int counter, bool isQueued ) : base( counter )
    {
        this.previousCard = previousCard;
        this.isQueued = isQueued;
    }
}
