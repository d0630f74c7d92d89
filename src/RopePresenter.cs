/*
 * Wraps an Obi rope that is stretched between two transforms. Setup seeds a tiny two-point curve
 * and starts a coroutine. Once the physical representation is ready, the coroutine adds the rope
 * to the solver, pins its first and last particles to the two transforms, and sets its length to
 * half their distance. ShrinkRope then lets Update reduce the length linearly over a given time,
 * and SetToDefaultLength restores the half-distance length when the rope has collapsed.
 */
using System.Collections;
using Obi;
using UnityEngine;
using UnityEngine.Rendering;

public class RopePresenter : MonoBehaviour
{
  public ObiCurve        obiCurve;
  public ObiRope         obiRope;
  public ObiRopeCursor   obiRopeCursor;
  public ObiSolver       obiSolver;
  public MeshRenderer    meshRenderer;
  public ObiParticleHandle startHandle;
  public Transform       start;
  public ObiParticleHandle endHandle;
  public Transform       end;
  public Material        ropeMaterial;
  public SortingGroup    sortingGroup;

  private float remainedTime;
  private float totalTime;
  private float length;
  private bool  isShrinking;

  private Vector3 startPos;
  private Vector3 destPos;

  /// <summary>
  /// The curve starts as two control points 0.1 units apart on each axis. The real length comes
  /// later, from the cursor in DoSetup.
  /// </summary>
  public RopePresenter Setup(Transform start, Transform end)
  {
    this.start               = start;
    this.end                 = end;
    meshRenderer.material    = ropeMaterial;
    obiCurve.controlPoints.Clear();
    var zero = new Vector3(0, 0, 0);
    obiCurve.controlPoints.Add(new ObiCurve.ControlPoint(zero, zero, zero, zero, ObiCurve.ControlPoint.BezierCPMode.Extremety));
    
    obiCurve.controlPoints.Add(new ObiCurve.ControlPoint(0.1f * Vector3.one, zero, zero, zero, ObiCurve.ControlPoint.BezierCPMode.Extremety));
    StartCoroutine(DoSetup());
    return this;
  }

  public RopePresenter SetSortingLayerAndOrder(string layerName, int order)
  {
    sortingGroup.sortingLayerName = layerName;
    sortingGroup.sortingOrder     = order;

    return this;
  }

  private IEnumerator DoSetup()
  {
    yield return StartCoroutine(obiRope.GeneratePhysicRepresentationForMesh());
    // The end handle uses UsedParticles - 1, so the rope has to be in the solver with its
    // particles generated before the handles are created.
    obiRope.AddToSolver(null);
    CreateHandles();
    var distance = Vector3.Distance(start.position, end.position);
    obiRopeCursor.ChangeLength(distance * .5f);
  }

  private void CreateHandles()
  {
    startHandle.transform.SetParent(start, false);
    startHandle.AddParticle(0, start.position, start.rotation, 0, 0);

    endHandle.transform.SetParent(end, false);
    endHandle.AddParticle(obiRope.UsedParticles - 1, end.position, end.rotation, 0, 0);

    // These positions are read only when the handles are created, and SetToDefaultLength keeps
    // using them.
    startPos = start.position;
    destPos  = end.position;
  }

  public void ShrinkRope(float duration)
  {
    remainedTime = duration;
    totalTime    = duration;
    length       = obiRope.CalculateLength();
    isShrinking  = true;
  }

  /// <summary>
  /// The length is restored only when the current length is 0.1 or less. For example, start and end
  /// 4 units apart give a new length of 2.
  /// </summary>
  public void SetToDefaultLength()
  {
    var distance = Vector3.Distance(startPos,destPos);
    if (obiRope.CalculateLength() > .1f)
      return;
    obiRopeCursor.ChangeLength(distance * .5f);
  }

  private void Update()
  {
    if (!isShrinking)
      return;
    remainedTime -= Time.deltaTime;
    if (remainedTime <= 0)
    {
      isShrinking = false;
      return;
    }

    // The length falls in proportion to the time left. For example, a starting length of 2 over 1
    // s gives 1 at half time. On the final frame the flag clears without setting a new length, so
    // the last small length stays.
    var newLength = length * (remainedTime / totalTime);
    obiRopeCursor.ChangeLength(newLength);
  }
}
