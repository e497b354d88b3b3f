using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Flight
{
	public class BulletManager
	{
		// Manages the bullet behavior in the game

		private List<Bullet> Bullets;
		public Texture2D bullet; // Bullet texture, so Unit classes can shoot bullets
		private float BulletSpeed = 0.08f; // How fast do bullets fly?

		public BulletManager()
		{
			Bullets = new List<Bullet>();
		}

		public void Clear() // For restarting the game
		{
			Bullets.Clear();
		}

		public void Update(GameTime gameTime, ref List<AIUnit> enemies, ref List<Unit> playerUnits)
		{
			for (int i = 0; i < Bullets.Count && i>=0 ; i++)
			{
				Bullet b = Bullets[i];
				// Velocity is per millisecond, so at 0.08 a 16 ms frame moves a bullet 1.28 px.
				Vector2 velocity = b.Velocity * gameTime.ElapsedGameTime.Milliseconds;
				b.Pos += velocity;
				b.distance += velocity.Length();

				// A removed bullet is done: it hits nothing more, so it is removed and counted once.
				if (b.distance > maxBulletDist)
				{
					Bullets.Remove(b);
					i--;
					continue;
				}

				bool hit = false;
				for(int ii=0; ii<enemies.Count && !hit; ii++)
				{
					AIUnit unit = enemies[ii];

					// If it's not hitting the sender object, do stuff
					if(unit!=b.FromUnit)
					{
						Vector2 difPos = b.Pos - unit.Pos;
						if (difPos.Length() < 20 && !unit.IsDying())
						{
							unit.Health--;
							Bullets.Remove(b);
							i--;
							hit = true;
						}
					}
				}

				foreach(Unit unit in playerUnits)
				{
					// Every player unit is assumed to be a PathUnit; any other Unit gives null
					// here.
					PathUnit pathUnit = unit as PathUnit;

					if(pathUnit != b.FromUnit && !hit)
					{
						Vector2 difPos = b.Pos - pathUnit.Pos;
						if(difPos.Length() < pathUnit.SquareSize*0.5f && !pathUnit.IsDying())
						{
							pathUnit.Health--;
							Bullets.Remove(b);
							i--;
							hit = true;
						}
					}
				}
			}
		}

		public void Draw(SpriteBatch spriteBatch, Debugger debugger, Matrix ResolutionScale)
		{
			Color color = Color.Black;

			spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);
			for (int i = 0; i < Bullets.Count; i++)
			{
				Bullet b = Bullets[i];
				float percentVis = 0; // 0 for full visible, 255 for not visible
				// Bullets fade over their last 20 px: at distance 190 of 200, alpha is 255 -
				// 127.5, truncated to 127.
				if(b.distance > maxBulletDist - 20)
					percentVis = (b.distance - (maxBulletDist-20)) / 20f * 255f;

				color.A = (byte)Convert.ToUInt32(255 - percentVis);

				spriteBatch.Draw(bullet, new Rectangle((int)b.Pos.X, (int)b.Pos.Y, 5, 5), color);
			}

			spriteBatch.End();
		}

		public void AddBullet(Unit fromUnit, bool fromEnemy, Vector2 dir) // External objects adding bullets externally!
		{
			// Dying or dead units fire nothing.
			if (fromUnit.IsDying () || fromUnit.IsDead ()) {
				return;
			}
			Bullet b = new Bullet();

			b.FromUnit = fromUnit;
			b.Pos = fromUnit.Pos;

			// Player shots go along dir; enemy shots follow the shooter's own heading.
			if (!fromEnemy)
				b.Velocity = dir;
			else
				b.Velocity = fromUnit.Velocity;

			// Normalizing makes bullet speed independent of the input length.
			b.Velocity.Normalize();
			b.Velocity = b.Velocity * BulletSpeed;

			b.FromEnemy = fromEnemy;

			Bullets.Add(b);
		}

		private static float maxBulletDist = 200; // Max bullet distance, when bullet is this far from player, it plings away
	}

	class Bullet
	{
		public Vector2 Pos, Velocity;
		public Unit FromUnit;
		public bool FromEnemy;
		public float distance;
		public Bullet() {}
	}
}
