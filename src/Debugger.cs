/*
 * Overlays debug markers and text. The constructor renders a plain white texture, and AddPoint
 * collects positions. DrawPoints then draws a red 5x5 square at each position and up to six text
 * lines in one batch with the resolution transform. Points accumulate across calls and are never
 * removed here.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Flight
{
    public class Debugger
    {
        public Texture2D whiteTex;
        private SpriteFont Font;
        public string debugText1;
        public string debugText2;
        public string debugText3;
        public string debugText4;
        public string debugText5;
        public string debugText6;
        private List<Vector2> points = new List<Vector2>();
        /// <summary>
        /// Builds the white texture by clearing a 16x16 render target to white and then switching
        /// back to the back buffer; a RenderTarget2D is itself a Texture2D. The rasterizer and
        /// sampler states set here stay on the device afterwards, and the depth state ends as
        /// Default.
        /// </summary>
        public Debugger(GraphicsDevice device, SpriteFont font)
        {
            Font = font;
            RenderTarget2D renderTarget = new RenderTarget2D(device, 16, 16, false, device.DisplayMode.Format, DepthFormat.None);
            device.SetRenderTarget(renderTarget);
            device.DepthStencilState = new DepthStencilState() { DepthBufferEnable = true };
            device.RasterizerState = RasterizerState.CullNone;
            device.SamplerStates[0] = SamplerState.LinearWrap;
            device.DepthStencilState = DepthStencilState.Default;
            device.Clear(Color.White);
            device.SetRenderTarget(null);
            whiteTex = renderTarget as Texture2D;
        }
        public void AddPoint(Vector2 p)
        {
            points.Add(p);
        }
        public void AddPoint(float X, float Y)
        {
            points.Add(new Vector2(X, Y));
        }
        public void DrawPoints(SpriteBatch spriteBatch, Matrix ResolutionScale)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate,
              BlendState.AlphaBlend,
              null, null, null, null,
              ResolutionScale);
            foreach (Vector2 v in points)
            {
                spriteBatch.Draw(whiteTex, new Rectangle((int)v.X, (int)v.Y, 5, 5), Color.Red);
            }
            if (debugText1 != null)
            {
                spriteBatch.DrawString(Font, debugText1, new Vector2(50, 50), Color.White);
            }
            if (debugText2 != null)
            {
                spriteBatch.DrawString(Font, debugText2, new Vector2(50, 60), Color.White);
            }
            if (debugText3 != null)
            {
                spriteBatch.DrawString(Font, debugText3, new Vector2(5, 40), Color.White);
            }
            if (debugText4 != null)
            {
                spriteBatch.DrawString(Font, debugText4, new Vector2(5, 50), Color.White);
            }
            if (debugText5 != null)
            {
                spriteBatch.DrawString(Font, debugText5, new Vector2(5, 60), Color.White);
            }
            if (debugText6 != null)
            {
                spriteBatch.DrawString(Font, debugText6, new Vector2(5, 70), Color.White);
            }
            spriteBatch.End();
        }
    }
}
