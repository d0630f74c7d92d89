/// <summary>
/// Blackboard item carrying a pyramid id and row; Equals checks runtime type only, so neither field
/// affects equality.
/// </summary>
public class RowPassed : BlackboardItem
{
    public int pyramidId;
    public int currentRow;

    public RowPassed() { }

    public RowPassed(int pyramidId, int currentRow)
    {
        this.pyramidId = pyramidId;
        this.currentRow = currentRow;
    }

    public override bool Equals(BlackboardItem other)
    {
        return other != null && GetType().Equals(other.GetType());
    }
}
