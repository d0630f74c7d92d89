namespace Norbevex.Foundation.Base.TimeManagement
{
    public interface Updatable
    {
        /// <summary>
        /// deltaTime is already scaled by the channel and its parents.
        /// </summary>
        void Update(float deltaTime);
    }
}
