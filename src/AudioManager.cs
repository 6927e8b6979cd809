/*
 * Loads every sound effect once at construction and wraps most of them in small pools of
 * SoundEffectInstance objects, so the same effect can overlap with itself. Callers use the Play
 * methods. The pooled ones start the first idle instance at the configured sound level and do
 * nothing when every instance is busy. The two engine sounds each have one instance, driven by
 * Play/Stop pairs that resume and pause rather than restart. Music goes through MediaPlayer
 * instead: each PlayMusic method loads one of three songs and plays it on repeat at the configured
 * music level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    //Class that manages sound and music
    public class AudioManager
    {
        

        //declare all sounds and music here
        public Song Music;
		public SoundEffect MenuMove;
		public SoundEffect MenuSelect;
		public SoundEffect MenuOk;
		public SoundEffect MenuCancel;
		public SoundEffect Beep;
		public SoundEffect Bleep;
		public SoundEffect Expire;
		/// <summary>
		/// CollisionP0 and CollisionP1 are loaded from the same asset but kept as separate fields
		/// with separate one-instance pools, so both can sound at once while neither overlaps with
		/// itself.
		/// </summary>
		public SoundEffect CollisionP0;
		public SoundEffect CollisionP1;
        public SoundEffect Collision2;
        public SoundEffect Start;
        public SoundEffect Engine1;
        public SoundEffect Engine2;
        public SoundEffect Fire1;
        public SoundEffect Fire2;
        public SoundEffect Explosion1;
        public SoundEffect Explosion3;
        public SoundEffect Spawnpu;
		public SoundEffect Getpu;
		

        //declare all sound instances here
        public SoundEffectInstance[] si_MenuMove;
		public SoundEffectInstance[] si_MenuSelect;
		public SoundEffectInstance[] si_MenuOk;
		public SoundEffectInstance[] si_MenuCancel;
		public SoundEffectInstance[] si_Beep;
		public SoundEffectInstance[] si_Bleep;
		public SoundEffectInstance[] si_Expire;
		public SoundEffectInstance[] si_CollisionP0;
		public SoundEffectInstance[] si_CollisionP1;
        public SoundEffectInstance[] si_Collision2;
        public SoundEffectInstance[] si_Start;
        public SoundEffectInstance si_Engine1;
        public SoundEffectInstance si_Engine2;
        public SoundEffectInstance[] si_Fire1;
        public SoundEffectInstance[] si_Fire2;
        public SoundEffectInstance[] si_Explosion1;
        public SoundEffectInstance[] si_Explosion3;
        public SoundEffectInstance si_Spawnpu;
		public SoundEffectInstance si_Getpu;

        


        //declare the number of instances here
        public int n_MenuMove;
		public int n_MenuSelect;
		public int n_MenuOk;
		public int n_MenuCancel;
		public int n_Beep;
		public int n_Bleep;
		public int n_Expire;
		public int n_CollisionP0;
		public int n_CollisionP1;
		public int n_Collision2;
        public int n_Start;
        public int n_Fire1;
        public int n_Fire2;
        public int n_Explosion1;
        public int n_Explosion3;


        //Constructor
        public AudioManager()
        {
            //load all sounds but do not load music
            MenuMove = GG.Content.Load<SoundEffect>("menumove");
			MenuSelect = GG.Content.Load<SoundEffect>("menuselect");
			MenuOk = GG.Content.Load<SoundEffect>("menuok");
			MenuCancel = GG.Content.Load<SoundEffect>("menucancel");
			Beep = GG.Content.Load<SoundEffect>("Beep");
			Bleep = GG.Content.Load<SoundEffect>("Bleep");
			Expire = GG.Content.Load<SoundEffect>("Expire");
            Fire1 = GG.Content.Load<SoundEffect>("fire1");
            Fire2 = GG.Content.Load<SoundEffect>("fire2");
            Explosion1 = GG.Content.Load<SoundEffect>("explosion1");
            Explosion3 = GG.Content.Load<SoundEffect>("explosion3");
            CollisionP0 = GG.Content.Load<SoundEffect>("collide");
            CollisionP1 = GG.Content.Load<SoundEffect>("collide");
            Collision2 = GG.Content.Load<SoundEffect>("collide2");
            Start = GG.Content.Load<SoundEffect>("starts");
            // Engine1 and Engine2 share one asset but get separate instances later, so each engine
            // can be paused and resumed independently.
            Engine1 = GG.Content.Load<SoundEffect>("engine_2");
            Engine2 = GG.Content.Load<SoundEffect>("engine_2");
            Spawnpu = GG.Content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("spawnpu");
			Getpu = GG.Content.Load<Microsoft.Xna.Framework.Audio.SoundEffect>("getpu");
			

            //set number of instances for each sound
            n_MenuMove = 2;
			n_MenuSelect = 2;
			n_MenuOk = 2;
			n_MenuCancel = 2;
			n_Beep = 2;
			n_Bleep = 2;
			n_Expire = 2;
			n_CollisionP0 = 1;
			n_CollisionP1 = 1;
			n_Collision2 = 20;
            n_Start = 2;
            n_Fire1 = 20;
            n_Fire2 = 20;
            n_Explosion1 = 20;
            n_Explosion3 = 2;

            //create instances of all sounds
            si_MenuMove = new SoundEffectInstance[n_MenuMove];
			for (int i = 0; i < n_MenuMove; i++) si_MenuMove[i] = MenuMove.CreateInstance();
			si_MenuSelect = new SoundEffectInstance[n_MenuSelect];
			for (int i = 0; i < n_MenuSelect; i++) si_MenuSelect[i] = MenuSelect.CreateInstance();
			si_MenuOk = new SoundEffectInstance[n_MenuOk];
			for (int i = 0; i < n_MenuOk; i++) si_MenuOk[i] = MenuOk.CreateInstance();
			si_MenuCancel = new SoundEffectInstance[n_MenuCancel];
			for (int i = 0; i < n_MenuCancel; i++) si_MenuCancel[i] = MenuCancel.CreateInstance();
			si_Beep = new SoundEffectInstance[n_Beep];
			for (int i = 0; i < n_Beep; i++) si_Beep[i] = Beep.CreateInstance();
			si_Bleep = new SoundEffectInstance[n_Bleep];
			for (int i = 0; i < n_Bleep; i++) si_Bleep[i] = Bleep.CreateInstance();
			si_Expire = new SoundEffectInstance[n_Expire];
			for (int i = 0; i < n_Expire; i++) si_Expire[i] = Expire.CreateInstance();
            si_Fire1 = new SoundEffectInstance[n_Fire1];
            for (int i = 0; i < n_Fire1; i++) si_Fire1[i] = Fire1.CreateInstance();
            si_Fire2 = new SoundEffectInstance[n_Fire2];
            for (int i = 0; i < n_Fire2; i++) si_Fire2[i] = Fire2.CreateInstance(); 
            si_Explosion1 = new SoundEffectInstance[n_Explosion1];
            for (int i = 0; i < n_Explosion1; i++) si_Explosion1[i] = Explosion1.CreateInstance();
            si_Explosion3 = new SoundEffectInstance[n_Explosion3];
            for (int i = 0; i < n_Explosion3; i++) si_Explosion3[i] = Explosion3.CreateInstance();
            si_CollisionP0 = new SoundEffectInstance[n_CollisionP0];
			for (int i = 0; i < n_CollisionP0; i++) si_CollisionP0[i] = CollisionP0.CreateInstance();
			si_CollisionP1 = new SoundEffectInstance[n_CollisionP1];
			for (int i = 0; i < n_CollisionP1; i++) si_CollisionP1[i] = CollisionP1.CreateInstance();
            si_Collision2 = new SoundEffectInstance[n_Collision2];
            for (int i = 0; i < n_Collision2; i++) si_Collision2[i] = Collision2.CreateInstance();
            si_Start = new SoundEffectInstance[n_Start];
            for (int i = 0; i < n_Start; i++) si_Start[i] = Start.CreateInstance(); 
			// These four are single instances with no pool, matching the single-instance fields
			// declared above.
			si_Engine1 = Engine1.CreateInstance();
			si_Engine2 = Engine2.CreateInstance();
			si_Spawnpu = Spawnpu.CreateInstance();
			si_Getpu = Getpu.CreateInstance();
            
        }

        //play music methods
        public void PlayMusic1()
        {
            Music = GG.Content.Load<Song>("Winter Behind");
            MediaPlayer.Play(Music);
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = GG.GameConfig.Data.currentMusicLevel;
        }

        public void PlayMusic2()
        {
            Music = GG.Content.Load<Song>("Total Adrenalin");
            MediaPlayer.Play(Music);
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = GG.GameConfig.Data.currentMusicLevel;
        }

        public void PlayMusic3()
        {
            Music = GG.Content.Load<Song>("The Raped Angel");
            MediaPlayer.Play(Music);
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = GG.GameConfig.Data.currentMusicLevel;
        }


        //play sound methods, each uses the first instance that is not playing
		public void PlayMenuMove()
		{
			// Instances are scanned in index order, and any state other than Playing counts as
			// free. With n_MenuMove = 2, a third call while both instances still sound falls off
			// the end of the loop and plays nothing, with no error.
			for (int i = 0; i < n_MenuMove; i++)
			{
				if (si_MenuMove[i].State != SoundState.Playing)
				{
                    si_MenuMove[i].Play();
                    // The volume is read from the config on every call, so a changed sound level
                    // applies to the next sound started, not to ones already running.
                    si_MenuMove[i].Volume = GG.GameConfig.Data.currentSoundLevel;
					return;
				}
			}
		}
		public void PlayMenuSelect()
		{
			for (int i = 0; i < n_MenuSelect; i++)
			{
				if (si_MenuSelect[i].State != SoundState.Playing)
				{
                    si_MenuSelect[i].Play();
                    si_MenuSelect[i].Volume = GG.GameConfig.Data.currentSoundLevel;
					return;
				}
			}
		}
		public void PlayMenuOk()
		{
			for (int i = 0; i < n_MenuOk; i++)
			{
				if (si_MenuOk[i].State != SoundState.Playing)
				{
                    si_MenuOk[i].Play();
                    si_MenuOk[i].Volume = GG.GameConfig.Data.currentSoundLevel;
					return;
				}
			}
		}
		public void PlayMenuCancel()
		{
			for (int i = 0; i < n_MenuCancel; i++)
			{
				if (si_MenuCancel[i].State != SoundState.Playing)
				{
                    si_MenuCancel[i].Play();
                    si_MenuCancel[i].Volume = GG.GameConfig.Data.currentSoundLevel;
					return;
				}
			}
		}
		public void PlayBeep()
		{
			for (int i = 0; i < n_Beep; i++)
			{
				if (si_Beep[i].State != SoundState.Playing)
				{
                    si_Beep[i].Play();
                    si_Beep[i].Volume = GG.GameConfig.Data.currentSoundLevel;
					return;
				}
			}
		}
		public void PlayBleep()
		{
			for (int i = 0; i < n_Bleep; i++)
			{
				if (si_Bleep[i].State != SoundState.Playing)
				{
                    si_Bleep[i].Play();
                    si_Bleep[i].Volume = GG.GameConfig.Data.currentSoundLevel;
					return;
				}
			}
		}
		public void PlayExpire()
		{
			for (int i = 0; i < n_Expire; i++)
			{
				if (si_Expire[i].State != SoundState.Playing)
				{
                    si_Expire[i].Play();
                    si_Expire[i].Volume = GG.GameConfig.Data.currentSoundLevel;
					return;
				}
			}
		}
		/// <summary>
		/// With a pool of one, a collision requested while the previous collision sound is still
		/// playing is dropped rather than restarted.
		/// </summary>
		public void PlayCollisionP0()
		{
			for (int i = 0; i < n_CollisionP0; i++)
			{
				if (si_CollisionP0[i].State != SoundState.Playing)
				{
                    si_CollisionP0[i].Play();
                    si_CollisionP0[i].Volume = GG.GameConfig.Data.currentSoundLevel;
					return;
				}
			}
		}
		public void PlayCollisionP1()
		{
			for (int i = 0; i < n_CollisionP1; i++)
			{
				if (si_CollisionP1[i].State != SoundState.Playing)
				{
                    si_CollisionP1[i].Play();
                    si_CollisionP1[i].Volume = GG.GameConfig.Data.currentSoundLevel;
					return;
				}
			}
		}
        /// <summary>
        /// Twenty instances here let many collision sounds overlap before further calls are
        /// dropped.
        /// </summary>
        public void PlayCollision2()
        {
            for (int i = 0; i < n_Collision2; i++)
            {
                if (si_Collision2[i].State != SoundState.Playing)
                {
                    si_Collision2[i].Play();
                    si_Collision2[i].Volume = GG.GameConfig.Data.currentSoundLevel;
                    return;
                }
            }
        }
        /// <summary>
        /// Up to twenty shots can overlap. A twenty-first call while all twenty are still sounding
        /// is silent until one finishes.
        /// </summary>
        public void PlayFire1()
        {
            for (int i = 0; i < n_Fire1; i++)
            {
                if (si_Fire1[i].State != SoundState.Playing)
                {
                    si_Fire1[i].Play();
                    si_Fire1[i].Volume = GG.GameConfig.Data.currentSoundLevel;
                    return;
                }
            }
        }
        public void PlayFire2()
        {
            for (int i = 0; i < n_Fire2; i++)
            {
                if (si_Fire2[i].State != SoundState.Playing)
                {
                    si_Fire2[i].Play();
                    si_Fire2[i].Volume = GG.GameConfig.Data.currentSoundLevel;
                    return;
                }
            }
        }
        public void PlayExplosion1()
        {
            for (int i = 0; i < n_Explosion1; i++)
            {
                if (si_Explosion1[i].State != SoundState.Playing)
                {
                    si_Explosion1[i].Play();
                    si_Explosion1[i].Volume = GG.GameConfig.Data.currentSoundLevel;
                    return;
                }
            }
        }
        /// <summary>
        /// This pool has only two instances, so at most two of these explosions sound at once.
        /// </summary>
        public void PlayExplosion3()
        {
            for (int i = 0; i < n_Explosion3; i++)
            {
                if (si_Explosion3[i].State != SoundState.Playing)
                {
                    si_Explosion3[i].Play();
                    si_Explosion3[i].Volume = GG.GameConfig.Data.currentSoundLevel;
                    return;
                }
            }
        }
        public void PlayStart()
        {
            for (int i = 0; i < n_Start; i++)
            {
                if (si_Start[i].State != SoundState.Playing)
                {
                    si_Start[i].Play();
                    si_Start[i].Volume = GG.GameConfig.Data.currentSoundLevel;
                    return;
                }
            }
        }
        /// <summary>
        /// Uses Resume rather than Play, so after StopEngine1 the engine continues from where it
        /// was paused. Repeated calls while it is playing change nothing, not even the volume.
        /// </summary>
        public void PlayEngine1()
        {                
                if (si_Engine1.State != SoundState.Playing)
                {
                    si_Engine1.Resume();
                    si_Engine1.Volume = GG.GameConfig.Data.currentSoundLevel;
                }
        }
        /// <summary>
        /// Same Resume logic as PlayEngine1, but for the second engine instance.
        /// </summary>
        public void PlayEngine2()
        {
                if (si_Engine2.State != SoundState.Playing)
                {
                    si_Engine2.Resume();
                    si_Engine2.Volume = GG.GameConfig.Data.currentSoundLevel;
                }
        }
        /// <summary>
        /// Pauses rather than stops, keeping the position for the next PlayEngine1. It does nothing
        /// if the sound is not playing.
        /// </summary>
        public void StopEngine1()
        {
            if (si_Engine1.State == SoundState.Playing)
            {
                si_Engine1.Pause();
            }
        }
        /// <summary>
        /// Pauses the second engine, with the same keep-position behaviour as StopEngine1.
        /// </summary>
        public void StopEngine2()
        {
            if (si_Engine2.State == SoundState.Playing)
            {
                si_Engine2.Pause();
            }
        }
        /// <summary>
        /// Single instance: a call while the sound is still playing is ignored, so overlapping
        /// spawns produce only one sound.
        /// </summary>
        public void PlaySpawnpu()
		{               
			if (si_Spawnpu.State != SoundState.Playing)
			{
				si_Spawnpu.Play();                    
				si_Spawnpu.Volume = GG.GameConfig.Data.currentSoundLevel;
			}		
		}
        /// <summary>
        /// Also a single instance, so a pickup during a pickup sound does not restart it.
        /// </summary>
        public void PlayGetpu()
        {
                if (si_Getpu.State != SoundState.Playing)
                {
                    si_Getpu.Play();
                    si_Getpu.Volume = GG.GameConfig.Data.currentSoundLevel;
                }
            
        }
        
        
    }
}
