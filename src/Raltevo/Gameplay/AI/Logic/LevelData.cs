/*
 * Declares LevelData as an empty class without fields or methods.
 */
using UnityEngine;

namespace Raltevo.Gameplay.AI.Logic
{
    public class LevelData
    {
    }
}
