using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;

namespace Flight
{
	public class AIUnit : PathUnit
	{
		Unit Target;
		int AvoidReactionTime = 1000, AimReactionTime = 1000;

		public AIUnit(ContentManager Content) : base(Content) {
			SquareSize = 50;
			Speed = 15f / 1000f;
		}

		public void Update(GameTime gameTime, BulletManager bulletMan, List<AIUnit> allies, List<Unit> players, LevelType levelType)
		{
			// AutoPilot covers the death animation; only base.Update runs then.
			if (!AutoPilot) // When death animation is running, don't update Paths or AI!
			{
				if (AvoidReactionTime <= 0)
				{
					//Avoid other AI units
					foreach (AIUnit otherU in allies)
					{
						if (otherU != this)
						{
							Vector2 dif = FuturePos - otherU.FuturePos;
							if (dif.Length() < 50)
							{
								// After an avoid move the unit waits 200 ms before checking again.
								AvoidReactionTime = 200;
								DoEvasiveAction(allies);
								break;
							}
						}
					}
				}

				if (AimReactionTime <= 0)
				{
					// Who's closest? Go towards closest..
					bool CivilFound = false;
					foreach (PathUnit p in players)
					{
						// && binds first: a unit within 500 px is chased until a Civil one is
						// found, and any Civil unit is always chased, so the last match in the
						// list wins.
						if ((Pos - p.Pos).Length() < 500 && !CivilFound || p.Civil)
						{
							if (p.Civil)
								CivilFound = true;
							Path.Clear();
							SetNewPos(p.Pos);
						}
					}
				}

				if (AvoidReactionTime >= 0)
					AvoidReactionTime -= gameTime.ElapsedGameTime.Milliseconds;

				AimReactionTime -= gameTime.ElapsedGameTime.Milliseconds;

				if (BurstFireDelay >= 0)
					BurstFireDelay -= gameTime.ElapsedGameTime.Milliseconds;

				UpdatePath();
			}
			base.Update(gameTime, bulletMan);
		}

		void DoEvasiveAction(List<AIUnit> allies)
		{
			bool foundSafe = false;
			int t = 0;

			int testX, testY;
			// Random targets span 1136x640, the layout size; if no safe point turns up in 20
			// tries, the last sample is used.
			Vector2 pos = new Vector2(r.Next(1136), r.Next(640));

			for (t = 0; t < 20 && !foundSafe; t++)
			{
				testX = r.Next(1136);
				testY = r.Next(640);

				pos = new Vector2(testX, testY);

				Vector2 difTest = pos - Pos;
				difTest.Normalize();
				difTest *= 70; // 70 = safety distance force!! How far Unit should be avoiding.
				difTest = Pos + difTest; // After this, difTest is kind of a test point for testing if there's any units in the path

				foundSafe = true;
				foreach (AIUnit otherU in allies)
				{
					if (otherU != this)
					{
						// A sample is accepted only when every ally is clear of the 70 px test
						// point.
						if ((difTest - otherU.FuturePos).Length() <= 50 || (difTest - otherU.Pos).Length() <= 50)
						{
							foundSafe = false;
							break;
						}
					}
				}
			}

			Path.Clear();
			SetFirstPos(pos);
		}

		public void SetNewPos(Vector2 p)
		{
			// setpos takes care of the old path
			Vector2 difDir = p - Pos;

			Vector2 lastDir = GetDir();
			difDir.Normalize();
			lastDir.Normalize();

			double angle = (float)Math.Acos(Vector2.Dot(lastDir, difDir));
			float burstAngle = 0.1f;

			// If the turn is sharper than 0.1 rad, the unit steps 10 px turned 0.1 rad toward the
			// target and re-aims after 100 ms, so it curves instead of snapping round.
			if (angle > burstAngle)
			{
				// Within 20 px a sharp turn sets no new point.
				if ((p - Pos).Length() > 20)
				{
					Vector3 cross = Vector3.Cross(new Vector3(lastDir.X, 0, lastDir.Y), Vector3.UnitY);
					float value = Vector2.Dot(new Vector2(cross.X, cross.Z), difDir);

					if (value < 0)
					{
						cross = Vector3.Transform(new Vector3(lastDir.X, 0, lastDir.Y), Matrix.CreateRotationY(burstAngle));
					}
					else
					{
						cross = Vector3.Transform(new Vector3(lastDir.X, 0, lastDir.Y), Matrix.CreateRotationY(-burstAngle));
					}

					cross *= 10;
					p = Pos + new Vector2(cross.X, cross.Z);
					SetFirstPos(p);

					// New fire delay
					AimReactionTime = 100;
				}
			}
			else
			{
				SetFirstPos(p);
				AimReactionTime = 1000;
			}
		}

		public void SetFirstPos(Vector2 p) // HACK: First pos and last pos are different!!
		{
			Vector2 difPos = p - Pos;

			Velocity = difPos;
			Velocity.Normalize();
			Velocity = Vector2.Multiply(Velocity, (float)Speed);

			// Angle is kept in 0..2pi, measured from the atan2 of (x, y) plus pi, then negated.
			Angle = Math.Atan2(difPos.X, difPos.Y) + Math.PI;
			Angle = -Angle;
			if (Angle < 0)
				Angle = 2 * Math.PI + Angle;

			// A midpoint is added first, so each move adds two path points.
			AddPointToPath(Pos + (p - Pos) * 0.5f);
			AddPointToPath(p);
		}

		public Vector2 AddPointToPath(Vector2 p)
		{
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

			// A path that has just got its first point is started at once.
			if (Path.Count == 1)
				UpdatePath();
			
			return p;
		}

		static Random r = new Random();
	}
}
