/// <summary>
/// Data-free blackboard signal; equal to any other RetryLevel instance.
/// </summary>
public class RetryLevel : BlackboardItem
{
    public override bool Equals(BlackboardItem other)
    {
        return other != null && GetType().Equals(other.GetType());
    }
}
