using System;
using System.Collections.Generic;

/// <summary>
/// A level whose connected card pairs are tied by a rope: a card plays only with its partner face
/// up and free, and both leave together.
/// </summary>
public class LevelConfigRope : LevelConfig
{
    [Serializable]
    public class Connection
    {
        public int firstCardId;
        public int secondCardId;
    }

    public List<Connection> connections = new List<Connection>();
}
