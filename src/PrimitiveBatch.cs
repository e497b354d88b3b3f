using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Flight
{
    /// <summary>
    /// Gathers textured, coloured vertices between Begin and End and draws them at End. Positions
    /// are in the same layout units as the SpriteBatch calls: the matrix given to Begin maps them
    /// to the screen. The sampler state set before End is kept, so a wrapping texture repeats.
    /// </summary>
    public class PrimitiveBatch
    {
        GraphicsDevice device;
        BasicEffect effect;
        List<VertexPositionColorTexture> vertices = new List<VertexPositionColorTexture>();
        PrimitiveType primitiveType;

        public PrimitiveBatch(GraphicsDevice graphicsDevice, int width, int height)
        {
            device = graphicsDevice;
            effect = new BasicEffect(graphicsDevice);
            effect.VertexColorEnabled = true;
            effect.TextureEnabled = true;
        }

        public void Begin(PrimitiveType type, Texture2D texture, Matrix matrix)
        {
            primitiveType = type;
            vertices.Clear();
            effect.Texture = texture;
            effect.World = matrix;
        }

        public void AddVertex(Vector2 position, Color color, Vector2 textureCoordinate)
        {
            vertices.Add(new VertexPositionColorTexture(new Vector3(position, 0), color, textureCoordinate));
        }

        public void End()
        {
            // Lines take two vertices each, triangles three; a batch with no whole primitive
            // draws nothing.
            int count = vertices.Count / (primitiveType == PrimitiveType.LineList ? 2 : 3);
            if (count < 1)
                return;

            // The projection maps screen pixels, as SpriteBatch does, so the matrix decides the
            // layout-to-screen scale whatever the window size.
            Viewport viewport = device.Viewport;
            effect.Projection = Matrix.CreateOrthographicOffCenter(0, viewport.Width, viewport.Height, 0, 0, 1);
            device.BlendState = BlendState.AlphaBlend;
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives(primitiveType, vertices.ToArray(), 0, count);
        }
    }
}
