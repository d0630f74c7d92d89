/*
 * Blackboard item that equals any other non-null item of exactly the same runtime type.
 */
using System;
using Norbevex.Foundation.Base.Logging;

public class BackToChunk : BlackboardItem
{
    public override bool Equals(BlackboardItem other)
    {
        return other != null && GetType().Equals(other.GetType());
    }
}
