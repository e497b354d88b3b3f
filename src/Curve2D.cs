/*
 * Stores a 2D path as two XNA Curves, one per axis, keyed by the same time values. AddPoint
 * appends matching keys to both, SetTangents then smooths every key from its neighbours, and
 * GetPointOnCurve evaluates both axes at one time. Both curves oscillate outside their key range,
 * so times before the first key or after the last bounce back along the path.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Flight
{
    public class Curve2D
    {
        public Curve curveX = new Curve();
        public Curve curveY = new Curve();



        public Curve2D()
        {
            curveX.PostLoop = CurveLoopType.Oscillate;
            curveY.PostLoop = CurveLoopType.Oscillate;
            curveX.PreLoop = CurveLoopType.Oscillate;
            curveY.PreLoop = CurveLoopType.Oscillate;
        }

        /// <summary>
        /// Relies on curveX and curveY having the same key count, which AddPoint keeps. An end key
        /// uses itself as the missing neighbour, which makes its outer tangent zero.
        /// </summary>
        public void SetTangents()
        {
            for (int i = 0; i < curveX.Keys.Count; ++i)
            {
                // prev point just uses same point if first one.
                int p = i - 1;
                if (p < 0)
                    p = i;
                // next point just uses same point if last one.
                int n = i + 1;
                if (n == curveX.Keys.Count)
                    n = i;

                CurveKey prev = curveX.Keys[p];
                CurveKey next = curveX.Keys[n];
                CurveKey cur = curveX.Keys[i];
                SetCurveKeyTangent(ref prev, ref cur, ref next);
                curveX.Keys[i] = cur;

                prev = curveY.Keys[p];
                next = curveY.Keys[n];
                cur = curveY.Keys[i];
                SetCurveKeyTangent(ref prev, ref cur, ref next);
                curveY.Keys[i] = cur;
            }
        }

        /// <summary>
        /// Splits the change between the two neighbours across the two segments in proportion to
        /// their lengths. With prev at 0 holding value 0, cur at 1 and next at 3 holding 6,
        /// TangentIn is 6*1/3 = 2 and TangentOut is 6*2/3 = 4. Equal neighbour values give flat
        /// tangents, which also avoids dividing by zero when there is a single key.
        /// </summary>
        private static void SetCurveKeyTangent(ref CurveKey prev, ref CurveKey cur, ref CurveKey next)
        {
            float dt = next.Position - prev.Position;
            float dv = (next.Value - prev.Value);

            if (Math.Abs(dv) < float.Epsilon)
            {
                cur.TangentIn = 0;
                cur.TangentOut = 0;
            }
            else
            {
                cur.TangentIn = dv * (cur.Position - prev.Position) / dt;
                cur.TangentOut = dv * (next.Position - cur.Position) / dt;
            }
        }

        public void AddPoint(Vector2 point, float time)
        {
            curveX.Keys.Add(new CurveKey(time, point.X, 0, 0, CurveContinuity.Smooth));
            curveY.Keys.Add(new CurveKey(time, point.Y, 0, 0, CurveContinuity.Smooth));
        }

        public Vector2 GetPointOnCurve(float time)
        {
            float x = curveX.Evaluate(time);
            float y = curveY.Evaluate(time);
            return new Vector2(){X=x, Y=y};
        }

        public int GetNumPoints()
        {
            return curveX.Keys.Count;
        }

        /// <summary>
        /// Needs at least one point. Z is ignored, and tangents keep their old values until
        /// SetTangents runs again.
        /// </summary>
        public void ChangeLastPoint(Vector3 newPos)
        {
            curveX.Keys[curveX.Keys.Count - 1].Value = newPos.X;
            curveY.Keys[curveY.Keys.Count - 1].Value = newPos.Y;
        }

    }
}
