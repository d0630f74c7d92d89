using System.Collections.Generic;
using Norbevex.Foundation.Base;

/// <summary>
/// Keeps the registered tutorials and which of them are completed; completed ones are not started
/// again.
/// </summary>
public interface TutorialManager : Service
{
    void MarkAsCompleted(Tutorial tutorial);
    ICollection<Tutorial> RegisteredTutorials();
    ICollection<Tutorial> CompletedTutorials();
}
