/*
 * Represents one playable level: its menu icon with medal and lock badges, the medal thresholds
 * that grade a run, its saved progress, and the playfield built from an XML level file. LevelFile
 * must be set before ReadLevelProgress, SaveLevelProgress or LoadLevel, since all three derive
 * their file names from it. LoadLevel fills Waves, Players and GroundObjects, passes enemy and
 * player elements to LoadEnemy and LoadPlayer, and records the bomber player when one is present.
 * levelStatus ties the parts together: ReadLevelProgress restores it, SaveLevelProgress writes it,
 * DrawLevelIcon shows it, and CheckConditions grades a run into the same LevelStatus values.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Content;
using System.Xml.Linq;

using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Globalization;
using System.Resources;
using System.Reflection;


namespace Flight
{
	public class Level
	{
		/// <summary>
		/// Static, so each new Level overwrites the one value that all levels share.
		/// </summary>
		static Vector2 textPos;
		Vector2 NumberPos;
		Rectangle IconSize;
		public Button IconBtn;
		
		public List<Wave> Waves;
		public List<GroundObject> GroundObjects;
		public List<Ship> Ships;
		public List<Unit> Players;
		public LevelType levelType;
		public string LevelInfo, LevelSubInfo;
		
		/// <summary>
		/// Shared by all levels, and every constructor reloads them through its ContentManager.
		/// </summary>
		static Texture2D Gold, Silver, Bronze, Locked;	
		
		public MedalConditions GoldCondition, SilverCondition, BronzeCondition;
		Vector2 GoldPos, SilverPos, BronzePos;
		public LevelStatus levelStatus;
		
		public bool ScrollingMap;
		
		public string LevelFile;		
		public bool Completed;
		
		public Vector2 BombingLocation;
		public Unit Bomber;
		
		public int SurvivalGoal;
		public TimeSpan TimeLeft;// use to countdown for survival levels
		public int newLifeInterval = 15000; // new life every 15 seconds		
		
		public Level(
			Rectangle iconSize,
			ContentManager Content)
		{
			levelStatus = LevelStatus.Uncompleted;
			
			Gold = Content.Load<Texture2D>("gold");
			Silver = Content.Load<Texture2D>("silver");
			Bronze = Content.Load<Texture2D>("bronze");
			Locked = Content.Load<Texture2D>("Lock");
			
			GoldCondition = new MedalConditions();
			SilverCondition = new MedalConditions();
			BronzeCondition = new MedalConditions();
			
			levelType = LevelType.Waves;
			
			IconSize = iconSize;
			textPos = new Vector2(IconSize.Width / 2, 50);
			
			// The centre of the icon, 5 pixels low. DrawLevelIcon centres the level number on this
			// point.
			NumberPos = new Vector2(iconSize.X + iconSize.Width / 2, iconSize.Y + iconSize.Height / 2+5);
			
			LevelInfo = string.Empty;
			
			IconBtn = new Button(string.Empty, iconSize, Content);
			// Badges sit 30 pixels above the icon's bottom edge and step left in 1.1*o columns.
			// For an icon at (100,200,150,150), bronze is at x 220, silver at 187 and gold at 154,
			// all at y 320.
			int o = 30;

			BronzePos 	 = new Vector2(iconSize.X + iconSize.Width - 1f*o, iconSize.Y + iconSize.Height - o);
			SilverPos 	 = new Vector2(iconSize.X + iconSize.Width - 2.1f*o, iconSize.Y + iconSize.Height - o);
			GoldPos 	 = new Vector2(iconSize.X + iconSize.Width - 3.2f*o, iconSize.Y + iconSize.Height - o);	
			
			Completed = false;
		}
		
		
		
		
		/// <summary>
		/// The button gets yScroll through a translation matrix applied before ResolutionScale.
		/// Every other element adds yScroll to its position by hand, so both scroll together inside
		/// the same scaled space.
		/// </summary>
		public void DrawLevelIcon(SpriteBatch spriteBatch, SpriteFont iconFont, int number, float yScroll, Matrix ResolutionScale)
		{
			float iconFontScale = 1.1f; String str = number.ToString();
			Vector2 zero = Vector2.Zero;
			// Half the scaled text size. Subtracting it from NumberPos centres the number on that
			// point.
			Vector2 ret = iconFont.MeasureString(str) * (iconFontScale * 0.5f);
			Color fontC = new Color(0.1f, 0.1f, 0.1f);
			IconBtn.Draw(spriteBatch, Matrix.CreateTranslation(0,yScroll,0) * ResolutionScale);
			spriteBatch.Begin(SpriteSortMode.Immediate,null, null,null,null,null, ResolutionScale);
			
			// The lock reuses the bronze slot. It is light gray for Uncompleted, darker gray for
			// Locked, and absent once a medal is earned.
			if((levelStatus == LevelStatus.Uncompleted)) spriteBatch.Draw(Locked, BronzePos+new Vector2(0,yScroll), null, Color.LightGray, 0.0f, Vector2.Zero, 0.8f, SpriteEffects.None, 0.0f);
			if((levelStatus == LevelStatus.Locked)) spriteBatch.Draw(Locked, BronzePos+new Vector2(0,yScroll), null, new Color(80,80,80), 0.0f, Vector2.Zero, 0.8f, SpriteEffects.None, 0.0f);

			// Four dark copies offset 2 pixels diagonally give the number an outline before the
			// white copy is drawn over it.
			spriteBatch.DrawString(iconFont, str, NumberPos+new Vector2(-2,-2+yScroll)-ret, fontC, 0, zero, iconFontScale, SpriteEffects.None, 0);
			spriteBatch.DrawString(iconFont, str, NumberPos+new Vector2( 2, 2+yScroll)-ret, fontC, 0, zero, iconFontScale, SpriteEffects.None, 0);
			spriteBatch.DrawString(iconFont, str, NumberPos+new Vector2(-2, 2+yScroll)-ret, fontC, 0, zero, iconFontScale, SpriteEffects.None, 0);			
			spriteBatch.DrawString(iconFont, str, NumberPos+new Vector2( 2,-2+yScroll)-ret, fontC, 0, zero, iconFontScale, SpriteEffects.None, 0);	
			spriteBatch.DrawString(iconFont, str, (this.NumberPos - ret)+new Vector2(0,yScroll), Color.White, 0, zero, iconFontScale, SpriteEffects.None, 0);

			// Medals are cumulative: Gold shows all three badges, Silver shows silver and bronze,
			// and Bronze shows only bronze.
			if(this.levelStatus == LevelStatus.Gold)
			{
				spriteBatch.Draw(Gold, GoldPos+new Vector2(0,yScroll), null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
			}
			if(this.levelStatus == LevelStatus.Gold || this.levelStatus == LevelStatus.Silver)
			{
				spriteBatch.Draw(Silver, SilverPos+new Vector2(0,yScroll), null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
			}
			if(this.levelStatus == LevelStatus.Bronze || this.levelStatus == LevelStatus.Silver || this.levelStatus == LevelStatus.Gold)
			{
				spriteBatch.Draw(Bronze, BronzePos+new Vector2(0,yScroll), null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
			}
			
			spriteBatch.End();			
		}
		
		/// <summary>
		/// Each tier needs all three of its thresholds met or exceeded, and tiers are tried from
		/// gold down, so the best tier reached wins. nextCondition receives the next tier's
		/// thresholds, or null for gold. Example: if silver needs 2 players left and bronze needs
		/// 1, a run ending with one player left returns Bronze and hands back SilverCondition, even
		/// with enough kills and points for silver.
		/// </summary>
		public LevelStatus CheckConditions
		(
			int enemiesShot,
			int playersLeft,
			int points,
			ref MedalConditions nextCondition
		)
		{
			nextCondition = null;
			if (this.GoldCondition.EnemiesShot <= enemiesShot && this.GoldCondition.PlayersLeft <= playersLeft && this.GoldCondition.Points <= points)return LevelStatus.Gold;
			if (this.SilverCondition.EnemiesShot <= enemiesShot && this.SilverCondition.PlayersLeft <= playersLeft && this.SilverCondition.Points <= points){nextCondition = GoldCondition;return LevelStatus.Silver;}
			if (this.BronzeCondition.EnemiesShot <= enemiesShot && this.BronzeCondition.PlayersLeft <= playersLeft && this.BronzeCondition.Points <= points){nextCondition = SilverCondition;return LevelStatus.Bronze;}
			nextCondition = this.BronzeCondition; return LevelStatus.Uncompleted;
		}
		
		
		public string LevelTypeToStr()
		{
			switch(this.levelType)
			{
				case LevelType.Waves: return "Mission";
				case LevelType.Survival: return "Survival";
				case LevelType.Bombing: return "Escort the Bomber";
			}			
			// Any level type not matched above yields an empty string.
			return string.Empty;
		}
		
		/// <summary>
		/// The click point is truncated to integers and tested against the icon rectangle without
		/// any scroll offset. It must therefore be in the same unscrolled coordinates as the icon.
		/// </summary>
		public bool CheckClick(Vector2 clickPos)
		{
			if(this.IconSize.Contains(new Point((int)clickPos.X, (int)clickPos.Y)))
			{
				return true;
			}
			return false;
		}

		public bool SaveLevelProgress()
		{
			try
			{
				// The save name comes from LevelFile, so Content/level1.xml becomes level1.dat.
				string filename = LevelFile.Replace("Content/", string.Empty);
				filename= filename.Replace(".xml", ".dat");
				// The store is scoped to the user and assembly. CreateFile replaces any earlier
				// save of this level.
				using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null))
				{
					using (IsolatedStorageFileStream isoStream = isoStore.CreateFile(filename))
					{
						Stream stream = isoStream;
						LevelData levelData = new LevelData();
						levelData.levelStatus = levelStatus;
						BinaryWriter writer = new BinaryWriter(stream);
						// The layout is two Int32 values, high score then status, which
						// ReadLevelProgress reads back in that order.
						writer.Write(levelData.HighScore);
						writer.Write((int)levelData.levelStatus);
						writer.Flush();
						stream.Close();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a null LevelFile, surfaces as an ApplicationException
				// wrapping the cause, so the method either returns true or throws.
				throw new ApplicationException("Save GameData failed.", ex);
			}
			return true;
		}
		
		/// <summary>
		/// With no save file, levelStatus keeps its current value, which is Uncompleted after
		/// construction.
		/// </summary>
		public void ReadLevelProgress()
		{
			try
			{
				string filename = LevelFile.Replace("Content/", string.Empty);
				filename= filename.Replace(".xml", ".dat");
				using IsolatedStorageFile isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
				if (isoStore.FileExists(filename))
				{
					using Stream stream = new IsolatedStorageFileStream(filename, FileMode.Open, isoStore);
					BinaryReader reader = new BinaryReader(stream);
					LevelData levelData = new LevelData();
					// The high score is read first because it precedes the status in the file.
					levelData.HighScore = reader.ReadInt32();
					int status = reader.ReadInt32();
					// An integer that is not a LevelStatus member is ignored rather than cast,
					// which leaves levelStatus unchanged.
					if (Enum.IsDefined(typeof(LevelStatus), status))
					{
						levelData.levelStatus = (LevelStatus)status;
						levelStatus = levelData.levelStatus;
					}
					stream.Close();
				}
			}
			catch (Exception ex)
			{
				// A file shorter than two Int32 values makes ReadInt32 throw, and that is wrapped
				// here too.
				throw new ApplicationException("ReadAppCollection failed", ex);
			}
		}
		
		public  bool LoadLevel(ContentManager content, float ScreenWidth,  float ScreenHeight)
		{
			// Without a file, the method returns false and leaves the lists from any earlier load
			// untouched.
			if (LevelFile == null) return false;
			// The lists are rebuilt on each call, so loading again discards the previous
			// playfield.
			Waves = new List<Wave>();
			GroundObjects = new List<GroundObject>();
			Ships = new List<Ship>();
			

			Players = new List<Unit>();
			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
        	System.Threading.Thread.CurrentThread.CurrentCulture = ci;
			Waves.Clear();
			
			Stream fileSource = TitleContainer.OpenStream(LevelFile);
			using (var streamReader = new StreamReader(fileSource))
	        {
	            var data = XDocument.Load(streamReader);	
						
				// Descendants searches the whole document, so Wave elements are found at any
				// depth. Each wave takes every Enemy beneath it, in document order.
				var xmlwaves = data.Descendants("Wave");
	            foreach (XElement wave in xmlwaves)
	            {
					Wave NewWave = new Wave();
					var xmlenemies = wave.Descendants("Enemy");
					foreach(XElement enemy in xmlenemies)
					{
						NewWave.AddEnemy(LoadEnemy(enemy, content));
					}
					Waves.Add(NewWave);
				}


				var xmlplayers = data.Descendants("Player");
	            foreach (XElement player in xmlplayers)
	            {
					Players.Add(LoadPlayer(player, content,
						Convert.ToInt32(ScreenWidth),
						Convert.ToInt32(ScreenHeight)));
				}
				
				var xmlships = data.Descendants("Ship");
	            foreach (XElement ship in xmlships)
	            {
					
					Ship NewShip = new Ship();
					// Coordinates are authored for 1024x768 and scaled to the screen, so X 512 on
					// an 800-wide screen becomes 400.
					NewShip.Pos.X = (float)Convert.ToDouble(ship.Attribute("X").Value) * (ScreenWidth / 1024.0f);
					NewShip.Pos.Y = (float)Convert.ToDouble(ship.Attribute("Y").Value)* (ScreenHeight / 768.0f);				

					var xmldirect = ship.Descendants("Direction");
	            	foreach (XElement dir in xmldirect)
	            	{
						// Direction text is two space-separated numbers. If a ship has several
						// Direction elements, the last one sets its values.
						string[] split = dir.Value.Split(' ');
						Vector2 direction = new Vector2((float)Convert.ToDouble(split[0]),
							(float)Convert.ToDouble(split[1]));
						direction = Vector2.Normalize(direction);
						NewShip.Direction = direction;
						NewShip.Scale.X = 0.4f * (ScreenWidth / 1024.0f);
						NewShip.Scale.Y = 0.4f * (ScreenHeight / 768.0f);
						// AngleBetweenVectors gives an unsigned angle from +Y. Direction (0,1)
						// therefore gives rotation -π/2, and (1,0) gives -π.
						NewShip.Rotation = -(MathHelper.PiOver2 + AngleBetweenVectors(Vector2.UnitY,direction));
					}
					
					// Ships are stored in GroundObjects alongside the background objects.
					GroundObjects.Add(NewShip);
				}
				
				
				
				// Element looks only at direct children of the root, and the loop below
				// dereferences the result. A level file without a root-level Background element
				// therefore makes LoadLevel throw.
				var bgList = data.Root.Element("Background");
				
				var xmlObject = bgList.Descendants("Object");
	            foreach (XElement obj in xmlObject)
	            {
					GroundObject NewObject = new GroundObject();
					NewObject.Pos.X = (float)Convert.ToDouble(obj.Attribute("X").Value)* (ScreenWidth / 1024.0f);
					NewObject.Pos.Y = (float)Convert.ToDouble(obj.Attribute("Y").Value)* (ScreenHeight / 768.0f);						
					// Rotation is not screen-scaled. Turning commas into dots lets either decimal
					// separator parse under en-US.
					NewObject.Rotation = (float)Convert.ToDouble(obj.Attribute("Rotation").Value.Replace(",","."));
					NewObject.Scale.X = (float)Convert.ToDouble(obj.Attribute("ScaleX").Value)* (ScreenWidth / 1024.0f);
					NewObject.Scale.Y = (float)Convert.ToDouble(obj.Attribute("ScaleY").Value)* (ScreenHeight / 768.0f);						
					// The element's text names the object kind, which ObjectName2Type turns into
					// Type.
					string name = obj.Value;
					NewObject.Type = ObjectName2Type(name);
					GroundObjects.Add(NewObject);
				}				
			}		
					
			return true;
		}
		
		/// <summary>
		/// The method works on normalized copies, so the callers' vectors are unchanged. The result
		/// is in radians from 0 to π; for example, (1,0) and (0,1) give π/2.
		/// </summary>
		public float AngleBetweenVectors(Vector2 v_1, Vector2 v_2)
		{
			Vector2 VectNorm1 = v_1;
			Vector2 VectNorm2 = v_2;
			VectNorm1.Normalize();
			VectNorm2.Normalize();
			return (float)Math.Acos(Vector2.Dot(VectNorm1,VectNorm2));
		}
		
		AIUnit LoadEnemy(XElement enemyElement, ContentManager content)
		{
			AIUnit enemy = new AIUnit(content);
			enemy.Texture = content.Load<Texture2D>("enemy1");

			enemy.Smoke = content.Load<Texture2D>("smoke");
			enemy.Entering = 30000;			
			
			// Every Position is appended to the enemy's path in document order, and the first also
			// becomes its starting Pos. These coordinates are used as written, without the
			// 1024x768 scaling applied to ships and objects.
			var xmlpath = enemyElement.Descendants("Position");
			bool first = true;
            foreach (XElement path in xmlpath)
            {
				string[] split = path.Value.Split(' ');
				Vector2 pos = new Vector2((float)Convert.ToDouble(split[0]),
					(float)Convert.ToDouble(split[1]));
				enemy.AddPointToPath(pos);
				if(first == true)
				{
					enemy.Pos = pos;
					first = false;
				}
			}

			return enemy;
		}
		
		PathUnit LoadPlayer(XElement playerElement, ContentManager content, int ScreenWidth, int ScreenHeight)
		{
			PathUnit player = new PathUnit(content);
			// A Bomber child marks this player as the escorted bomber. It gets the bomber texture,
			// half speed, SquareSize 90 and autopilot, and a reference is kept in Bomber, where a
			// later bomber replaces an earlier one.
			var bomberElement = playerElement.Element("Bomber");
			player.Health = 5;
			if(bomberElement != null)
			{
				player.Texture = content.Load<Texture2D>("bomber1");
				player.Health = 5;
				player.Speed *= 0.5f;
				player.SquareSize = 90;
				
				player.AutoPilot = true;				
				Bomber = player;
			}
			else
			{
				player.Texture = content.Load<Texture2D>("player_3");
			}
			player.Smoke = content.Load<Texture2D>("smoke");

			
			
			var xmlpath = playerElement.Descendants("Position");
			bool first = true;
            foreach (XElement path in xmlpath)
            {
				string[] split = path.Value.Split(' ');
				Vector2 pos = new Vector2((float)Convert.ToDouble(split[0]),
					(float)Convert.ToDouble(split[1]));
				// Pos is set only from the first point, so each later point sets Velocity relative
				// to that start and the last one wins. From (100,100) to (200,100) with Speed 2
				// gives Velocity (2,0). With a single point, Velocity is left as PathUnit set it.
				if(first == true)
				{
					player.Pos = pos;
					first = false;
				}
				else
				{
					player.Velocity = (pos - player.Pos);
					player.Velocity.Normalize();
					player.Velocity *= (float)player.Speed;
					if(player.AutoPilot)
					{
						// Integer division picks the screen centre, for example (400,240) on
						// 800x480.
						player.StopLocation = new Vector2(ScreenWidth/2, ScreenHeight/2);
					}
				}
			}
			// Records the start after parsing: the first Position, or PathUnit's default Pos when
			// there is none.
			player.StartPos = player.Pos;
			
			
			
			return player;
		}
		
		int ObjectName2Type(string name)
		{
			// Drops the first six characters and parses the rest as a one-based number, so a name
			// such as object3 becomes type 2. Names of six characters or fewer throw.
			string numeric = name.Substring(6);
			return Convert.ToInt32(numeric)-1;
		}
		
		public Unit GetBomber()
		{
			return Bomber;
		}
	}
}
