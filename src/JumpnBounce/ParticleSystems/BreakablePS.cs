/*
 * Keeps a static registry of breakable-block particle systems keyed by integer id, each owning a
 * pool of 300 particles reused in a ring; Burst flips the given position's Y and reinitialises the
 * next four pooled particles at the corners of an 8-unit grid around it before activating them,
 * while Register hooks a system into the current game state's particle draw and basic update
 * managers.
 */
using DeRail_2D.Components.GameStates;
using DeRail_2D.Components.Objects;
using DeRail_2D.Components.Objects.Particles;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Collections.Generic;

namespace JumpnBounce.ParticleSystems
{
  public class BreakablePS : ParticleSystem
  {
    #region Static
    /// <summary>
    /// Filled by the constructor; an id already present makes Dictionary.Add throw, so each id can
    /// back only one system.
    /// </summary>
    static Dictionary<int,BreakablePS> Systems = new Dictionary<int,BreakablePS>();
    public static BreakablePS GetSystem( int sid )
    {
      // Unknown ids give null rather than throwing.
      if ( !Systems.ContainsKey( sid ) ) return null;
      return Systems[sid];
    }

    #endregion
    #region Members
    /// <summary>
    /// Next pool slot Burst writes; it wraps to 0, so the oldest particles are overwritten first.
    /// </summary>
    int index = 0;
    #endregion

    public BreakablePS( GraphicsDevice gd, Effect effect, Texture2D texture, int id )
      : base( gd, effect, texture, Vector2.Zero, 300 )
    { 
      for ( int i = 0; i < 300; ++i )
        Particles.Add( new BreakableParticle( this ) );

      Systems.Add( id, this );
    }
    public override void Register( ObjectManager objectmanager )
    {
      base.Register( objectmanager );

      GameState.Current.GetDrawManager( "ParticleDrawManager" ).Subscribe( this );
      GameState.Current.GetUpdateManager( "BasicUpdateManager" ).Subscribe( this );
    }

    public static void FlushAll()
    {
      foreach ( KeyValuePair<int, BreakablePS> system in Systems )
      {
        system.Value.Flush();
      }
    }

    public void Burst( Vector2 pos )
    {
      pos = new Vector2( pos.X, -pos.Y );
      ((BreakableParticle)Particles[index]).Init( pos + new Vector2( 4f, -4f ), true, true ); if ( ++index >= Particles.Count ) index = 0;
      ((BreakableParticle)Particles[index]).Init( pos + new Vector2( 4f, -12f ), true, false ); if ( ++index >= Particles.Count ) index = 0;
      ((BreakableParticle)Particles[index]).Init( pos + new Vector2( 12f, -4f ), false, true ); if ( ++index >= Particles.Count ) index = 0;
      ((BreakableParticle)Particles[index]).Init( pos + new Vector2( 12f, -12f ), false, false ); if ( ++index >= Particles.Count ) index = 0;

      ActivatedParticles();
    }

  }
}
