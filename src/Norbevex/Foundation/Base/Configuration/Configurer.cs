namespace Norbevex.Foundation.Base.Configuration
{
    /// <summary>
    /// What every configurer is, whatever type it configures, so configurers of different types
    /// can be held together.
    /// </summary>
    public interface Configurer
    {
    }

    /// <summary>
    /// Contravariant, so a configurer of a base type also serves its subclasses: a
    /// Configurer&lt;RewardController&gt; is a Configurer&lt;ChallengeLevelRewardController&gt;.
    /// </summary>
    public interface Configurer<in T> : Configurer
    {
        void Configure(T entity);
    }
}
