/*
 * Draws a stage by first drawing its background texture, then every visible actor's sprite taken
 * from a sprite sheet. It then places each enabled actor's collision circles using the same
 * position, angle and scale that were used to draw it. DrawStatic overlays a scrolling, tiled
 * noise texture by restarting the caller's sprite batch. Textures and source rectangles come from
 * lookups through CViewLocator.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Design;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.Utilities;


namespace VELRALIX.DerpOfDuty.Views.Renderers
{
    public class CTrailerRenderer
    {
        private GraphicsDevice m_pGraphicsDevice;

        private Texture2D m_pCSpriteSheetTexture;

        private Texture2D m_pTrailerTexture;

        private Texture2D m_pGameplayTexture;

        private Vector2 m_vecOrigin = new Vector2();

        private Vector2 m_vecPosition = new Vector2();
        private Rectangle m_recTextureSource = new Rectangle();
        private Color m_pRandomAlphaColor = new Color();
        /// <summary>
        /// White scaled by 0.75 gives about 191 in every channel, alpha included.
        /// </summary>
        private Color m_pSunLightColor = new Color(255, 255, 255) * 0.75f;

        private Rectangle m_recDotSource;

        private int m_iScrollX, m_iScrollY;

        private Effect m_pLinearBurn;
        private Texture2D m_pStaticTexture;

        /// <summary>
        /// Reused buffer so DrawCircle can record an error without building new strings.
        /// </summary>
        private System.Text.StringBuilder m_sbText = new System.Text.StringBuilder(200);

        public CTrailerRenderer(GraphicsDevice pGraphicsDevice, ContentManager pContentManager)
        {
            m_pGraphicsDevice = pGraphicsDevice;

            m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Units);
            // Dot frame that DrawCircle plots at each point of a ring.
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Units, "Dot");

            m_pStaticTexture = pContentManager.Load<Texture2D>(@"Textures\Gui\TV.Static");
            m_pLinearBurn = pContentManager.Load<Effect>("LinearBurn");
        }

        public void Draw(SpriteBatch pSpriteBatch, Color pWhiteColor, CStage pCStage, GameTime pGameTime)
        {
            // Looked up by stage type on every call, so a stage change shows on the next frame.
            m_pTrailerTexture = CViewLocator.GetTextureFactory().GetTexture(pCStage.StageType);
            pSpriteBatch.Draw(this.m_pTrailerTexture, Vector2.Zero, pWhiteColor);

            foreach (CActor pCActor in pCStage.ActorList)
            {
                if (pCActor.Visible == true && pCActor.Image != null)
                {
                    // A sprite sheet or frame name missing from the lookup throws
                    // KeyNotFoundException, which is swallowed so only that actor is skipped.
                    try
                    {
                        m_pCSpriteSheetTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(pCActor.Image.SpriteSheet);
                        m_recTextureSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(pCActor.Image.SpriteSheet, pCActor.Image.FileName);

                        // With the origin at the frame centre, rotation and scale pivot about the
                        // centre, and Position plus Offset marks that centre; a 64x32 frame gives
                        // origin (32, 16).
                        m_vecOrigin.X = m_recTextureSource.Width * 0.5f;
                        m_vecOrigin.Y = m_recTextureSource.Height * 0.5f;
 
                        if (pCActor.RandomAlpha == true)
                        {
                            // All four channels are copied; the multiply below then scales
                            // them together, so the actor fades.
                            m_pRandomAlphaColor.R = pWhiteColor.R;
                            m_pRandomAlphaColor.G = pWhiteColor.G;
                            m_pRandomAlphaColor.B = pWhiteColor.B;
                            m_pRandomAlphaColor.A = pWhiteColor.A;

                            // A new factor is drawn on every call, so the actor's strength changes
                            // from frame to frame.
                            m_pRandomAlphaColor *= CRandomUtility.RandomBetween(0.0f, 1.0f);

                            pSpriteBatch.Draw(this.m_pCSpriteSheetTexture, pCActor.Position + pCActor.Offset, m_recTextureSource, m_pRandomAlphaColor, MathHelper.ToRadians(pCActor.Angle), m_vecOrigin, pCActor.Scale, SpriteEffects.None, 0.0f);
                        }
                        else
                        {
                            pSpriteBatch.Draw(this.m_pCSpriteSheetTexture, pCActor.Position + pCActor.Offset, m_recTextureSource, pWhiteColor, MathHelper.ToRadians(pCActor.Angle), m_vecOrigin, pCActor.Scale, SpriteEffects.None, 0.0f);
                        }
                    }catch(KeyNotFoundException)
                    {
                    }
                    
                }
            }

            //Computes the transformed position.
            foreach (CActor pCActor in pCStage.ActorList)
            {
                // Tests Enabled rather than Visible, so hidden but enabled actors still get their
                // circles placed, matching the draw call's position, radians and scale.
                if (pCActor.Enabled == true && pCActor.Image != null)
                {
                    foreach (CCircle pCCircle in pCActor.Image.CircleList)
                    {
                        pCCircle.CalcTransformedPosition(pCActor.Position + pCActor.Offset, MathHelper.ToRadians(pCActor.Angle), pCActor.Scale);
                    }
                }
            }
        }

        public void DrawStatic(SpriteBatch pSpriteBatch, Color pWhiteColor)
        {
            pSpriteBatch.End();
            // Must be called inside an open batch; it restarts with LinearWrap so a source
            // rectangle outside the texture tiles it instead of clamping.
            pSpriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.LinearWrap, null, null);

            // Negative scroll offsets slide the 1280x720 window over the tiled texture; with Y at
            // 128 the window starts at row -128.
            pSpriteBatch.Draw(m_pStaticTexture, m_vecPosition, new Rectangle(-m_iScrollX, -m_iScrollY, 1280, 720), Color.White);

            pSpriteBatch.End();
            m_iScrollY += 64;

            // Reopens a default batch so the caller's later Draw and End calls still pair up.
            pSpriteBatch.Begin();
        }

        private void DrawCircle(Vector2 vecCentrePosition, int iRadius, SpriteBatch pSpriteBatch, Color pWhiteColor, CActor pCActor)
        {
            // Steps of 0.1 radians up to 2π give about 63 dots; a smaller step makes a denser
            // ring.
            float fIterator = .1f; //measure of accuracy
            float fCount = 0;

            while (fCount < (2 * Math.PI))
            {
                try
                {
                    Vector2 vecPoint = new Vector2();
                    vecPoint.X = (float)(iRadius * Math.Cos(fCount));
                    vecPoint.Y = (float)(iRadius * Math.Sin(fCount));

                    vecPoint += vecCentrePosition;
                    pSpriteBatch.Draw(this.m_pGameplayTexture, vecPoint, m_recDotSource, pWhiteColor);

                    fCount += fIterator;
                }
                catch (Exception pException)
                {
                    // Resetting the length first leaves only the latest error's message and stack
                    // trace.
                    m_sbText.Length = 0;
                    m_sbText.Append(pException.Message);
                    m_sbText.Append(" - ");
                    m_sbText.Append(pException.StackTrace);
                }
            }
        }
    }
}
