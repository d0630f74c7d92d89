namespace Match3.Development.Base
{
    /// <summary>
    /// Base of the classes whose DevOption methods are developer commands.
    /// </summary>
    public abstract class DevelopmentOptionsDefinition
    {
    }
}
