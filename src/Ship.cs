/*
 * A ship is a ground object that adds a public direction vector; its constructor does no setup.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;



namespace Flight
{
	public class Ship : GroundObject
	{
		public Vector2 Direction;
		public Ship()
		{

		}
	}
}
