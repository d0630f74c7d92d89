namespace DefaultNamespace
{
    /// <summary>
    /// Base of what ParentChild.child holds.
    /// </summary>
    [System.Serializable]
    public class Parent
    {
    }
}
