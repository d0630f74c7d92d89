/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using Norbevex.Foundation.Base;
using UnityEngine;

public class LevelReloader : MonoBehaviour
{
}
