/*
 * Keeps one global 2D camera for the game. GACM_Init records the level and screen sizes, the zoom
 * calls set m_zoomMode, and GACM_SetEftShake arms a sine shake. GACM_UpdateCamera, called once per
 * frame, advances the shake and the zoom by one step and then builds the view matrix. That matrix
 * centres the screen on a focus that slides from a first point to a second as the scale goes from
 * 1 to 40, and it is copied into CLASS_SPR.m_sprCamera for sprite drawing. Init must run before
 * any update, since the update divides and clamps with the stored sizes.
 */
using Microsoft.Xna.Framework;

using LowLevel;

namespace Scale.GAME
{
    static class GAME_Camera
    {
        public const float SCALE_MIN = 1.0f;
        public const float SCALE_MAX = 40.0f;
        public const float SCALE_FACT = 1.09f;

        public static Matrix m_camera;

        public static int m_lvlWidth;
        public static int m_lvlHeight;

        public static int m_scnWidth;
        public static int m_scnHeight;
        
        public static float m_scale;
        /// <summary>
        /// 1 multiplies the scale by 1.09 each update up to 40, -1 divides it down to 1, and 2 adds
        /// about 0.153 up to 2.3. Any other value, 0 included, leaves the scale alone, and each
        /// mode resets itself to 0 when it reaches its limit.
        /// </summary>
        public static short m_zoomMode;
        
        private static float m_camEftShakeTimer;
        private static float m_camEftShakeTimerInc;
        private static float m_camEftShakeTimerLimit;
        private static float m_camEftShakeAmpX;
        private static float m_camEftShakeAmpY;
        private static float m_camEftShakeDecX;
        private static float m_camEftShakeDecY;
        public static bool m_camEftShakeOn;

        public static void GACM_Init(int _lvlWidth, int _lvlHeight, int _scnWidth, int _scnHeight)
        {
            m_lvlWidth = _lvlWidth;
            m_lvlHeight = _lvlHeight;

            m_scnWidth = _scnWidth;
            m_scnHeight = _scnHeight;

            m_scale = SCALE_MIN;
            m_zoomMode = 0;
        }
        
        public static void GACM_ZoomIn()
        {
            m_zoomMode = 1;
        }
        
        public static void GACM_ZoomIn(short _zoomMode)
        {
            m_zoomMode = _zoomMode;
        }
        
        public static void GACM_ZoomOut()
        {
            m_zoomMode = -1;
        }
        
        public static void GACM_SetEftShake(float _freq, float _ampX, float _ampY, float _nbCycles)
        {
            m_camEftShakeTimer = 0;
            // The timer counts degrees of a sine and runs through _nbCycles full turns over _freq
            // updates. For example, _freq 20 and _nbCycles 2 give 36 degrees per update and stop
            // after 720 degrees, which is 20 updates.
            m_camEftShakeTimerInc = 360.0f / _freq * _nbCycles;
            m_camEftShakeTimerLimit = 360.0f * _nbCycles;

            m_camEftShakeAmpX = _ampX;
            m_camEftShakeAmpY = _ampY;

            m_camEftShakeDecX = 0;
            m_camEftShakeDecY = 0;

            m_camEftShakeOn = true;
        }

        public static void GACM_UpdateCamera(Vector2 _position)
        {
            GACM_UpdateCamera(_position, _position, true);
        }
        
