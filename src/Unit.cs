/*
 * Base state for units: position, velocity, health, textures, smoke particles and death-animation
 * fields. The methods here start the death once, report dying or dead, and derive points ahead of
 * or beside the unit from its heading.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace Flight
{
	public class Unit
	{

      // shootout
      public int BurstFireCounter;
      public int BurstFireDelay = -1;

      public Vector2 Pos;
      public Vector2 Velocity;
      public Vector2 FuturePos;

		  public float SquareSize = 45.0f;
		  public int Blink = 0;

		  public Texture2D Texture;
		  public Texture2D Smoke;
		  public static Texture2D Debris;

		  public int Health = 1;

		  protected int MaxSmokeParticles = 2;
		  protected List<Particle> SmokeParticles;
		  protected int PlaceSmokeCounter;

		  protected float deathAnim = 2000;
		  protected bool playDeathAnim;
		  protected DeathAnimation deathAnimation;
		  protected ExplosionAnimation explosion;
		  protected Explosion debris;

		  public Unit()
		  {
			  SmokeParticles = new List<Particle>();
		  }

		  /// <summary>
		  /// The playDeathAnim guard makes repeat calls harmless, so killedUnits and the sound
		  /// count one death only.
		  /// </summary>
		  public void Die(DeathAnimation deathAni, SoundEffect ExplosionSound, bool MuteSounds, ref int killedUnits)
		  {
			  if (!playDeathAnim)
			  {
			    playDeathAnim = true;
			    explosion.SetPos(Pos);
			    debris = new Explosion(Pos);
			    killedUnits++;
			    if (!MuteSounds)
				    ExplosionSound.Play();			
			  }
		  }

      public bool IsDying()
      {
          return playDeathAnim;
      }

		  public bool IsDead()
		  {
		    // deathAnim starts at 2000, and the unit counts as dead only once it drops below zero.
		    return deathAnim < 0;
		  }

		  /// <summary>
		  /// Uses only the heading, not the speed: Pos (10,10), Velocity (3,4), dist 10 gives
		  /// (16,18).
		  /// </summary>
		  public Vector2 GetFuturePos(float dist)
		  {
			  Vector2 velocity = this.Velocity;
			  velocity.Normalize();
			  velocity *= dist;

			  return this.Pos + velocity;
		  }

		  /// <summary>
		  /// Crossing Z with (x,y,0) gives (-y,x,0), a unit vector at right angles to the heading;
		  /// velocity (1,0) gives (0,1).
		  /// </summary>
		  protected Vector2 GetCrossVelocity()
		  {
			Vector3 vel = new Vector3(Velocity, 0.0f);
			vel.Normalize();
			Vector3 dir = Vector3.Cross(Vector3.UnitZ, vel);

			return new Vector2(dir.X, dir.Y);
		  }
    }
}
