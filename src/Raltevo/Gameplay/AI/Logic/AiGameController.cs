/*
 * Declares AiGameController as an empty class without fields or methods.
 */
using Raltevo.Gameplay.AI.Utility;
using UnityEngine;

namespace Raltevo.Gameplay.AI.Logic
{
    public class AiGameController
    {
    }
}
