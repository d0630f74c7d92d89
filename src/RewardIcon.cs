/*
 * A world-space label that shows a reward amount and can destroy its own GameObject when asked.
 */
using Norbevex.Foundation.Base;
using RTLTMPro;
using UnityEngine;

public class RewardIcon : MonoBehaviour, Destroyable
{
  public RTLTextMeshPro3D textMeshPro;

  public void Setup(int amount)
  {
    textMeshPro.text = amount.ToString();
  }

  public void Destroy()
  {
    Destroy(gameObject);
  }
}
