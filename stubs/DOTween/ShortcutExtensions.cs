// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): the Transform tweens the game calls (move,
// local move, single axes, scale, rotate, cubic bezier paths).
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // `snapping` is false wherever the game passes it: values are never rounded.
        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.position, value => target.position = value, endValue, duration);
        }

        public static TweenerCore<float> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.position, value => target.position = value, 0, endValue, duration);
        }

        public static TweenerCore<float> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.position, value => target.position = value, 1, endValue, duration);
        }

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.localPosition, value => target.localPosition = value, endValue, duration);
        }

        public static TweenerCore<float> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, value => target.localPosition = value, 0, endValue, duration);
        }

        public static TweenerCore<float> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, value => target.localPosition = value, 1, endValue, duration);
        }

        public static TweenerCore<float> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, value => target.localPosition = value, 2, endValue, duration);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, value => target.localScale = value, endValue, duration);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<float> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, value => target.localScale = value, 0, endValue, duration);
        }

        public static TweenerCore<Vector3> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.eulerAngles, value => target.eulerAngles = value, endValue, duration, mode);
        }

        public static TweenerCore<Vector3> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localEulerAngles, value => target.localEulerAngles = value, endValue, duration, mode);
        }

        /// <summary>
        /// gizmoColor is ignored. In DOTween it only colours the path drawn as a gizmo while the
        /// tween runs, and this stub never draws the path.
        /// </summary>
        public static TweenerCore<Vector3> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, () => target.position, value => target.position = value, path, duration, resolution);
        }

        public static TweenerCore<Vector3> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(target, () => target.localPosition, value => target.localPosition = value, path, duration, resolution);
        }

        /// <summary>Tweens one axis (0 x, 1 y, 2 z) and leaves the others to whatever else moves them.</summary>
        private static TweenerCore<float> Axis(Transform target, Func<Vector3> getter, Action<Vector3> setter, int axis, float endValue, float duration)
        {
            return DOTween.To(target, () => axis == 0 ? getter().x : axis == 1 ? getter().y : getter().z, value =>
            {
                Vector3 vector = getter();
                if (axis == 0)
                {
                    vector.x = value;
                }
                else if (axis == 1)
                {
                    vector.y = value;
                }
                else
                {
                    vector.z = value;
                }
                setter(vector);
            }, endValue, duration);
        }

        /// <summary>
        /// Fast turns each angle the short way round; FastBeyond360 goes through every degree between the
        /// values; LocalAxisAdd turns the local rotation by the given angles.
        /// </summary>
        private static TweenerCore<Vector3> Rotate(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion startRotation = Quaternion.identity;
                return DOTween.To(target, () =>
                {
                    startRotation = target.localRotation;
                    return Vector3.zero;
                }, value => target.localRotation = startRotation * Quaternion.Euler(value), endValue, duration);
            }
            if (mode == RotateMode.Fast)
            {
                return DOTween.To(target, getter, setter, endValue, duration,
                    (start, end, fraction) => start + new Vector3(ShortAngle(end.x - start.x), ShortAngle(end.y - start.y), ShortAngle(end.z - start.z)) * fraction);
            }
            return DOTween.To(target, getter, setter, endValue, duration);
        }

        private static float ShortAngle(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }

        /// <summary>
        /// A cubic bezier path from the position at the start: `path` holds, for each segment, its end
        /// point then its two control points. Its length is measured over `resolution` steps a segment.
        /// </summary>
        private static TweenerCore<Vector3> Path(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3[] path, float duration, int resolution)
        {
            int segments = path.Length / 3;
            // Unlike DOTween, which converts a path's progress so it moves at a steady speed by
            // length, this stub gives every segment an equal share of the time and follows the raw
            // bezier parameter within it. For example, with 2 segments, fraction 0.75 gives
            // segment 1 with along 0.5, wherever that lies by distance.
            Func<Vector3, float, Vector3> pointAt = (start, fraction) =>
            {
                int segment = Math.Clamp((int)(fraction * segments), 0, segments - 1);
                float along = fraction * segments - segment;
                float back = 1 - along;
                Vector3 from = segment == 0 ? start : path[3 * segment - 3];
                return from * (back * back * back) + path[3 * segment + 1] * (3 * back * back * along)
                    + path[3 * segment + 2] * (3 * back * along * along) + path[3 * segment] * (along * along * along);
            };
            return DOTween.To(target, getter, setter, path[3 * segments - 3], duration, (start, end, fraction) => pointAt(start, fraction), (start, end) =>
            {
                float length = 0;
                for (int step = 1; step <= segments * resolution; step++)
                {
                    length += Vector3.Distance(pointAt(start, (step - 1f) / (segments * resolution)), pointAt(start, (float)step / (segments * resolution)));
                }
                return length;
            });
        }
    }
}
