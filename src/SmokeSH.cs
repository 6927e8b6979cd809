/*
 * Runs a GPU smoke and spark particle system whose whole state lives in three floating-point
 * render targets: lives, positions and velocities, one texel per particle. The public methods only
 * record requests. Fire1/Fire2 queue ship trails, SciaBullet and ExpSciaBullet queue bullet trails
 * and bursts, Explosion1/Explosion2 queue explosions, and ShipData1/ShipData2 store ship
 * triangles. Sim then runs DoPhysic, which advances every particle on the GPU into a second set of
 * targets. It then writes the CPU-generated spawns into chosen rows of that set and swaps the two
 * sets. Render afterwards draws one point per texel from the current set, so Sim must run before
 * Render each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement {
	/// <summary>
	/// Particle texels are split into bands. Columns 0 to GG.SSL-1 and GG.SSL to 2*GG.SSL-1 belong
	/// to ship 1 and ship 2, with trail rows 0 to DH-1 and explosion rows from DH to the bottom.
	/// The columns from 2*GG.SSL onward hold bullet trails and bursts.
	/// </summary>
	class SmokeSH {
		GraphicsDevice device;

		#region Create displacementMap
		MappaBox Mappa;
		Texture2D displacementMap;
		/// <summary>
		/// The texture is sized to GG.WorldSizePixel and filled by Mappa.MakeNorm together with the
		/// norm texture. The physics pass later reads it as displacementMap.
		/// </summary>
		private void MakeDisplacementMap() {
			displacementMap = new Texture2D(device, (int)GG.WorldSizePixel.X, (int)GG.WorldSizePixel.Y, false, SurfaceFormat.HalfVector4);
			Mappa.MakeNorm(ref displacementMap, ref norm);
		}
		#endregion

		#region Create particle buffers
		/// <summary>
		/// The plain set holds the current state read by Render and by the next physics pass. The
		/// "c" set receives the next frame, and DoPhysic swaps the two sets at its end.
		/// </summary>
		RenderTarget2D posRT, velRT, livesRT; // get swapped each frame
		RenderTarget2D posRTc, velRTc, livesRTc; // get swapped each frame

		VertexBuffer particlesVB; // holds the particles' TextureCoordinates
		#endregion

		#region Upload textures
		/// <summary>
		/// Staging textures match the CPU arrays one to one: the first set is 2*GG.SSL by GG.RE_H
		/// for explosions, the second is one row of 2*GG.SSL for ship trails, the third is GG.BSL
		/// by GG.BMS for bullet trails and the fourth is GG.BSL by GG.BME*GG.RE_E for bullet
		/// bursts.
		/// </summary>
		Texture2D posT, velT, livesT; // get filled by CPU
		Texture2D posT2, velT2, livesT2; // get filled by CPU
		Texture2D posT3, velT3, livesT3; // get filled by CPU
		Texture2D posT4, velT4, livesT4; // get filled by CPU
		#endregion

		#region Create particle render effect
		Effect renderParticleEffect; // renders the particles
		#endregion

		#region Create physics and reset effect
		Effect physicsEffect; // updates the particles
		#endregion

		SpriteBatch spriteBatch;
		Texture2D norm;

		/// <summary>
		/// Next trail row for each ship, each wrapping inside rows 0 to DH-1 so a new trail
		/// overwrites the oldest one.
		/// </summary>
		int smoke1, smoke2;
		int particleCountW, particleCountH;

		/// <summary>
		/// Builds all targets, staging textures, CPU arrays and the point vertex buffer, then
		/// resets the particle state. The effect parameters for ship data stay at their defaults
		/// until ShipData1/ShipData2 are called.
		/// </summary>
		public SmokeSH(GraphicsDevice graphicsDevice, ContentManager content, SpriteBatch sB, ref MappaBox Map) {
			device = graphicsDevice;
			spriteBatch = sB;
			Mappa = Map;
			Attrito = GG.SA;
			minLive = GG.SMinL;
			maxLive = GG.SMaxL;
			particleCountW = GG.SMB_W;
			particleCountH = GG.SMB_H;
			smoke1 = 0; smoke2 = 0; sciaind = 0; indsciad = 0; indexpd = 0;
			norm = content.Load<Texture2D>("norm");
			// load the update effect
			physicsEffect = content.Load<Effect>("ParticlePhysics");
			// load the render particle effect
			renderParticleEffect = content.Load<Effect>("Particle");
			// create the render target into which the positions, velocities, and lives
			// of the particles will be rendered.
			posRT = new RenderTarget2D(device, particleCountW, particleCountH, false,
				SurfaceFormat.Vector2, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
			velRT = new RenderTarget2D(device, particleCountW, particleCountH, false,
				SurfaceFormat.Vector2, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
			livesRT = new RenderTarget2D(device, particleCountW, particleCountH, false,
				SurfaceFormat.Vector2, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

			// PreserveContents matters because DoPhysic draws into the same bound targets in
			// several separate batches. The spawn rows must land on top of the physics output
			// rather than on a discarded surface.
			posRTc = new RenderTarget2D(device, particleCountW, particleCountH, false,
				SurfaceFormat.Vector2, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
			velRTc = new RenderTarget2D(device, particleCountW, particleCountH, false,
				SurfaceFormat.Vector2, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
			livesRTc = new RenderTarget2D(device, particleCountW, particleCountH, false,
				SurfaceFormat.Vector2, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

			// create the texture into which the CPU will put the data that was
			// created for this single frame.
			posT = new Texture2D(device, GG.SSL*2, GG.RE_H, false, SurfaceFormat.Vector2);
			velT = new Texture2D(device, GG.SSL*2, GG.RE_H, false, SurfaceFormat.Vector2);
			livesT = new Texture2D(device, GG.SSL*2, GG.RE_H, false, SurfaceFormat.Vector2);

			// create the texture into which the CPU will put the data that was
			// created for this single frame.
			posT2 = new Texture2D(device, GG.SSL*2, 1, false, SurfaceFormat.Vector2);
			velT2 = new Texture2D(device, GG.SSL*2, 1, false, SurfaceFormat.Vector2);
			livesT2 = new Texture2D(device, GG.SSL*2, 1, false, SurfaceFormat.Vector2);

			// create the texture into which the CPU will put the data that was
			// created for this single frame.
			posT3 = new Texture2D(device, GG.BSL, GG.BMS, false, SurfaceFormat.Vector2);
			velT3 = new Texture2D(device, GG.BSL, GG.BMS, false, SurfaceFormat.Vector2);
			livesT3 = new Texture2D(device, GG.BSL, GG.BMS, false, SurfaceFormat.Vector2);

			// create the texture into which the CPU will put the data that was
			// created for this single frame.
			posT4 = new Texture2D(device, GG.BSL, GG.BME*GG.RE_E, false, SurfaceFormat.Vector2);
			velT4 = new Texture2D(device, GG.BSL, GG.BME*GG.RE_E, false, SurfaceFormat.Vector2);
			livesT4 = new Texture2D(device, GG.BSL, GG.BME*GG.RE_E, false, SurfaceFormat.Vector2);

			// Runs after norm is loaded, because MakeNorm receives it.
			MakeDisplacementMap();
			// create particle texture coordinate data
			VertexPos[] particles = new VertexPos[particleCountW * particleCountH];
			Random rand = GG.Rand;
			// Each texel (x, y) becomes one vertex whose position is its texture coordinate (x/W,
			// y/H), stored at index y*W+x. For example, with W = 256, texel (128, 0) gives (0.5,
			// 0). The render shader can then look up that particle's state.
			for (int x = 0; x < particleCountW; x++)
				for (int y = 0; y < particleCountH; y++) {
					VertexPos p = new VertexPos();
					p.Position = Vector2.Zero;
					p.Position.X = ((float)x / (float)particleCountW);
					p.Position.Y = ((float)y / (float)particleCountH);
					particles[y * particleCountW + x] = p;
				}

			// The buffer is drawn as a point list, one point per particle, and its contents never
			// change after this.
			particlesVB = new VertexBuffer(device, typeof(VertexPos),
				particleCountW * particleCountH, BufferUsage.Points);
			particlesVB.SetData<VertexPos>(particles);

			// initialize the single frame textures with zeros
			DataLives = new Vector2[GG.SSL * 2];
			DataPos = new Vector2[GG.SSL * 2];
			DataVel = new Vector2[GG.SSL * 2];
			// Zeroed arrays mean texels not written by any spawn loop upload as zero in every
			// component.
			for (int i = 0; i < GG.SSL * 2; i++) {
				DataLives[i] = Vector2.Zero;
				DataPos[i] = Vector2.Zero;
				DataVel[i] = Vector2.Zero;
			}
			DataLivesE = new Vector2[GG.SSL * 2 * GG.RE_H];
			DataPosE = new Vector2[GG.SSL * 2 * GG.RE_H];
			DataVelE = new Vector2[GG.SSL * 2 * GG.RE_H];
			for (int i = 0; i < GG.SSL * 2 * GG.RE_H; i++) {
				DataLivesE[i] = Vector2.Zero;
				DataPosE[i] = Vector2.Zero;
				DataVelE[i] = Vector2.Zero;
			}
			DataLives3 = new Vector2[GG.BSL * GG.BMS];
			DataPos3 = new Vector2[GG.BSL * GG.BMS];
			DataVel3 = new Vector2[GG.BSL * GG.BMS];
			for (int i = 0; i < GG.BSL * GG.BMS; i++) {
				DataLives3[i] = Vector2.Zero;
				DataPos3[i] = Vector2.Zero;
				DataVel3[i] = Vector2.Zero;
			}
			DataLives4 = new Vector2[GG.BSL * GG.BME * GG.RE_E];
			DataPos4 = new Vector2[GG.BSL * GG.BME * GG.RE_E];
			DataVel4 = new Vector2[GG.BSL * GG.BME * GG.RE_E];
			for (int i = 0; i < GG.BSL * GG.BME * GG.RE_E; i++) {
				DataLives4[i] = Vector2.Zero;
				DataPos4[i] = Vector2.Zero;
				DataVel4[i] = Vector2.Zero;
			}
			DoBullets1 = false; DoBullets2 = false; DoExplosion1 = false; DoExplosion2 = false; DoSciaBullets = false; DoExpBullets = false;
			// DoReset needs the targets, staging textures and effects created above, so it must
			// stay last.
			DoReset();
		}

		#region Create data arrays
		/// <summary>
		/// Row-major layouts matching the staging textures. The E arrays are 2*GG.SSL wide, array 3
		/// holds GG.BSL particles per queued trail, and array 4 holds GG.RE_E rows of GG.BSL per
		/// queued burst.
		/// </summary>
		Vector2[] DataLives, DataPos, DataVel; // filled by CPU

		Vector2[] DataLivesE, DataPosE, DataVelE; // filled by CPU
		Vector2[] DataLives3, DataPos3, DataVel3; // filled by CPU
		Vector2[] DataLives4, DataPos4, DataVel4; // filled by CPU
		#endregion

		System.Random rand = new System.Random();
		/// <summary>
		/// SPos/EPos are the start and end of the latest trail segment per ship. The V fields are
		/// that ship's triangle corners and the edge perpendiculars built by ShipData1/ShipData2.
		/// </summary>
		Vector2 SPos1 = Vector2.Zero, EPos1 = Vector2.Zero, S1V0, S1V1, S1V2, S1V0V2, S1V1V0, S1V2V1;
		Vector2 SPos2 = Vector2.Zero, EPos2 = Vector2.Zero, S2V0, S2V1, S2V2, S2V0V2, S2V1V0, S2V2V1;
		Vector2 ExPos1 = Vector2.Zero, ExPos2 = Vector2.Zero;
		/// <summary>
		/// Per-frame queues filled by SciaBullet and ExpSciaBullet, capped at GG.BMS and GG.BME
		/// entries.
		/// </summary>
		Vector2[] SPosS = new Vector2[GG.BMS], EPosS = new Vector2[GG.BMS]; float[] dirS = new float[GG.BMS];
		Vector2[] EEPosS = new Vector2[GG.BME];
		public float Attrito;
		float minLive, maxLive;
		bool DoBullets1, DoBullets2, DoExplosion1, DoExplosion2, DoSciaBullets, DoExpBullets;
		/// <summary>
		/// indsciad and indexpd count queued entries this frame. sciaind is the shared ring row for
		/// the bullet column band.
		/// </summary>
		float dir1, speed1, dir2, speed2; int indsciad, sciaind, indexpd;
		float rdt;

		/// <summary>
		/// Uniform float in [min, max) from the class's own Random.
		/// </summary>
		float rnd(float min, float max) {
			return (float)(min + (rand.NextDouble() * (max - min)));
		}

		#region Reset
		/// <summary>
		/// Writes the Reset technique's output into the "c" targets, then copies them into the
		/// plain set with CopyTexture, so both sets start from the same state.
		/// </summary>
		private void DoReset() {
			// Slot 0 is saved and restored at the end so the caller's render target survives the
			// reset.
			RenderTarget2D oldRT = device.GetRenderTarget(0) as RenderTarget2D;
			device.SetRenderTarget(0, livesRTc);
			device.SetRenderTarget(1, posRTc);
			device.SetRenderTarget(2, velRTc);

			spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

			physicsEffect.CurrentTechnique = physicsEffect.Techniques["Reset"];
			physicsEffect.Begin();
			physicsEffect.CurrentTechnique.Passes[0].Begin();

			// livesT serves only as a sprite stretched over the full particle rectangle, so the
			// Reset technique covers every texel of all three bound targets.
			spriteBatch.Draw(livesT, new Rectangle(0, 0, particleCountW, particleCountH), Color.White);

			physicsEffect.CurrentTechnique.Passes[0].End();
			physicsEffect.End();

			spriteBatch.End();

			// Copy step: lives come from the sprite texture, and positions and velocities come
			// from the posT/velT parameters, each taken from the freshly reset "c" targets.
			device.SetRenderTarget(0, livesRT);
			device.SetRenderTarget(1, posRT);
			device.SetRenderTarget(2, velRT);

			spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

			physicsEffect.CurrentTechnique = physicsEffect.Techniques["CopyTexture"];
			physicsEffect.Begin();
			physicsEffect.Parameters["posT"].SetValue(posRTc.GetTexture());
			physicsEffect.Parameters["velT"].SetValue(velRTc.GetTexture());

			physicsEffect.CurrentTechnique.Passes[0].Begin();

			spriteBatch.Draw(livesRTc.GetTexture(), new Rectangle(0, 0, particleCountW, particleCountH), Color.White);

			physicsEffect.CurrentTechnique.Passes[0].End();
			physicsEffect.End();

			spriteBatch.End();
			device.SetRenderTarget(0, null);
			device.SetRenderTarget(1, null);
			device.SetRenderTarget(2, null);
			device.SetRenderTarget(0, oldRT);
		}
		#endregion

		#region Update Physics
		/// <summary>
		/// The Physic technique reads the current set and writes the advanced state into the "c"
		/// set. Spawn data is then drawn over chosen rows while those targets stay bound, and
		/// finally the sets are swapped. Every queued flag and counter is cleared once its data has
		/// been drawn.
		/// </summary>
		private void DoPhysic() {
			device.SetRenderTarget(0, livesRTc);
			device.SetRenderTarget(1, posRTc);
			device.SetRenderTarget(2, velRTc);

			spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

			physicsEffect.CurrentTechnique = physicsEffect.Techniques["Physic"];
			physicsEffect.Begin();
			physicsEffect.Parameters["posT"].SetValue(posRT.GetTexture());
			physicsEffect.Parameters["velT"].SetValue(velRT.GetTexture());
			physicsEffect.Parameters["displacementMap"].SetValue(displacementMap);

			physicsEffect.CurrentTechnique.Passes[0].Begin();

			// Covers every texel, so all particles advance, including ones about to be overwritten
			// by spawns below.
			spriteBatch.Draw(livesRT.GetTexture(), new Rectangle(0, 0, particleCountW, particleCountH), Color.White);

			physicsEffect.CurrentTechnique.Passes[0].End();
			physicsEffect.End();

			spriteBatch.End();

			int N = GG.SSL;

			Vector2 bX = Vector2.Zero;
			Vector2 bV = Vector2.Zero;

			// EPos1 becomes the per-particle step along the segment. bX is advanced before each
			// write, so particles run from one step past SPos1 up to EPos1. For example, a segment
			// from (0,0) to (10,0) with GG.SSL = 5 gives step (2,0) and x = 2, 4, 6, 8, 10.
			EPos1 -= SPos1;
			bX = SPos1;
			EPos1 /= N;

			float min = 0f, middle = 50f, ExpSmall = 100f, big = 150f;
			float rMaxLive = maxLive - minLive;
			// Angles are drawn in a window twice GG.DD wide. Lowering dir by GG.DD first centres
			// that window on the fired direction.
			float rdir = 2.0f * GG.DD;
			float speed = GG.DPS + GG.DMS;

			float ddir1 = dir1;
			float ddir2 = dir2;

			// Rows above DH are the ring for ship trails, and the last GG.RE_H rows are kept for
			// that ship's explosion.
			int DH = GG.SMB_H - GG.RE_H;

			if (DoBullets1) {
				dir1 -= GG.DD; speed1 -= GG.DMS;
				for (int i = 0; i < GG.SSL; i++) {
					bX.X += EPos1.X;
					bX.Y += EPos1.Y;

					float sLive = (float)(minLive + (rand.NextDouble() * rMaxLive));
					float sDir = (float)(dir1 + (rand.NextDouble() * rdir));
					// Base speed lies in [speed1 - GG.DMS, speed1 + GG.DPS). The extra term adds
					// up to 5 for particles aimed exactly along the fired direction and falls to 0
					// at the edge of the angle window.
					float sSpeed = (float)(speed1 + (rand.NextDouble() * speed + 5f * (1f - (Math.Abs(ddir1 - sDir) / GG.DD))));
					// Each particle is pushed forward along its own velocity by a random 0 to 0.6
					// time units, spreading the trail instead of stacking it on the segment.
					rdt = (float)(rand.NextDouble() * 0.6f);

					// Angle 0 points toward negative Y, and angles grow clockwise on a Y-down
					// screen.
					bV.X = (float)Math.Sin(sDir) * sSpeed;
					bV.Y = -(float)Math.Cos(sDir) * sSpeed;

					int ind = i;
					// The same band offset is added to both lives components: 0 here, 50 for
					// bullet trails, 100 for bursts and ship-1 explosions, and 150 for ship-2
					// explosions. Y exceeds X by the random lifetime.
					DataLives[ind].X = 0 + min; DataLives[ind].Y = sLive + min; DataPos[ind].X = bX.X + (rdt * bV.X); DataPos[ind].Y = bX.Y + (rdt * bV.Y); DataVel[ind].X = bV.X; DataVel[ind].Y = bV.Y;
				}
			}

			bX = Vector2.Zero; bV = Vector2.Zero;

			EPos2 -= SPos2;
			bX = SPos2;
			EPos2 /= N;

			if (DoBullets2) {
				dir2 -= GG.DD; speed2 -= GG.DMS;
				for (int i = GG.SSL; i < GG.SSL * 2; i++) {
					bX.X += EPos2.X;
					bX.Y += EPos2.Y;

					float sLive = (float)(minLive + (rand.NextDouble() * rMaxLive));
					float sDir = (float)(dir2 + (rand.NextDouble() * rdir));
					float sSpeed = (float)(speed2 + (rand.NextDouble() * speed + 5f * (1f - (Math.Abs(ddir2 - sDir) / GG.DD))));
					rdt = (float)(rand.NextDouble() * 0.6f);

					bV.X = (float)Math.Sin(sDir) * sSpeed;
					bV.Y = -(float)Math.Cos(sDir) * sSpeed;

					int ind = i;
					DataLives[ind].X = 0 + min; DataLives[ind].Y = sLive + min; DataPos[ind].X = bX.X + (rdt * bV.X); DataPos[ind].Y = bX.Y + (rdt * bV.Y); DataVel[ind].X = bV.X; DataVel[ind].Y = bV.Y;
				}
			}

			bX = Vector2.Zero; bV = Vector2.Zero;
			if (DoSciaBullets) {
				N = GG.BSL;
				// Each queued segment fills one row of GG.BSL particles, spread along the segment
				// in the same way as the ship trails, with a narrower angle window, a 0.4 to 0.8
				// lifetime and a slow 0.2 to 0.4 speed.
				for (int j = 0; j < indsciad; j++) {
					bX = Vector2.Zero; bV = Vector2.Zero;

					EPosS[j] -= SPosS[j];
					bX = SPosS[j];
					EPosS[j] /= N;

					dirS[j] -= GG.DD / 3f;
					for (int i = 0; i < GG.BSL; i++) {
						bX.X += EPosS[j].X;
						bX.Y += EPosS[j].Y;

						float sLive = (float)(0.4f + (rand.NextDouble() * 0.4f));
						float sDir = (float)(dirS[j] + (rand.NextDouble() * rdir / 3.0));
						float sSpeed = (float)(0.2f + (rand.NextDouble() * 0.2f));

						bV.X = (float)Math.Sin(sDir) * sSpeed;
						bV.Y = -(float)Math.Cos(sDir) * sSpeed;

						// Row j of the GG.BSL-wide array belongs to queued segment j.
						int ind = j * GG.BSL + i;
						DataLives3[ind].X = 0 + middle; DataLives3[ind].Y = sLive + middle; DataPos3[ind].X = bX.X; DataPos3[ind].Y = bX.Y; DataVel3[ind].X = bV.X; DataVel3[ind].Y = bV.Y;
					}
				}
			}

			bX = Vector2.Zero; bV = Vector2.Zero;

			if (DoExpBullets) {
				// Each queued burst fills GG.RE_E whole rows, all starting at its point, with
				// directions spread over a full turn.
				for (int j = 0; j < indexpd; j++) {
					for (int jj = j * GG.RE_E; jj < j * GG.RE_E + GG.RE_E; jj++) {
						for (int i = 0; i < GG.BSL; i++) {
							bX = EEPosS[j];

							float sLive = (float)(1.5 + (rand.NextDouble() * 2));
							float sDir = (float)(rand.NextDouble() * 6.283185482025146);
							float sSpeed = (float)(0.05f + (rand.NextDouble() * 4.9f));

							bV.X = (float)Math.Sin(sDir) * sSpeed;
							bV.Y = -(float)Math.Cos(sDir) * sSpeed;

							int ind = jj * GG.BSL + i;
							DataLives4[ind].X = 0 + ExpSmall; DataLives4[ind].Y = sLive + ExpSmall; DataPos4[ind].X = bX.X; DataPos4[ind].Y = bX.Y; DataVel4[ind].X = bV.X; DataVel4[ind].Y = bV.Y;
						}
					}
				}
			}

			bX = Vector2.Zero; bV = Vector2.Zero;

			if (DoExplosion1) {
				for (int i = 0; i < GG.SSL; i++) {
					for (int jj = 0; jj < GG.RE_H; jj++) {
						bX = ExPos1;

						float sLive = (float)(1.5 + (rand.NextDouble() * 2));
						float sDir = (float)(rand.NextDouble() * 6.283185482025146);
						float sSpeed = (float)(0.1f + (rand.NextDouble() * 14.9f));

						bV.X = (float)Math.Sin(sDir) * sSpeed;
						bV.Y = -(float)Math.Cos(sDir) * sSpeed;

						// Ship-1 explosions fill the left GG.SSL columns of every row of the
						// 2*GG.SSL-wide array, and ship 2 fills the right half.
						int ind = jj * GG.SSL * 2 + i;
						DataLivesE[ind].X = 0 + ExpSmall; DataLivesE[ind].Y = sLive + ExpSmall; DataPosE[ind].X = bX.X; DataPosE[ind].Y = bX.Y; DataVelE[ind].X = bV.X; DataVelE[ind].Y = bV.Y;
					}
				}
			}

			bX = Vector2.Zero; bV = Vector2.Zero;

			if (DoExplosion2) {
				for (int i = GG.SSL; i < GG.SSL * 2; i++) {
					for (int jj = 0; jj < GG.RE_H; jj++) {
						bX = ExPos2;

						float sLive = (float)(1.5 + (rand.NextDouble() * 2));
						float sDir = (float)(rand.NextDouble() * 6.283185482025146);
						float sSpeed = (float)(0.1f + (rand.NextDouble() * 14.9f));

						bV.X = (float)Math.Sin(sDir) * sSpeed;
						bV.Y = -(float)Math.Cos(sDir) * sSpeed;

						int ind = jj * GG.SSL * 2 + i;
						DataLivesE[ind].X = 0 + big; DataLivesE[ind].Y = sLive + big; DataPosE[ind].X = bX.X; DataPosE[ind].Y = bX.Y; DataVelE[ind].X = bV.X; DataVelE[ind].Y = bV.Y;
					}
				}
			}

			// The single-row trail data is uploaded every frame even when neither ship fired.
			livesT2.SetData<Vector2>(DataLives);
			posT2.SetData<Vector2>(DataPos);
			velT2.SetData<Vector2>(DataVel);

			spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

			physicsEffect.CurrentTechnique = physicsEffect.Techniques["CopyTexture"];
			physicsEffect.Begin();
			physicsEffect.Parameters["posT"].SetValue(posT2);
			physicsEffect.Parameters["velT"].SetValue(velT2);
			physicsEffect.CommitChanges();

			physicsEffect.CurrentTechnique.Passes[0].Begin();

			if (DoBullets1) {
				// Copies ship 1's half of the staging row into row smoke1 of its own column band.
				spriteBatch.Draw(livesT2, new Rectangle(0, smoke1, GG.SSL, 1), new Rectangle(0, 0, GG.SSL, 1), Color.White);
				// Wrapping at DH keeps trails out of the explosion rows. With DH = 60, rows 0 to
				// 59 are reused in turn.
				smoke1++; if (smoke1 == DH) smoke1 = 0;
				DoBullets1 = false;
			}

			if (DoBullets2) {
				spriteBatch.Draw(livesT2, new Rectangle(GG.SSL, smoke2, GG.SSL, 1), new Rectangle(GG.SSL, 0, GG.SSL, 1), Color.White);
				smoke2++; if (smoke2 == DH) smoke2 = 0;
				DoBullets2 = false;
			}

			physicsEffect.CurrentTechnique.Passes[0].End();
			physicsEffect.End();

			spriteBatch.End();

			// Explosions always land in the fixed bottom GG.RE_H rows of the ship's band,
			// replacing the previous explosion there.
			if (DoExplosion1 || DoExplosion2) {
				livesT.SetData<Vector2>(DataLivesE);
				posT.SetData<Vector2>(DataPosE);
				velT.SetData<Vector2>(DataVelE);

				spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

				physicsEffect.CurrentTechnique = physicsEffect.Techniques["CopyTexture"];
				physicsEffect.Begin();
				physicsEffect.Parameters["posT"].SetValue(posT);
				physicsEffect.Parameters["velT"].SetValue(velT);
				physicsEffect.CommitChanges();

				physicsEffect.CurrentTechnique.Passes[0].Begin();

				if (DoExplosion1) {
					spriteBatch.Draw(livesT, new Rectangle(0, DH, GG.SSL, GG.RE_H), new Rectangle(0, 0, GG.SSL, GG.RE_H), Color.White);
					DoExplosion1 = false;
				}
				if (DoExplosion2) {
					spriteBatch.Draw(livesT, new Rectangle(GG.SSL, DH, GG.SSL, GG.RE_H), new Rectangle(GG.SSL, 0, GG.SSL, GG.RE_H), Color.White);
					DoExplosion2 = false;
				}
				physicsEffect.CurrentTechnique.Passes[0].End();
				physicsEffect.End();

				spriteBatch.End();
			}

			int ind1, ind2;
			if (DoSciaBullets) {
				livesT3.SetData<Vector2>(DataLives3);
				posT3.SetData<Vector2>(DataPos3);
				velT3.SetData<Vector2>(DataVel3);

				spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

				physicsEffect.CurrentTechnique = physicsEffect.Techniques["CopyTexture"];
				physicsEffect.Begin();
				physicsEffect.Parameters["posT"].SetValue(posT3);
				physicsEffect.Parameters["velT"].SetValue(velT3);
				physicsEffect.CommitChanges();

				physicsEffect.CurrentTechnique.Passes[0].Begin();

				// The trail rows do not fit before the bottom, so they are split. For example,
				// with GG.SMB_H = 64, sciaind = 60 and 10 rows, 4 rows go to 60–63 and the
				// remaining 6 go to rows 0–5, leaving sciaind at 6.
				if (sciaind + indsciad > GG.SMB_H) {
					ind1 = sciaind + indsciad - GG.SMB_H; ind2 = indsciad - ind1;
					spriteBatch.Draw(livesT3, new Rectangle(GG.SSL * 2, sciaind, GG.BSL, ind2), new Rectangle(0, 0, GG.BSL, ind2), Color.White);
					spriteBatch.Draw(livesT3, new Rectangle(GG.SSL * 2, 0, GG.BSL, ind1), new Rectangle(0, ind2, GG.BSL, ind1), Color.White);
					sciaind = ind1;
				}
				else {
					spriteBatch.Draw(livesT3, new Rectangle(GG.SSL * 2, sciaind, GG.BSL, indsciad), new Rectangle(0, 0, GG.BSL, indsciad), Color.White);
					sciaind += indsciad;
					if (sciaind == GG.SMB_H) sciaind = 0;
				}

				physicsEffect.CurrentTechnique.Passes[0].End();
				physicsEffect.End();

				spriteBatch.End();
				DoSciaBullets = false; indsciad = 0;
			}

			if (DoExpBullets) {
				livesT4.SetData<Vector2>(DataLives4);
				posT4.SetData<Vector2>(DataPos4);
				velT4.SetData<Vector2>(DataVel4);

				spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

				physicsEffect.CurrentTechnique = physicsEffect.Techniques["CopyTexture"];
				physicsEffect.Begin();
				physicsEffect.Parameters["posT"].SetValue(posT4);
				physicsEffect.Parameters["velT"].SetValue(velT4);
				physicsEffect.CommitChanges();

				physicsEffect.CurrentTechnique.Passes[0].Begin();

				// Bursts share sciaind with bullet trails, so both kinds of data advance one ring
				// and overwrite the oldest rows of either kind.
				if (sciaind + indexpd * GG.RE_E > GG.SMB_H) {
					ind1 = sciaind + indexpd * GG.RE_E - GG.SMB_H; ind2 = indexpd * GG.RE_E - ind1;
					spriteBatch.Draw(livesT4, new Rectangle(GG.SSL * 2, sciaind, GG.BSL, ind2), new Rectangle(0, 0, GG.BSL, ind2), Color.White);
					spriteBatch.Draw(livesT4, new Rectangle(GG.SSL * 2, 0, GG.BSL, ind1), new Rectangle(0, ind2, GG.BSL, ind1), Color.White);
					sciaind = ind1;
				}
				else {
					spriteBatch.Draw(livesT4, new Rectangle(GG.SSL * 2, sciaind, GG.BSL, indexpd * GG.RE_E), new Rectangle(0, 0, GG.BSL, indexpd * GG.RE_E), Color.White);
					sciaind += indexpd * GG.RE_E;
					if (sciaind == GG.SMB_H) sciaind = 0;
				}

				physicsEffect.CurrentTechnique.Passes[0].End();
				physicsEffect.End();

				spriteBatch.End();
				DoExpBullets = false; indexpd = 0;
			}

			///// swap //////

			RenderTarget2D tempRT;

			// After the swap the plain set holds the new state that Render draws and the next
			// physics pass reads.
			tempRT = livesRT;
			livesRT = livesRTc;
			livesRTc = tempRT;

			tempRT = posRT;
			posRT = posRTc;
			posRTc = tempRT;

			tempRT = velRT;
			velRT = velRTc;
			velRTc = tempRT;

			// All three slots are cleared so the next drawing goes to the back buffer.
			device.SetRenderTarget(0, null);
			device.SetRenderTarget(1, null);
			device.SetRenderTarget(2, null);
		}
		#endregion

		#region Update / Render
		/// <summary>
		/// Parameters are pushed before DoPhysic begins the effect. The ship triangle values are
		/// whatever ShipData1/ShipData2 last stored.
		/// </summary>
		public void Sim(float dt) {
			physicsEffect.Parameters["elapsedTime"].SetValue(dt);
			physicsEffect.Parameters["Attrito"].SetValue(Attrito);
			physicsEffect.Parameters["S1V0"].SetValue(S1V0); physicsEffect.Parameters["S1V1"].SetValue(S1V1); physicsEffect.Parameters["S1V2"].SetValue(S1V2); physicsEffect.Parameters["S1V0V2"].SetValue(S1V0V2); physicsEffect.Parameters["S1V1V0"].SetValue(S1V1V0); physicsEffect.Parameters["S1V2V1"].SetValue(S1V2V1);
			physicsEffect.Parameters["S2V0"].SetValue(S2V0); physicsEffect.Parameters["S2V1"].SetValue(S2V1); physicsEffect.Parameters["S2V2"].SetValue(S2V2); physicsEffect.Parameters["S2V0V2"].SetValue(S2V0V2); physicsEffect.Parameters["S2V1V0"].SetValue(S2V1V0); physicsEffect.Parameters["S2V2V1"].SetValue(S2V2V1);

			DoPhysic();
		}
		/// <summary>
		/// Stores the corners and the three edge vectors, each rotated a quarter turn by (x, y) →
		/// (-y, x) to give edge perpendiculars. Whether they point inward or outward depends on the
		/// corners' winding.
		/// </summary>
		public void ShipData1(Vector2 V0, Vector2 V1, Vector2 V2) {
			S1V0 = V0; S1V1 = V1; S1V2 = V2;
			S1V1V0 = V1 - V0; S1V2V1 = V2 - V1; S1V0V2 = V0 - V2;
			float Tmp = S1V1V0.X;
			S1V1V0.X = -S1V1V0.Y;
			S1V1V0.Y = Tmp;
			Tmp = S1V2V1.X;
			S1V2V1.X = -S1V2V1.Y;
			S1V2V1.Y = Tmp;
			Tmp = S1V0V2.X;
			S1V0V2.X = -S1V0V2.Y;
			S1V0V2.Y = Tmp;
		}
		/// <summary>
		/// Same as ShipData1 but fills the ship-2 parameters.
		/// </summary>
		public void ShipData2(Vector2 V0, Vector2 V1, Vector2 V2) {
			S2V0 = V0; S2V1 = V1; S2V2 = V2;
			S2V1V0 = V1 - V0; S2V2V1 = V2 - V1; S2V0V2 = V0 - V2;
			float Tmp = S2V1V0.X;
			S2V1V0.X = -S2V1V0.Y;
			S2V1V0.Y = Tmp;
			Tmp = S2V2V1.X;
			S2V2V1.X = -S2V2V1.Y;
			S2V2V1.Y = Tmp;
			Tmp = S2V0V2.X;
			S2V0V2.X = -S2V0V2.Y;
			S2V0V2.Y = Tmp;
		}
		/// <summary>
		/// The position and flag hold until the next DoPhysic consumes them. A second call before
		/// then only moves the point.
		/// </summary>
		public void Explosion1(Vector2 P) {
			DoExplosion1 = true; ExPos1 = P;
		}
		public void Explosion2(Vector2 P) {
			DoExplosion2 = true; ExPos2 = P;
		}
		/// <summary>
		/// Stores one segment and aim per frame: a later call before Sim replaces the earlier one.
		/// The direction and speed are modified in place during the spawn.
		/// </summary>
		public void Fire1(Vector2 SP, Vector2 EP, float dr, float sp, float dt) {
			DoBullets1 = true; SPos1 = SP; EPos1 = EP; dir1 = dr; speed1 = sp;
		}
		public void Fire2(Vector2 SP, Vector2 EP, float dr, float sp, float dt) {
			DoBullets2 = true; SPos2 = SP; EPos2 = EP; dir2 = dr; speed2 = sp;
		}
		public void SciaBullet(Vector2 SP, Vector2 EP, float dr) {
			DoSciaBullets = true;
			// Requests beyond GG.BMS in one frame are dropped, though the flag is still set.
			if (indsciad < GG.BMS) { SPosS[indsciad] = SP; EPosS[indsciad] = EP; dirS[indsciad] = dr; indsciad++; }
		}
		public void ExpSciaBullet(Vector2 P) {
			DoExpBullets = true;
			// Requests beyond GG.BME in one frame are dropped.
			if (indexpd < GG.BME) { EEPosS[indexpd] = P; indexpd++; }
		}
		/// <summary>
		/// Draws every particle as an additive point in the given viewport, mapping the ViewA
		/// rectangle onto it with an orthographic projection. Particle positions are therefore in
		/// the same units as ViewA.
		/// </summary>
		public void Render(Viewport VA, RectangleF ViewA) {
			// update our particle renderer's position, velocity, and lives to the
			// latest update
			renderParticleEffect.Parameters["WVPMatrix"].SetValue(Matrix.CreateOrthographicOffCenter(ViewA.Left, ViewA.Right, ViewA.Bottom, ViewA.Top, 0, 1f));
			// Reads the plain set, which DoPhysic's swap has just made current.
			renderParticleEffect.Parameters["posMap"].SetValue(posRT.GetTexture());
			renderParticleEffect.Parameters["livesMap"].SetValue(livesRT.GetTexture());
			renderParticleEffect.CommitChanges();

			// render our particles
			device.Viewport = VA;
			// Additive points with no depth writes let overlapping smoke build up brightness
			// instead of hiding each other.
			device.RenderState.DepthBufferWriteEnable = false;
			device.BlendState = BlendState.Additive;
			{
				device.SetVertexBuffer(particlesVB);
				renderParticleEffect.Begin();
				renderParticleEffect.CurrentTechnique.Passes[0].Begin();
				// One point per texel, matching the vertex buffer built in the constructor.
				device.DrawPrimitives(PrimitiveType.PointList, 0, particleCountW * particleCountH);
				renderParticleEffect.CurrentTechnique.Passes[0].End();
				renderParticleEffect.End();
			}
			// Blending is switched back off and depth writes back on so later drawing is not affected.
			device.BlendState = BlendState.Opaque;
			device.RenderState.DepthBufferWriteEnable = true;
		}
		#endregion
	}
}
