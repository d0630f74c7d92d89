namespace Norbevex.Foundation.Base.Configuration
{
    public interface ConfigurationManager : Service
    {
        /// <summary>
        /// Applies the configurer found for T, if any. An entity with no configurer keeps its own
        /// values.
        /// </summary>
        void Configure<T>(T entity);

        /// <summary>
        /// Replaces any configurer registered earlier for the same T.
        /// </summary>
        void Register<T>(Configurer<T> configurer);

        /// <summary>
        /// The configurer registered for T itself, else the first one registered for a type T is
        /// assignable to, else null.
        /// </summary>
        Configurer<T> FindConfigurer<T>();

        void RemoveConfigurer<T>();
    }
}
