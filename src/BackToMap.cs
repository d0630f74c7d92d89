/// <summary>
/// Data-free blackboard signal; equal to any other BackToMap instance.
/// </summary>
public class BackToMap : BlackboardItem
{
    public override bool Equals(BlackboardItem other)
    {
        return other != null && GetType().Equals(other.GetType());
    }
}
