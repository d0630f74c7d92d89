using Norbevex.Foundation.Base;

/// <summary>
/// The player's profile service. It keeps no state of its own.
/// </summary>
public class ProfileManager : Service
{
}
