/// <summary>
/// Data-free blackboard signal; equal to any other NextLevel instance.
/// </summary>
public class NextLevel : BlackboardItem
{
    public override bool Equals(BlackboardItem other)
    {
        return other != null && GetType().Equals(other.GetType());
    }
}
