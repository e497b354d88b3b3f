/*
 * Holds one level's saved high score and medal status as plain fields.
 */
using System;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;

namespace Flight
{
	[Serializable()]
	internal class LevelData
	{	
		public int HighScore;	
		public LevelStatus levelStatus;
		public LevelData()
		{
		}
	}
}
