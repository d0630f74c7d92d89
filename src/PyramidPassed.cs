/// <summary>
/// Blackboard item carrying a pyramid id; Equals checks runtime type only, so pyramidId never
/// affects equality.
/// </summary>
public class PyramidPassed : BlackboardItem
{
    public int pyramidId;

    public PyramidPassed() { }

    public PyramidPassed(int pyramidId)
    {
        this.pyramidId = pyramidId;
    }

    public override bool Equals(BlackboardItem other)
    {
        return other != null && GetType().Equals(other.GetType());
    }
}
