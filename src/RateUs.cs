/// <summary>
/// Data-free blackboard signal; equal to any other RateUs instance.
/// </summary>
public class RateUs : BlackboardItem
{
    public override bool Equals(BlackboardItem other)
    {
        return other != null && GetType().Equals(other.GetType());
    }
}
