/*
 * Draws a centered row of wave icons at the top of the screen, with icons for waves before
 * currWave bright and the rest dimmed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Flight
{
	public class WaveUI
	{
		private Texture2D WaveIcon;

		private int ScreenWidth;
		private int ScreenHeight;

		public int numOfWaves;
		public int currWave;

		private float Scale = 0.8f;

		public WaveUI(ContentManager Content, int screenW, int screenh)
		{
			this.ScreenWidth = screenW;
			this.ScreenHeight = screenh;

			WaveIcon = Content.Load<Texture2D>("WaveIcon");
		}


		public void Draw(SpriteBatch spriteBatch)
		{
			// Each icon takes 45*0.8 = 36 pixels; with width 800 and 5 waves the row starts at 400
			// - 90 = 310.
			float posX = ScreenWidth / 2 - 45f * Scale * numOfWaves * 0.5f;
			for (int i = 0; i < numOfWaves; i++)
			{
				// With currWave 2, icons 0 and 1 are bright and the rest gray.
				if (currWave > i)
					spriteBatch.Draw(WaveIcon, new Vector2(posX + i * (45f * Scale), 20), null, Color.White, 0.0f, Vector2.Zero, Scale, SpriteEffects.None, 0.0f);
				else
					spriteBatch.Draw(WaveIcon, new Vector2(posX + i * (45f * Scale), 20), null, new Color(.3f, .3f, .3f), 0.0f, Vector2.Zero, Scale, SpriteEffects.None, 0.0f);
			}
		}
	}
}
