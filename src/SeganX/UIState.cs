namespace SeganX
{
    /// <summary>
    /// Base of the popups that UIManager opens.
    /// </summary>
    public abstract class UIState : Base
    {
        /// <summary>
        /// The system back action: closes the popup unless the popup overrides it.
        /// </summary>
        public virtual void Back()
        {
            Close();
        }

        public void Close()
        {
            Destroy(gameObject);
        }
    }
}
