using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Scale.GAME
{
#if WINDOWS || XBOX
	class GAME_Enemy_Flying : GAME_Enemy
	{
		public GAME_Enemy_Flying( Level _level, Vector2 _position, Point _case, GAEN_TYPE _type, ContentManager _content, SpriteBatch _spriteBatch )
			: base( _level, _position, _case, _type, _content, _spriteBatch )
		{  }

		int attackTimer = 300;
		bool attackOn;
		float yStart;
		public override void Update( GameTime gameTime )
		{
			float l_fDt = ( float )gameTime.ElapsedGameTime.TotalSeconds;

			if ( m_dead )
				return;

			if ( waitTime > 0.0f )
			{
				waitTime = Math.Max( 0, waitTime - ( float )gameTime.ElapsedGameTime.TotalSeconds );

				// when done waiting, reverse the direction
				if ( waitTime <= 0 )
				{
					direction = ( GA_FaceDirection )( ( int )direction * -1 );
				}
			}
			else
			{
				Vector2 move = new Vector2( ( int )direction * m_speed * l_fDt, 0.0f );

				position += move;

				if ( Math.Abs( position.X - startPosition.X ) > GAME_Tile.GATI_WIDTH * m_movingLimitTileNb )
				{
					if ( position.X - startPosition.X > 0f )
					{
						position.X = startPosition.X + GAME_Tile.GATI_WIDTH * m_movingLimitTileNb ;
					}
					else
					{
						position.X = startPosition.X - GAME_Tile.GATI_WIDTH * m_movingLimitTileNb;
					}

					waitTime = 0f;
					direction = ( GA_FaceDirection )( ( int )direction * -1 );

				}

				if ( attackOn )
				{
					attackTimer--;
					position.Y = yStart + ( float )Math.Sin( -attackTimer * ( float )Math.PI / 50f ) * 240 ;

					if ( attackTimer <= -50 )
					{

						switch ( m_type )
						{
							case GAEN_TYPE.ALIEN:
							case GAEN_TYPE.GHOST:
								attackTimer = 180;
								break;
							default:
								attackTimer = 300;
								break;
						}

					attackOn = false;
					}

					GAEN_SetState( GAEN_STATE.ATTACK );
				}
				else
				{
					attackTimer--;

					if ( attackTimer <= 0 )
					{
						attackOn = true;
						yStart = position.Y;
					}

					GAEN_SetState( GAEN_STATE.MOVE );
				}
			}
	
		}	
	}
#endif
}
