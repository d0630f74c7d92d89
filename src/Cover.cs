/*
 * Tests whether a position lies on the covered side of one boundary coordinate supplied by the
 * subclass, with direction picking the side.
 */
using UnityEngine;

public abstract class Cover
{
    public Direction direction;

    public bool IsCovered(Vector3 position)
    {
        var coverPosition = Position();
        if (direction == Direction.Left)
        {
            return position.x <= coverPosition;
        }

        if (direction == Direction.Right)
        {
            return coverPosition <= position.x;
        }

        if (direction == Direction.Up)
        {
            return coverPosition <= position.y;
        }

        if (direction == Direction.Down)
        {
            return position.y <= coverPosition;
        }

        throw new System.Exception($"Direction {direction} does not exist!");
    }

    /// <summary>
    /// Compared with position.x for Left and Right and with position.y for Up and Down; a position
    /// exactly on the boundary counts as covered.
    /// </summary>
    protected abstract float Position();

    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }
}
