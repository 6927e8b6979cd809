/*
 * Shows a preview of the current map over the animated GG.Wave effect, or the wave effect alone.
 * LoadContent loads the textures and the Copy effect, builds a MappaBox for the level and quadro
 * held in GG, and has it draw the map through a world-sized render target. Update reloads the map
 * whenever GG's current level, quadro or type differs from the copy kept here. When
 * GG.MapBackground is false, Update also alternates wave and pause periods, with each wave at a
 * random point of the buffer. Draw always steps and renders GG.Wave, and with GG.MapBackground set
 * it adds the level name and the map texture scaled by zoom.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    class BackgroundMapScreen : GameScreen
    {
        ContentManager content;
        Texture2D pieno;
        Texture2D ship;
        Texture2D bullet;
        Texture2D currentTexture;
        SpriteBatch spriteBatch;
        RenderTarget2D backgroundRenderer;
        Effect copyEffect;

        MappaBox Mappa;
        GG.GameLevel Level;
        GG.GameQuadro Quadro;
        GG.GameType Type;
        
        Vector2 CursorPos = new Vector2(0,0);
        /// <summary>
        /// Set to the centre of the buffer in LoadContent.
        /// </summary>
        Vector2 CursorPixel = new Vector2(0, 0);
        Vector2 Scale = new Vector2(0.9f, 0.9f);
        /// <summary>
        /// Top-left corner of the map texture in Draw, in coordinates before the zoom matrix: x is
        /// 10% of the buffer height and y is that plus 450, so a 720-pixel-high buffer gives (72,
        /// 522).
        /// </summary>
        Vector2 Pos = new Vector2(GG.BufferSize.Y * 0.1f, GG.BufferSize.Y *0.1f + 450);
        Color fade = new Color(0,0,0);
        /// <summary>
        /// The smaller of zoomx and zoomy, so that 70% of the world size fits the buffer on both
        /// axes.
        /// </summary>
        float zoom;
        float zoomx;
        float zoomy;
        string text;
        SpriteFont gameFont;
        /// <summary>
        /// Full-buffer viewport, set again before each Draw clears the screen and in UnloadContent.
        /// </summary>
        Viewport vport = new Viewport();
        float scalet = GG.MenuScale * 8.0f;
        Color colort = Color.Yellow;
        Vector2 post = new Vector2();
        Vector2 orig = new Vector2();

        public BackgroundMapScreen(){
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Depth-stencil buffer with the size and multisampling of the target. Its format is read
        /// from the device's current depth-stencil buffer, so the device must have one when this is
        /// called.
        /// </summary>
        public static DepthStencilBuffer CreateDepthStencil(RenderTarget2D target)
        {
            return new DepthStencilBuffer(target.GraphicsDevice, target.Width,
                                         target.Height, target.GraphicsDevice.DepthStencilBuffer.Format,
                                    target.MultiSampleType, target.MultiSampleQuality);
        }

        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;
            // The content manager is made once and reused if LoadContent runs again.
            if (content == null) content = new ContentManager(ScreenManager.Game.Services, "Content");
            copyEffect = content.Load<Effect>("Copy");
            gameFont = ScreenManager.Gamefont;

            pieno = content.Load<Texture2D>("gate");
            ship = content.Load<Texture2D>("ship");
            bullet = content.Load<Texture2D>("bullet");
            CursorPixel.X = GG.BufferSize.X / 2;
            CursorPixel.Y = GG.BufferSize.Y / 2;

            Mappa = new MappaBox(GG.MapSize, GG.Lato);
            // With a 1280x720 buffer and a 2048x2048 world, zoomx = 0.625 * 0.7 = 0.4375 and zoomy
            // = 0.3516 * 0.7 = 0.246, so zoom is 0.246.
            zoomx = GG.BufferSize.X / GG.WorldSizePixel.X * 0.7f;
            zoomy = GG.BufferSize.Y / GG.WorldSizePixel.Y * 0.7f;
            if (zoomx > zoomy) zoom = zoomy;
            else zoom = zoomx;
            vport.X = 0;
            vport.Y = 0;
            vport.Width = (int)GG.BufferSize.X; 
            vport.Height = (int)GG.BufferSize.Y;
            ScreenManager.GraphicsDevice.DepthStencilBuffer = null;
            ScreenManager.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            ScreenManager.GraphicsDevice.PresentationParameters.EnableAutoDepthStencil = false;
            // PreserveContents keeps what the map draws here when the device switches to another
            // target.
            backgroundRenderer = new RenderTarget2D(ScreenManager.GraphicsDevice, (int)GG.WorldSizePixel.X, (int)GG.WorldSizePixel.Y, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
            // The asset name is "mappa" followed by the enum names of the current level and
            // quadro.
            Mappa.carica("mappa" + GG.currentGameLevel + GG.currentGameQuadro);
            // These copies let Update spot a change of level, quadro or type and reload the map.
            Level = GG.currentGameLevel;
            Quadro = GG.currentGameQuadro;
            Type = GG.currentGameType;
            // currentTexture is passed by ref, and Draw draws whatever it holds after this call.
            Mappa.DrawBGTex(ref spriteBatch, ScreenManager.GraphicsDevice, ref backgroundRenderer, ref currentTexture, ref pieno, ref ship, ref bullet, ref copyEffect);
            GG.Dowave = false;
            // Starts in the pause phase, with one second before the first wave.
            GG.wavedt = 1;
        }

        public override void UnloadContent()
        {
            content.Unload();
            backgroundRenderer.Dispose();
            // Leaves the device with the full-buffer viewport when the screen goes away.
            ScreenManager.GraphicsDevice.Viewport = vport;
            Mappa.Dispose();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if ((Level != GG.currentGameLevel || Quadro != GG.currentGameQuadro || Type != GG.currentGameType) )
            {
                Mappa.carica("mappa" + GG.currentGameLevel + GG.currentGameQuadro);
                Level = GG.currentGameLevel;
                Quadro = GG.currentGameQuadro;
                Type = GG.currentGameType;
                Mappa.DrawBGTex(ref spriteBatch, ScreenManager.GraphicsDevice, ref backgroundRenderer, ref currentTexture, ref pieno, ref ship, ref bullet, ref copyEffect);
            }
            // Waves are only scheduled while the map is not shown.
            if (!GG.MapBackground)
            {
                float dtf = (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (GG.Dowave)
                {
                    // During a wave, DowaveMethod is called every frame at the same position.
                    GG.Wave.DowaveMethod(GG.wavpos);
                    GG.wavedt -= dtf;
                    if (GG.wavedt < 0)
                    {
                        // The pause after a wave lasts between 0.2 and 0.8 seconds.
                        GG.wavedt = (float)(0.2f + GG.Rand.NextDouble() * 0.6f);
                        GG.Dowave = false;
                    }
                }
                else
                {
                    GG.wavedt -= dtf;
                    if (GG.wavedt < 0)
                    {
                        // The random term is multiplied by zero, so every wave lasts 0.5 seconds.
                        GG.wavedt = (float)(0.5 + GG.Rand.NextDouble() * 0);
                        GG.Dowave = true;
                        // Picks a point anywhere inside the back buffer.
                        GG.wavpos.X = (float)(GG.Rand.NextDouble() * (int)GG.BufferSize.X);
                        GG.wavpos.Y = (float)(GG.Rand.NextDouble() * (int)GG.BufferSize.Y);
                    }
                }
            }
            // Passing false for coveredByOtherScreen means the base never sees this screen as
            // covered by another.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {

            Viewport vp = ScreenManager.GraphicsDevice.Viewport;
            Rectangle r = new Rectangle(0, 0, vp.Width, vp.Height);
            byte alpha = TransitionAlpha;
            // The viewport is reset before Clear so the whole buffer is cleared to black.
            ScreenManager.GraphicsDevice.Viewport = vport;
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            if (GG.MapBackground)
            {
                GG.Wave.DoPhysic();
                GG.Wave.Render();
                // The scale matrix applies zoom to both the text and the map, so post and Pos are
                // in unzoomed coordinates.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.CreateScale(zoom, zoom, 1));
                if (GG.currentGameQuadro == GG.GameQuadro.Race)
                {
                    // Race levels show the name followed by that level's lap value from the score
                    // data; other quadros show only the duel name. Both are indexed by the level
                    // enum's value.
                    text = GG.RaceLevelName[(int)GG.currentGameLevel] + " " + GG.GameScore.Data.Lap[(int)GG.currentGameLevel];
                }
                else
                {
                    text = GG.DuelLevelName[(int)GG.currentGameLevel];
                }
                // At zoom 0.246, x = 1224 lands about 301 pixels from the left edge of the screen.
                post.X = (1224) ;
                post.Y = (415);
                // Using half the measured size as origin centres the text on post.
                orig = gameFont.MeasureString(text) / 2;
                spriteBatch.DrawString(gameFont, text, post, Color.White, 0, orig, scalet, SpriteEffects.None, 0);
                spriteBatch.Draw(currentTexture, Pos, null, Color.White, 0, Vector2.Zero, Scale, SpriteEffects.None, 0);
                spriteBatch.End();
            }
            else
            {
                GG.Wave.DoPhysic();
                GG.Wave.Render();
            }
        }
    }
}
