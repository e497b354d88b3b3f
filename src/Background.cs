/*
 * Draws the scrolling play-field. Background2 paints a ground texture and then each GroundObject
 * in objects, using shipTexture for Ship instances and, for every other object, the island texture
 * at the object's Type index. Its Update moves the objects and BombingLocation down the screen by
 * elapsed time, and also moves ships along their Direction. objects is not created in this class,
 * so it must hold a list before Draw or Update runs. Background draws two stacked copies of one
 * ground texture, the upper one flipped, and its Update does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Flight
{
	class Background2
	{
		float ScreenWidth, ScreenHeight;

		public Texture2D shipTexture;
		public List<Texture2D> islands;
		Texture2D groundTex;

		public List<GroundObject> objects;

		public Vector2 BombingLocation; // Bombing objective
		public bool DebugFast = false;

		public bool Scrolling = true; // For new levels, used to scroll background back to 0 position

		public Background2(ContentManager Content, Texture2D ground, int width, int height)
		{
			// Position in this list is the value GroundObject.Type selects in Draw, so entries
			// must keep this order and count.
			islands = new List<Texture2D>();
			islands.Add(Content.Load<Texture2D>("island1"));
			islands.Add(Content.Load<Texture2D>("island2"));
			islands.Add(Content.Load<Texture2D>("island3"));
			islands.Add(Content.Load<Texture2D>("island4"));
			islands.Add(Content.Load<Texture2D>("island5"));
			islands.Add(Content.Load<Texture2D>("island5"));
			islands.Add(Content.Load<Texture2D>("island7"));
			islands.Add(Content.Load<Texture2D>("island8"));
			islands.Add(Content.Load<Texture2D>("island9"));
			islands.Add(Content.Load<Texture2D>("island10"));
			islands.Add(Content.Load<Texture2D>("island11"));
			islands.Add(Content.Load<Texture2D>("island12"));
			islands.Add(Content.Load<Texture2D>("island13"));
			islands.Add(Content.Load<Texture2D>("island14"));
			islands.Add(Content.Load<Texture2D>("island15"));
			islands.Add(Content.Load<Texture2D>("island16"));
			islands.Add(null);
			islands.Add(Content.Load<Texture2D>("island18"));
			islands.Add(Content.Load<Texture2D>("island19"));
			islands.Add(Content.Load<Texture2D>("island20"));
			islands.Add(Content.Load<Texture2D>("island21"));
			islands.Add(Content.Load<Texture2D>("island22"));
			islands.Add(Content.Load<Texture2D>("island23"));
			islands.Add(Content.Load<Texture2D>("island24"));
			islands.Add(Content.Load<Texture2D>("island25"));
			islands.Add(Content.Load<Texture2D>("island26"));
			islands.Add(Content.Load<Texture2D>("island27"));
			islands.Add(Content.Load<Texture2D>("island28"));
			islands.Add(Content.Load<Texture2D>("island29"));
			islands.Add(Content.Load<Texture2D>("island30"));
			islands.Add(Content.Load<Texture2D>("island31"));
			islands.Add(Content.Load<Texture2D>("island32"));
			islands.Add(Content.Load<Texture2D>("island33"));
			islands.Add(Content.Load<Texture2D>("island34"));
			islands.Add(Content.Load<Texture2D>("island35"));
			islands.Add(Content.Load<Texture2D>("island36"));
			islands.Add(Content.Load<Texture2D>("island37"));
			islands.Add(Content.Load<Texture2D>("island38"));
			islands.Add(Content.Load<Texture2D>("island39"));
			islands.Add(Content.Load<Texture2D>("island40"));
			islands.Add(Content.Load<Texture2D>("island41"));
			islands.Add(Content.Load<Texture2D>("island42"));
			islands.Add(Content.Load<Texture2D>("island43"));

			ScreenWidth = width;
			ScreenHeight = height;
			groundTex = ground;
		}

		public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
		{
			spriteBatch.Begin(SpriteSortMode.Immediate, null, SamplerState.LinearClamp, null, null, null, ResolutionScale);
			// The ground rectangle overshoots by 10 px on each side; a 1136x640 screen gives a
			// 1156x660 rectangle at (-10,-10).
			spriteBatch.Draw(groundTex, new Rectangle(-10, -10, (int)ScreenWidth+20, (int)ScreenHeight+20), Color.White); // Plus 10px in all directions

			int i = 0;
			// Objects are drawn in list order with Immediate sorting, so later entries appear over
			// earlier ones.
			for (i = 0; i < objects.Count; i++)
			{
				GroundObject g = objects[i];
				if (g is Ship)
					DrawBackObj(shipTexture, g, spriteBatch);
				else
					DrawBackObj(islands[g.Type], g, spriteBatch);
			}
			spriteBatch.End();
		}

		void DrawBackObj(Texture2D tex, GroundObject obj, SpriteBatch spriteBatch)
		{
			// Ships with a negative Direction.X use PI minus Rotation, which mirrors the angle
			// about the vertical axis.
			if (obj is Ship)
			{
				if ((obj as Ship).Direction.X < 0)
				{
					// Origin at the texture center makes Pos the sprite's center, and rotation and
					// Scale pivot there.
					spriteBatch.Draw(tex, obj.Pos, null, Color.White, (float)Math.PI - obj.Rotation, new Vector2(tex.Width / 2, tex.Height / 2), obj.Scale, SpriteEffects.None, 0);
				}
				else
				{
					spriteBatch.Draw(tex, obj.Pos, null, Color.White, obj.Rotation, new Vector2(tex.Width / 2, tex.Height / 2), obj.Scale, SpriteEffects.None, 0);
				}
			}
			else
			{
				spriteBatch.Draw(tex, obj.Pos, null, Color.White, obj.Rotation, new Vector2(tex.Width / 2, tex.Height / 2), obj.Scale, SpriteEffects.None, 0);
			}
		}

		public void DebugScroll()
		{
		}

		public void Update(GameTime gameTime)
		{
			// Scroll speed is 25 px per 2000 ms, or 0.0125 px per ms; a 16 ms frame moves 0.2 px,
			// or 40 px when DebugFast multiplies by 200.
			float amount = gameTime.ElapsedGameTime.Milliseconds / 2000f;
			amount *= 25;

			if (DebugFast)
				amount *= 200;

			int i = 0;
			// Loop through all bottom objects
			if(Scrolling)
				BombingLocation.Y += amount;
			for (i = 0; i < objects.Count; i++)
			{
				GroundObject g = objects[i];
				if(Scrolling)
					g.Pos.Y += amount;

				if (g is Ship)
				{
					// Ship motion uses the same time-scaled amount, added on top of the scroll.
					g.Pos += (g as Ship).Direction * amount;
				}
			}

			// Reset at the end of every Update, so setting DebugFast speeds up only the next
			// Update.
			DebugFast = false;
		}
	}

	class Background
	{
		Texture2D ground, clouds;

		int ScreenWidth, ScreenHeight;

		float pan;

		float img1Top, img2Top, cloud1Top, cloud2Top;

		public Background(Texture2D g, Texture2D c, int width, int height)
		{
			ground = g;
			clouds = c;

			ScreenWidth = width;
			ScreenHeight = height;

			pan = 0;
			// The first copy starts one screen height above the second, so together they span from
			// -ScreenHeight to ScreenHeight and only the lower copy is on screen.
			img1Top = -(ScreenHeight);
			img2Top = 0;

			cloud1Top = -(ScreenHeight);
			cloud2Top = 0;
		}

		public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
		{
			spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);
			// The upper copy is flipped vertically, so at the seam its bottom row and the lower
			// copy's top row are the same texture row.
			spriteBatch.Draw(ground, new Rectangle(0, (int)img1Top, ScreenWidth, ScreenHeight), new Rectangle(0, 0, ground.Width, ground.Height), Color.White, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0);
			spriteBatch.Draw(ground, new Rectangle(0, (int)img2Top, ScreenWidth, ScreenHeight), new Rectangle(0, 0, ground.Width, ground.Height), Color.White, 0, Vector2.Zero, SpriteEffects.None, 0);

			spriteBatch.End();
		}
		public void Update(GameTime gameTime)
		{
		}
	}
}
