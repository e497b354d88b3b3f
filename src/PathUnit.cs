/*
 * Flies a unit toward the head of a waypoint list, eases its drawn rotation toward its heading,
 * and draws it with a shadow, a smoke trail and a textured ribbon along the remaining path.
 * AddPointToPath appends points, and UpdatePath drops the head point once the unit is within 25
 * units of it and rebuilds CurvePath. Each frame Update re-aims Velocity at Path[0], moves the
 * unit and ages smoke; once the death animation plays it advances only the explosion and debris.
 * RotatePlane sets the target Angle, which Update eases into currAngle for Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Flight
{
    public class PathUnit : Unit
    {
        /// <summary>
        /// Units per millisecond: Update adds Velocity times elapsed milliseconds to Pos, so 0.03
        /// moves 30 units per second.
        /// </summary>
        public double Speed = 0.03f;

        public List<Vector2> Path;
        protected Curve2D CurvePath;

        public double Angle;
        public double LastAngle;
        double interpolate;

        /// <summary>
        /// Subtracted from every point passed to AddPointToPath before it is stored.
        /// </summary>
        public Vector2 ClickOffset = Vector2.Zero;

        public bool AutoPilot;
        public bool Civil;
        /// <summary>
        /// Under AutoPilot, Update stops moving the unit once it is within 45 units of this point.
        /// </summary>
        public Vector2 StopLocation;

        double currAngle;

        /// <summary>
        /// Counted down by elapsed milliseconds while positive, so it can end slightly below zero.
        /// </summary>
        public int Entering = 3000;

        public Vector2 StartPos;

		public bool WarningBlink;

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="Content"></param>
		public PathUnit(ContentManager Content)
        {
            Path = new List<Vector2>();
            Velocity = new Vector2(0, (float)-Speed);
            CurvePath = new Curve2D();

            explosion = new ExplosionAnimation(Content);
            explosion.Setup(Vector2.Zero, 70, 70);
        }

        /// <summary>
        /// Clears the list and both curve key sets together so Path and CurvePath stay in step.
        /// </summary>
        public void ClearPath()
        {
            Path.Clear();
            CurvePath.curveX.Keys.Clear();
            CurvePath.curveY.Keys.Clear();
        }

        /// <summary>
        /// Edits the plane's path if the angle from its direction to the next point
        /// is greater than 0.5 radians.
        /// </summary>
        public void SmoothTurn()
        {
            // Needs at least one waypoint. Aims Velocity at Path[0], but if that direction is more
            // than 0.5 radians from the current Velocity, the target direction is rotated by plus
            // or minus 0.5 radians instead.
            Vector2 p = Path[0];

            Vector2 dir = p - Pos;
            Vector2 dir2 = Velocity;
            dir.Normalize();
            dir2.Normalize();

            double angle = (float)Math.Acos(Vector2.Dot(dir, dir2));

            float maxTurn = 0.5f;

            if (angle > maxTurn)
            {
                // Crossing (x, 0, y) with UnitY gives (-y, 0, x), a perpendicular; the sign of its
                // dot with the current heading picks the rotation direction.
                Vector3 r = Vector3.Cross(new Vector3(dir.X, 0, dir.Y), Vector3.UnitY);
                if (Vector2.Dot(new Vector2(r.X, r.Z), dir2) < 0)
                {
                    r = Vector3.Transform(new Vector3(dir.X, 0, dir.Y), Matrix.CreateRotationY(maxTurn));
                }
                else
                {
                    r = Vector3.Transform(new Vector3(dir.X, 0, dir.Y), Matrix.CreateRotationY(-maxTurn));
                }

                // Has no effect on the result, since Velocity is normalized below.
                r *= 10;
                dir = new Vector2(r.X, r.Z);
            }

            Velocity = dir;
            Velocity.Normalize();
            Velocity *= (float)Speed;
        }

        /// <summary>
        /// Add a position to the plane's path.
        /// </summary>
        /// <param name="p"></param>
        public Vector2 AddPointToPath(Vector2 p)
        {
            // On autopilot the point is ignored and returned without the ClickOffset adjustment.
            if (AutoPilot)
                return p;

            p = p - ClickOffset;

            // Just before the third point is added, Velocity and Angle are aimed at the current
            // last waypoint.
            if (Path.Count == 2)
            {
                Vector2 p1 = Path[Path.Count - 1];
                Velocity = p1 - Pos;
                Velocity.Normalize();
                Velocity = Vector2.Multiply(Velocity, (float)Speed);

                RotatePlane(Velocity);
            }

            // Only the first point of an empty path enters CurvePath here; later points reach the
            // curve only when UpdateCurvePath rebuilds it.
            if (Path.Count > 0)
            {
                Path.Add(p);
            }
            else
            {
                Path.Add(p);
                CurvePath.AddPoint(p, CurvePath.GetNumPoints());
                CurvePath.SetTangents();
            }

            // Checks at once whether the unit already sits within 25 units of its first point.
            if (Path.Count == 1)
            {
                UpdatePath();
            }

            return p;
        }

        /// <summary>
        /// Move the plane along its path.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime, BulletManager bulletMan)
        {
            if (Entering > 0)
                Entering -= gameTime.ElapsedGameTime.Milliseconds;

            double currAngleDegrees = Angle * (180 / Math.PI);
            double lastAngleDegrees = LastAngle * (180 / Math.PI);

            // Wraps the angle difference into -180..180 degrees so the turn takes the short way;
            // the double modulo keeps C#'s negative remainders in range. Example: Angle 350°,
            // LastAngle 10° gives 340, then (520 % 360 + 360) % 360 = 160, minus 180 = -20.
            currAngle = (((currAngleDegrees - lastAngleDegrees + 180) % 360 + 360) % 360) - 180;
            currAngle *= (Math.PI / 180);

            // Closes 0.6 × ms × 0.01 of the gap per frame: at 16 ms that is 9.6%, so a -20° gap
            // shrinks by about 1.9°.
            currAngle = LastAngle + (currAngle * 0.6f) * (gameTime.ElapsedGameTime.Milliseconds * 0.01f);
            LastAngle = currAngle;

            if (Blink >= 0)
                Blink -= gameTime.ElapsedGameTime.Milliseconds * 2;

            if (BurstFireDelay >= 0)
                BurstFireDelay -= gameTime.ElapsedGameTime.Milliseconds;

            PlaceSmokeCounter += gameTime.ElapsedGameTime.Milliseconds;

            // Smoke cap rises as Health falls, truncated: Health 5 gives 0, 3 gives 3, 1 gives 6.
            MaxSmokeParticles = (int)((5 - Health) * 1.5f);

            // A particle is dropped about every 250 ms, except for AIUnit; the oldest is removed
            // past the cap, so at cap 0 the new one goes at once.
            if (PlaceSmokeCounter > 250 && !(this is AIUnit))
            {
                PlaceSmokeCounter = 0;

                SmokeParticles.Add(new Particle(Pos, Vector2.Zero));

                if (SmokeParticles.Count > MaxSmokeParticles)
                    SmokeParticles.RemoveAt(0);
            }

            for (int i = SmokeParticles.Count - 1; i > -1; i--)
            {
                Particle p = SmokeParticles[i];
                p.Duration += gameTime.ElapsedGameTime.Milliseconds;

                // Let the particle go up when landing.
                if (AutoPilot && !Civil)
                    p.Pos += Vector2.UnitY * ((float)gameTime.ElapsedGameTime.Milliseconds / 20);
            }

            // While dying the unit stops moving; the explosion is dropped when its Update returns
            // false, and deathAnim is forced negative once the debris finishes.
            if (playDeathAnim)
            {
                if (explosion != null)
                {
                    if (!explosion.Update(gameTime))
                        explosion = null;
                }

                if (!debris.Update(gameTime))
                    deathAnim = -1;

                deathAnim -= gameTime.ElapsedGameTime.Milliseconds;

                FuturePos = GetFuturePos(50.0f);

                return;
            }

            // Re-aiming every frame overrides any earlier heading; with an empty path the last
            // Velocity is kept.
            if (Path.Count > 0)
            {
                Vector2 p = Path[0];

                Velocity = p - Pos;
                Velocity.Normalize();
                Velocity *= (float)Speed;

                RotatePlane(Velocity);
            }

            // Example: Speed 0.03 over a 16 ms frame moves 0.48 units.
            if (!(AutoPilot && (StopLocation - Pos).Length() < 45))
                Pos += Velocity * gameTime.ElapsedGameTime.Milliseconds;

            FuturePos = GetFuturePos(50.0f);
        }

        /// <summary>
        /// Update the path.
        /// </summary>
        public void UpdatePath()
        {
            // Removes at most the head waypoint per call; Update never calls this, so waypoints
            // are consumed only through AddPointToPath and DrawPath.
            if (Path.Count < 1)
                return;

            Vector2 point = Path[0];
            double distToPoint = (Pos - point).Length();
            if (distToPoint < 25)
            {
                Path.RemoveAt(0);

                UpdateCurvePath();
            }
        }

        /// <summary>
        ///  Rotate the plane so it's facing the next direction.
        /// </summary>
        /// <param name="dir"></param>
        public void RotatePlane(Vector2 dir)
        {
            interpolate = 0;
            // Atan2(X, Y) plus pi, negated and wrapped into [0, 2pi), gives 0 for a heading
            // straight up (0, -1) and pi/2 for one to the right (1, 0).
            Angle = Math.Atan2(dir.X, dir.Y) + Math.PI;
            Angle = -Angle;

            if (Angle < 0)
                Angle = Math.PI * 2 + Angle;
        }

        private void UpdateCurvePath()
        {
            CurvePath.curveX.Keys.Clear();
            CurvePath.curveY.Keys.Clear();

            for (int i = 0; i < Path.Count; i++)
            {
                // Keys are index over count, so four points sit at 0, 0.25, 0.5 and 0.75.
                CurvePath.AddPoint(Path[i], (float)i / Path.Count);
            }
            CurvePath.SetTangents();
        }

        /// <summary>
        /// Drawing functions.
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="primitiveBatch"></param>
        public void Draw(SpriteBatch spriteBatch, PrimitiveBatch primitiveBatch, SpriteFont font, Matrix ResolutionScale)
        {
            // While dying, each Draw call shrinks the sprite by 0.1, zeroes Health and draws only
            // debris and explosion.
            if (playDeathAnim)
            {
                SquareSize -= 0.1f;
                Health = 0;
            }

            Color c = Color.White;
            Color planeCol = Color.Black;
            planeCol.A = 70;
            

            if (playDeathAnim)
            {
                debris.Draw(spriteBatch, Debris, ResolutionScale);
                if (explosion != null)
                {
                    explosion.Draw(spriteBatch, false, ResolutionScale);
                    explosion.Draw(spriteBatch, true, ResolutionScale);
                    explosion.Draw2(spriteBatch, false, ResolutionScale);
                } 

                return;
            }

            // Opens its own batch, so the caller must not have it begun; the shadow goes first,
            // half size, 50 units down-right, in translucent black.
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);

            // Draw shadow.
            spriteBatch.Draw(Texture, new Rectangle((int)Pos.X + 50, (int)Pos.Y + 50, (int)(SquareSize * 0.5f), (int)(SquareSize * 0.5f)), null, planeCol, (float)currAngle, new Vector2(Texture.Width * 0.5f, Texture.Height * 0.5f), SpriteEffects.None, 0.0f);

            // Draw plane.
			if (Blink > 0)
			{
				// While Blink is positive the plane switches between normal and red as the parity
				// of Blink / 1000 changes.
				if ((Blink / 1000) % 2 != 0)
				{
					spriteBatch.Draw(Texture, new Rectangle((int)Pos.X, (int)Pos.Y, (int)SquareSize, (int)SquareSize), null, c, (float)currAngle, new Vector2(Texture.Width * 0.5f, Texture.Height * 0.5f), SpriteEffects.None, 0.0f);
				}
				else
				{
					spriteBatch.Draw(Texture, new Rectangle((int)Pos.X, (int)Pos.Y, (int)SquareSize, (int)SquareSize), null, Color.Red, (float)currAngle, new Vector2(Texture.Width * 0.5f, Texture.Height * 0.5f), SpriteEffects.None, 0.0f);
				}
			}
			else
			{
				spriteBatch.Draw(Texture, new Rectangle((int)Pos.X, (int)Pos.Y, (int)SquareSize, (int)SquareSize), null, c, (float)currAngle, new Vector2(Texture.Width * 0.5f, Texture.Height * 0.5f), SpriteEffects.None, 0.0f);
			}

            Color smokeCol = Color.White;
            smokeCol.A = 155;

            // Smoke darkens by 100 per missing health point from 255, down to black.
            smokeCol.B = smokeCol.G = smokeCol.R = (byte)Math.Max(0, smokeCol.B - (5 - Health) * 100);

            for (int i = SmokeParticles.Count - 1; i > -1; i--)
            {
                Particle p = SmokeParticles[i];
                // Smoke grows one unit per 100 ms of age, centred horizontally on the particle.
                float size = p.Duration * 0.01f ;
                spriteBatch.Draw(Smoke, new Rectangle((int)p.Pos.X - (int)(size / 2), (int)p.Pos.Y, (int)size, (int)size), null, smokeCol, (float)currAngle, new Vector2(19, 17), SpriteEffects.None, 0.0f);
            }

            spriteBatch.Draw(Smoke, new Rectangle((int)Pos.X, (int)Pos.Y, 5, 5), null, planeCol, (float)currAngle, new Vector2(0, 0), SpriteEffects.None, 0.0f);  

            spriteBatch.End();
        }

        /// <summary>
        /// Draw the plane's path.
        /// </summary>
        /// <param name="primitiveBatch"></param>
        public void DrawPath(PrimitiveBatch primitiveBatch, Texture2D pathTex, Matrix ResolutionScale)
        {
            // Drops a reached waypoint first so the ribbon starts from the live path.
            if (Path.Count > 0)
                UpdatePath();

            float pathLength = 0;
            Color pColor = Color.White;
            primitiveBatch.Begin(PrimitiveType.TriangleList, pathTex, ResolutionScale);
            if (Path.Count > 0)
            {
                Vector2 v1 = Path[Path.Count - 1];
                float v1UV = 0;
                bool first = true;
                // Walks from the last waypoint back to the unit itself (i = -1), emitting two
                // triangles per segment; the doubled perpendicular scaled by 1.5 each side makes
                // the ribbon 6 units wide.
                for (int i = Path.Count - 2; i >= -1; i--)
                {
                    Vector2 v2;
                    if (i < 0)
                        v2 = Pos;
                    else
                        v2 = Path[i];

                    Vector2 dir = v2 - v1;
                    if (first)
                    {
                        dir.Normalize();
                        Vector3 tangent = Vector3.Cross(new Vector3(dir.X, 0, dir.Y), Vector3.UnitY);
                        Vector2 tangent1 = new Vector2(tangent.X, tangent.Z);
                        tangent1 *= 2;

                        float v2UV = pathLength;
                        dir = v2 - v1;
                        // V advances 0.05 per unit of length, so a 40-unit segment spans 2 in V.
                        pathLength += dir.Length() * 0.05f;
                        v1UV = v2UV;

                        primitiveBatch.AddVertex(v1 + tangent1 * 1.5f, pColor, new Vector2(1.0f, v1UV));
                        primitiveBatch.AddVertex(v1 - tangent1 * 1.5f, pColor, new Vector2(0.0f, v1UV));
                        primitiveBatch.AddVertex(v2 - tangent1 * 1.5f, pColor, new Vector2(0.0f, pathLength));

                        primitiveBatch.AddVertex(v2 - tangent1 * 1.5f, pColor, new Vector2(0.0f, pathLength));
                        primitiveBatch.AddVertex(v2 + tangent1 * 1.5f, pColor, new Vector2(1.0f, pathLength));
                        primitiveBatch.AddVertex(v1 + tangent1 * 1.5f, pColor, new Vector2(1.0f, v1UV));
                    }

                    v1 = v2;
                }
            }
            primitiveBatch.End();
        }

        private double LinearInterpolate(double y1, double y2, double mu)
        {
            return y1 + ((y2 - y1) * mu);
        }

        /// <summary>
        /// Gets a normal direction (1 point).
        /// </summary>
        /// <returns></returns>
        public Vector2 GetDir()
        {
            Vector2 dir = Velocity;
            dir.Normalize();

            return dir;
        }
    }
}
