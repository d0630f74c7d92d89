/// <summary>
/// A Condition that a card meets when its rank equals the rank fixed at construction. Equality
/// requires exactly the same type and the same rank. The hash is the rank itself, so equal
/// conditions give equal hashes.
/// </summary>
public class RankCondition : Condition
{
    private readonly int requiredRank;

    public RankCondition(int requiredRank) => this.requiredRank = requiredRank;
    public int RequiredRank() => requiredRank;
    public bool IsSatisfied(Card card) => card.rank == requiredRank;

    private bool Equals(RankCondition other) => requiredRank == other.requiredRank;

    public override bool Equals(object obj) {
        if(obj == null) return false;
        if(ReferenceEquals(this, obj)) return true;
        if(obj.GetType() != GetType()) return false;
        return Equals((RankCondition) obj);
    }

    public override int GetHashCode() => requiredRank;

    public override string ToString() => string.Format("Rank: {0} ", requiredRank);

}