        public static void GACM_UpdateCamera(Vector2 _position1, Vector2 _position2, bool _clamp)
        {
            if (m_camEftShakeOn == true)
            {
                m_camEftShakeTimer += m_camEftShakeTimerInc;
                if (m_camEftShakeTimer > m_camEftShakeTimerLimit)
                {
                    m_camEftShakeOn = false;
                    m_camEftShakeDecX = 0;
                    m_camEftShakeDecY = 0;
                }
                else
                {
                    m_camEftShakeDecX = (float)System.Math.Sin(MathHelper.ToRadians(m_camEftShakeTimer)) * m_camEftShakeAmpX;
                    m_camEftShakeDecY = (float)System.Math.Sin(MathHelper.ToRadians(m_camEftShakeTimer)) * m_camEftShakeAmpY;
                }
            }

            if (m_zoomMode == (int)SENS.PLUS)
            {
                // Growing by a factor of 1.09 per frame, a zoom that starts at 1 passes 40 on the
                // 43rd update and is clamped there.
                m_scale *= SCALE_FACT;

                if (m_scale > SCALE_MAX)
                {
                    m_scale = SCALE_MAX;
                    m_zoomMode = 0;
                }
            }
            else if (m_zoomMode == (int)SENS.MOINS)
            {
                m_scale /= SCALE_FACT;

                if (m_scale < SCALE_MIN)
                {
                    m_scale = SCALE_MIN;
                    m_zoomMode = 0;
                }
            }
            else if (m_zoomMode == 2)
            {
                // Starting from 1.0, this passes 2.3 on the ninth update, where it is clamped.
                m_scale += 0.15333334f;
                if (m_scale > 2.3f)
                {
                    m_scale = 2.3f;
                    m_zoomMode = 0;
                }
            }
            
            float posX;
            float posY;
            // The exact float compares are met after the clamps above have set 1 or 40. The
            // interpolation branch would give the same points at those scales anyway.
            if (m_scale == (int)SCALE_MIN)
            {
                posX = _position1.X - m_scnWidth / (2.0f * m_scale);
                posY = _position1.Y - m_scnHeight / (2.0f * m_scale);
            }
            else if (m_scale == (int)SCALE_MAX)
            {
                posX = _position2.X - m_scnWidth / (2.0f * m_scale);
                posY = _position2.Y - m_scnHeight / (2.0f * m_scale);
            }
            else
            {
                // With the constants 1 and 40, this reduces to p1 + (40/39)(1 - 1/scale)(p2 - p1).
                // That gives p1 at scale 1 and p2 at scale 40, and at scale 2 the focus lies about
                // 51% of the way from p1 to p2.
                posX = ((_position2.X - _position1.X) * (int)SCALE_MIN * (int)SCALE_MAX / ((int)SCALE_MIN - (int)SCALE_MAX) / m_scale) + _position1.X - ((_position2.X - _position1.X) * (int)SCALE_MIN * (int)SCALE_MAX / ((int)SCALE_MIN - (int)SCALE_MAX));
                posY = ((_position2.Y - _position1.Y) * (int)SCALE_MIN * (int)SCALE_MAX / ((int)SCALE_MIN - (int)SCALE_MAX) / m_scale) + _position1.Y - ((_position2.Y - _position1.Y) * (int)SCALE_MIN * (int)SCALE_MAX / ((int)SCALE_MIN - (int)SCALE_MAX));

                // Subtracting half the visible size (screen size over scale) puts the focus at the
                // screen centre.
                posX -= m_scnWidth / (2.0f * m_scale);
                posY -= m_scnHeight / (2.0f * m_scale);
            }

            posX += m_camEftShakeDecX;
            posY += m_camEftShakeDecY;

            if (_clamp == true)
            {
                // Keeps the view inside the level. The bounds move with the shake offset so the
                // shake still shows at the level edges, and the result is negated because the
                // translation moves the world opposite to the camera.
                posX = -MathHelper.Clamp(posX, 0 + m_camEftShakeDecX, m_lvlWidth - m_scnWidth / m_scale + m_camEftShakeDecX);
                posY = -MathHelper.Clamp(posY, 0 + m_camEftShakeDecY, m_lvlHeight - m_scnHeight / m_scale + m_camEftShakeDecY);
            }
            else
            {
                posX = -posX;
                posY = -posY;
            }

            // The translation is applied before the scale, so the clamped top-left world point
            // maps to the screen origin.
            m_camera = Matrix.CreateTranslation(posX, posY, 0f) * Matrix.CreateScale(m_scale);
            
            // Update du parallax
            CLASS_SPR.m_sprCamera = m_camera;
        }
    }
}
