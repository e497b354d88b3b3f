/*
 * Holds the AI units that make up one wave of enemies, added ready-made or built from a position,
 * first path point and textures.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Flight
{
	public class Wave
	{
		public List<AIUnit> enemies;

		public Wave()
		{
			enemies = new List<AIUnit>();
		}

		public void AddEnemy(AIUnit enemy)
		{
			enemies.Add(enemy);
		}

		/// <summary>
		/// Builds the unit, sets its textures and start position, then points it at its first path
		/// point before adding it.
		/// </summary>
		public void AddEnemy(Vector2 pos, Vector2 FirstPathPoint, Texture2D tex, Texture2D smoke, ContentManager Content)
		{
			AIUnit ai = new AIUnit(Content);
			ai.Texture = tex;
			ai.Smoke = smoke;
			ai.Pos = pos;
			ai.SetFirstPos(FirstPathPoint);
			enemies.Add(ai);
		}
	}
}
