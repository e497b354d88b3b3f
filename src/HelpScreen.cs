/*
 * Shows a paged help overlay and reports through its return value whether it should stay open.
 * Each frame the caller runs Update with the current touches, which advance pageCounter or close
 * the dialog. Draw then renders the page that pageCounter selects, with shadowed captions and the
 * two buttons. Next's visibility is set only in Update, so Draw shows whatever Update last
 * decided.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

namespace Flight
{
	/// <summary>
	/// Three-page help dialog; pageCounter selects the page, and Update returns false when it
	/// should close.
	/// </summary>
	public class HelpScreen : Dialog
	{
		Texture2D background;		
		Texture2D HelpImg0;
		Texture2D HelpImg1;
		Texture2D HelpImg2;
		
		Rectangle Dimensions;
		SpriteFont Font;
		
		Button CloseBtn;
		Button NextBtn;
		
		/// <summary>
		/// Zero-based page index. Pages 0, 1 and 2 have content, and any other value draws only the
		/// background and buttons.
		/// </summary>
		public int pageCounter;
		
		public HelpScreen(Rectangle dimensions, ContentManager Content)
			: base(dimensions, Content)
		{
			Dimensions = dimensions;
			HelpImg0 = Content.Load<Texture2D>("helpimg0");
			HelpImg1 = Content.Load<Texture2D>("helpimg1");
			HelpImg2 = Content.Load<Texture2D>("helpimg2");
			
			Font = Content.Load<SpriteFont>("UIFont4");
			
			background = Content.Load<Texture2D>("sea");		
			
			// Both buttons are 78 by 78 and sit 40 pixels in from the dialog's bottom corners. For
			// a dialog at (0,0,800,480), Close lands at (40,362) and Next at (682,362).
			CloseBtn = new Button("close",new Rectangle(Dimensions.X + 40 , Dimensions.Y + Dimensions.Height - 78 - 40, 78, 78),Content);
			NextBtn = new Button("next",new Rectangle(Dimensions.X + Dimensions.Width - 78 - 40 ,Dimensions.Y + Dimensions.Height - 78 - 40,78, 78),Content);			
		}
		

		/// <summary>
		/// Only touches in the Pressed state count, so a finger held down advances at most one page
		/// per press. For each touch, Next is tested before Close, and Close returns at once, which
		/// skips the visibility update below.
		/// </summary>
		public bool Update(GameTime gameTime, MouseState mouseState, MouseState lastMouseState, TouchCollection touchColl, Matrix ResolutionScale)
		{
			foreach(TouchLocation tl in touchColl)
			{
				if(tl.State == TouchLocationState.Pressed)
				{
					if(NextBtn.Inside(tl, ResolutionScale))
					{
						pageCounter++;
					}
					if(CloseBtn.Inside(tl, ResolutionScale))
					{
						return false; //exit
					}
				}
			}
			// Next is hidden from page 2 onward, so after two Next presses only Close remains. The
			// check runs after the touch loop, so it reflects a page change made in this same
			// frame.
			if(pageCounter > 1)
			{
				NextBtn.Visible = false;
			}
			else
			{
				NextBtn.Visible = true;
			}
			return true;
		}
		
		public void Draw(SpriteBatch spriteBatch, Matrix ResolutionScale)
		{
			// The three-argument overload runs first, so everything below is drawn over it.
			Draw(spriteBatch, ResolutionScale, true);			
			
			// Immediate mode draws in call order, so the background lies under the page image and
			// each caption's shadow lies under its white text. The ResolutionScale transform lets
			// every position be given in unscaled dialog coordinates.
			spriteBatch.Begin(SpriteSortMode.Immediate,null, null,null,null,null, ResolutionScale);			
			// The background and page images share one rectangle, inset 20 pixels on every side.
			spriteBatch.Draw(background,new Rectangle(Dimensions.X + 20 , Dimensions.Y + 20, Dimensions.Width - 40, Dimensions.Height - 40), Color.White);	
			
			switch(pageCounter)
			{
				case 0:
					spriteBatch.Draw(HelpImg0, new Rectangle(Dimensions.X + 20 , Dimensions.Y + 20, Dimensions.Width - 40, Dimensions.Height - 40), Color.White);	
					DrawText(spriteBatch, Font, new Vector2(Dimensions.X+40, Dimensions.Y + 80), "Your planes looks like this", 0.85f);
					DrawText(spriteBatch, Font, new Vector2(Dimensions.X+240, Dimensions.Y + Dimensions.Height-170), "This is the enemy!", 0.85f);
					break;
			
				case 1:
					spriteBatch.Draw(HelpImg1,new Rectangle(Dimensions.X + 20 , Dimensions.Y + 20, Dimensions.Width - 40, Dimensions.Height - 40), Color.White);	
					DrawText(spriteBatch, Font, new Vector2(Dimensions.X+40, Dimensions.Y + 60), "Drag your planes", 0.85f);
					DrawText(spriteBatch, Font, new Vector2(Dimensions.X+40, Dimensions.Y + 100), "Avoid crashing with others", 0.85f);
					break;
				
				case 2:
					spriteBatch.Draw(HelpImg2,new Rectangle(Dimensions.X + 20 , Dimensions.Y + 20, Dimensions.Width - 40, Dimensions.Height - 40), Color.White);
					DrawText(spriteBatch, Font, new Vector2(Dimensions.X+40, Dimensions.Y + 60), "Planes will fire automatically", 0.85f);
					DrawText(spriteBatch, Font, new Vector2(Dimensions.X+240, Dimensions.Y + 105), "when close to an enemy", 0.85f);
					DrawText(spriteBatch, Font, new Vector2(Dimensions.X+240, Dimensions.Y + Dimensions.Height-130), "That's it! Good Luck!", 0.95f);
					break;
				
				default: break;
			}
			spriteBatch.End();
			
			// The buttons are drawn after End, outside this batch, as Level.DrawLevelIcon also
			// does for its button.
			CloseBtn.Draw(spriteBatch, ResolutionScale);
			NextBtn.Draw(spriteBatch, ResolutionScale);
		}
		
		void DrawText(SpriteBatch spriteBatch, SpriteFont font, Vector2 pos, string text, float scale)
		{
			// Four copies offset one pixel diagonally in each direction form a dark outline around
			// the glyphs. The white copy comes last, so it sits on top.
			Color fontShadow = new Color(0.1f, 0.1f, 0.1f);
			spriteBatch.DrawString(font, text, pos+new Vector2(-1,-1), fontShadow, 0, Vector2.Zero,scale, SpriteEffects.None,0);
			spriteBatch.DrawString(font, text, pos+new Vector2( 1, 1), fontShadow, 0, Vector2.Zero, scale,SpriteEffects.None, 0);
			spriteBatch.DrawString(font, text, pos+new Vector2(-1, 1), fontShadow, 0, Vector2.Zero, scale,SpriteEffects.None, 0);			
			spriteBatch.DrawString(font, text, pos+new Vector2( 1,-1), fontShadow, 0, Vector2.Zero, scale,SpriteEffects.None, 0);	
			
			spriteBatch.DrawString(font, text, pos, Color.White, 0, Vector2.Zero, scale,SpriteEffects.None, 0);
		}
		
	}
}
