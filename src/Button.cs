// The classic main menu button. The rectangle includes main button and text.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;

namespace Flight
{
	public class Button : Dialog
	{
		public bool Enabled = true, Visible = true;
		private Rectangle dimensions;

		public Button(string TextureFile, Rectangle dimensions, ContentManager Content) : base(dimensions, Content)
		{
			this.dimensions = dimensions;
			if (TextureFile != String.Empty)
				Image = Content.Load<Texture2D>(TextureFile);
		
			inside = Content.Load<Texture2D>("buttonInside");

			int pad = 8;
			// The image is inset 8 px per side; a 100x60 button at (10,20) draws its image in an
			// 84x44 rectangle at (18,28).
			ImageSize = new Rectangle(dimensions.X+pad, dimensions.Y+pad, dimensions.Width-pad*2, dimensions.Height-pad*2);
		}

		public Texture2D Image;
		private Rectangle ImageSize;

		public new void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
		{
			if (Visible)
			{
				// The Dialog background is drawn first with the Enabled flag, then the image in
				// its own Begin/End batch; a disabled button tints the image gray.
				base.Draw(spriteBatch, ResolutionScale, Enabled);

				// Button image, if any
				spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, ResolutionScale);
				if(Image!=null)
					spriteBatch.Draw(Image, ImageSize, !Enabled ? Color.Gray : Color.White);
				spriteBatch.End();
			}
		}

		public bool Inside(TouchLocation tl, Matrix ResolutionScale)
		{
			if (!Enabled || !Visible)
				return false;

			// Touch positions arrive in screen pixels; the inverse of ResolutionScale maps them
			// into the same space as dimensions.
			Vector2 pos = Vector2.Transform(tl.Position, Matrix.Invert(ResolutionScale));

			// Buttons narrower than 70 px count a touch within 70 px of their center, a target
			// larger than the button; wider ones use the rectangle.
			if (dimensions.Width < 70)
			{
				float dis = (new Vector2(dimensions.Center.X, dimensions.Center.Y) - pos).Length();
				if (dis < 70)
					return true;
			}
			else
				if (dimensions.Contains(new Point((int)pos.X, (int)pos.Y)))
					return true;


			return false;
		}

		public void SetPos(Vector2 pos)
		{
			dimensions.X = (int)pos.X;
			dimensions.Y = (int)pos.Y;
		}
	}
}
