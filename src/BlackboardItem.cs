/// <summary>
/// Abstract base for blackboard items whose subclasses supply typed equality, with object equality
/// and hashing routed through it.
/// </summary>
public abstract class BlackboardItem : System.IEquatable<BlackboardItem>
{
    public abstract bool Equals(BlackboardItem other);

    public override bool Equals(System.Object obj)
    {
        return this.Equals(obj as BlackboardItem);
    }

    public override int GetHashCode()
    {
        // Hashing only by runtime type keeps equal items of one subclass on the same hash,
        // whatever their fields.
        return this.GetType().GetHashCode();
    }
}
