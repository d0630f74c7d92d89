using System.Collections.Generic;

/// <summary>
/// A level played in stages, each a LevelConfig of its own. The next stage is dealt once the
/// ladder cards of the current one are cleared, and only the last stage can be won.
/// </summary>
public class LevelConfigLadder : LevelConfig
{
    public List<LevelConfig> stages = new List<LevelConfig>();
}
