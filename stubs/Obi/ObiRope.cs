// Stand-in for Obi Rope (Obi): a rope without physics. It keeps a length made of evenly spaced
// particles; the curve on its GameObject gives the first length, the cursor changes it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obi
{
    public class ObiActor : MonoBehaviour
    {
        private bool inSolver;

        /// <summary>True when the actor joins its solver now, false when it was in it already.</summary>
        public bool AddToSolver(object info)
        {
            bool added = !inSolver;
            inSolver = true;
            return added;
        }
    }

    public class ObiRopeBase : ObiActor
    {
        /// <summary>Distance between two neighbouring particles.</summary>
        private const float ParticleSpacing = 0.1f;

        internal float restLength;

        public int UsedParticles
        {
            get { return (int)Math.Ceiling(restLength / ParticleSpacing) + 1; }
        }

        public float CalculateLength()
        {
            return restLength;
        }
    }

    public class ObiRope : ObiRopeBase
    {
        /// <summary>Lays the rope along the control points of the ObiCurve on its GameObject, over a frame.</summary>
        public IEnumerator GeneratePhysicRepresentationForMesh()
        {
            List<ObiCurve.ControlPoint> points = GetComponent<ObiCurve>().controlPoints;
            restLength = 0;
            for (int i = 1; i < points.Count; i++)
            {
                restLength += Vector3.Distance(points[i - 1].position, points[i].position);
            }
            yield return null;
        }
    }

    public class ObiRopeCursor : MonoBehaviour
    {
        /// <summary>Changes the length of the ObiRope on its GameObject.</summary>
        public void ChangeLength(float newLength)
        {
            GetComponent<ObiRope>().restLength = newLength;
        }
    }

    public class ObiCurve : MonoBehaviour
    {
        public List<ControlPoint> controlPoints = new List<ControlPoint>();

        [Serializable]
        public struct ControlPoint
        {
            public enum BezierCPMode
            {
                Extremety
            }

            public Vector3 position;
            public Vector3 normal;
            public Vector3 inTangent;
            public Vector3 outTangent;
            public BezierCPMode tangentMode;

            public ControlPoint(Vector3 position, Vector3 normal, Vector3 inTangent, Vector3 outTangent, BezierCPMode tangentMode)
            {
                this.position = position;
                this.normal = normal;
                this.inTangent = inTangent;
                this.outTangent = outTangent;
                this.tangentMode = tangentMode;
            }
        }
    }

    public class ObiParticleHandle : MonoBehaviour
    {
        /// <summary>Pins a particle to the handle; without physics nothing moves the particles.</summary>
        public void AddParticle(int index, Vector3 position, Quaternion orientation, float invMass, float invRotationalMass)
        {
        }
    }

    public class ObiSolver : MonoBehaviour
    {
    }
}
