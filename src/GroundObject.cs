/*
 * Plain data for one placed map object: position, type index, rotation and scale.
 */
using System;
using Microsoft.Xna.Framework;

namespace Flight
{
	public class GroundObject
	{
		public Vector2 Pos;		
		public int Type;
		public float Rotation;
		public Vector2 Scale;
		
		public GroundObject()
		{}		
	}
}
