/// <summary>
/// Data-free blackboard signal; equal to any other LuckyWheel instance.
/// </summary>
public class LuckyWheel : BlackboardItem
{
    public override bool Equals(BlackboardItem other)
    {
        return other != null && GetType().Equals(other.GetType());
    }
}
