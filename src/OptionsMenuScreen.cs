/*
 * Options menu that edits GG.GameConfig.Data in place: sound level, music level, number of lives
 * and the collision flag. Each setting has three handlers, where Selected steps forward and wraps
 * round, while SelectedL and SelectedR step down or up and clamp at the limits. After each change
 * SetMenuEntryText rebuilds all four labels, and music changes also set MediaPlayer.Volume at
 * once. The Back entry cancels the screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    class OptionsMenuScreen : MenuScreen
    {
        MenuEntry soundlevelMenuEntry;
        MenuEntry musiclevelMenuEntry;
        MenuEntry livesMenuEntry;
        MenuEntry collisionMenuEntry;
        
        public OptionsMenuScreen()
            : base("Options", GG.MenuPOS, GG.TitlePOS)
        {
            // The entries start empty and get their text from SetMenuEntryText before being added
            // to the menu.
            soundlevelMenuEntry = new MenuEntry(string.Empty);
            musiclevelMenuEntry = new MenuEntry(string.Empty);
            livesMenuEntry = new MenuEntry(string.Empty);
            collisionMenuEntry = new MenuEntry(string.Empty);
            SetMenuEntryText();
            MenuEntry backmenuentry = new MenuEntry("Back");
                                                                                          
            soundlevelMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(SoundLevelMenuEntrySelected);
            soundlevelMenuEntry.SelectedL += new EventHandler<PlayerIndexEventArgs>(SoundLevelMenuEntrySelectedL);
            soundlevelMenuEntry.SelectedR += new EventHandler<PlayerIndexEventArgs>(SoundLevelMenuEntrySelectedR);
            musiclevelMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(MusicLevelMenuEntrySelected);
            musiclevelMenuEntry.SelectedL += new EventHandler<PlayerIndexEventArgs>(MusicLevelMenuEntrySelectedL);
            musiclevelMenuEntry.SelectedR += new EventHandler<PlayerIndexEventArgs>(MusicLevelMenuEntrySelectedR);
            livesMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(LivesMenuEntrySelected);
            livesMenuEntry.SelectedL += new EventHandler<PlayerIndexEventArgs>(LivesMenuEntrySelectedL);
            livesMenuEntry.SelectedR += new EventHandler<PlayerIndexEventArgs>(LivesMenuEntrySelectedR);
            collisionMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(CollisionMenuEntrySelected);
            collisionMenuEntry.SelectedL += new EventHandler<PlayerIndexEventArgs>(CollisionMenuEntrySelectedL);
            collisionMenuEntry.SelectedR += new EventHandler<PlayerIndexEventArgs>(CollisionMenuEntrySelectedR);
            backmenuentry.Selected += OnSCancel;

            MenuEntries.Add(soundlevelMenuEntry);
            MenuEntries.Add(musiclevelMenuEntry);
            MenuEntries.Add(livesMenuEntry);
            MenuEntries.Add(collisionMenuEntry);
            MenuEntries.Add(backmenuentry);
        }

        /// <summary>
        /// The collision label shows the reverse of the flag: true displays "No" and false displays
        /// "Yes".
        /// </summary>
        void SetMenuEntryText()
        {
            // The index is the level times 10, rounded, so a level of 0.5 (or 0.4999999 after
            // float steps) reads AudioLevel[5]. AudioLevel needs an entry at maxAudio*10.
            soundlevelMenuEntry.Text = "Sound Level: " + GG.AudioLevel[(int)Math.Round(GG.GameConfig.Data.currentSoundLevel*10)];
            musiclevelMenuEntry.Text = "Music Level: " + GG.AudioLevel[(int)Math.Round(GG.GameConfig.Data.currentMusicLevel * 10)];
            livesMenuEntry.Text = "Lives: " + GG.GameConfig.Data.NumLives;
            if(GG.GameConfig.Data.Collision)
                collisionMenuEntry.Text = "Collision: No";
            else
                collisionMenuEntry.Text = "Collision: Yes";
        }

        /// <summary>
        /// Lets Back close the screen the same way a cancel does.
        /// </summary>
        void OnSCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(sender,e);
        }

        void SoundLevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Selected wraps round: with a step of 0.1 and a maximum of 1, a level of 1.0 becomes
            // 1.1 and is reset to minAudio.
            GG.GameConfig.Data.currentSoundLevel += GG.stepAudio;
            if (GG.GameConfig.Data.currentSoundLevel > GG.maxAudio) GG.GameConfig.Data.currentSoundLevel = GG.minAudio;
            SetMenuEntryText();
        }
        void SoundLevelMenuEntrySelectedL(object sender, PlayerIndexEventArgs e)
        {
            GG.GameConfig.Data.currentSoundLevel -= GG.stepAudio;
            // Going down stops at minAudio instead of wrapping.
            if (GG.GameConfig.Data.currentSoundLevel < GG.minAudio) GG.GameConfig.Data.currentSoundLevel = GG.minAudio;
            SetMenuEntryText();
        }
        void SoundLevelMenuEntrySelectedR(object sender, PlayerIndexEventArgs e)
        {
            GG.GameConfig.Data.currentSoundLevel += GG.stepAudio;
            // Going up stops at maxAudio.
            if (GG.GameConfig.Data.currentSoundLevel > GG.maxAudio) GG.GameConfig.Data.currentSoundLevel = GG.maxAudio;
            SetMenuEntryText();
        }
        void MusicLevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GG.GameConfig.Data.currentMusicLevel += GG.stepAudio;
            if (GG.GameConfig.Data.currentMusicLevel > GG.maxAudio) GG.GameConfig.Data.currentMusicLevel = GG.minAudio;
            // The new music level takes effect at once, not only when the config is saved.
            MediaPlayer.Volume = GG.GameConfig.Data.currentMusicLevel;
            SetMenuEntryText();
        }
        void MusicLevelMenuEntrySelectedL(object sender, PlayerIndexEventArgs e)
        {
            GG.GameConfig.Data.currentMusicLevel -= GG.stepAudio;
            if (GG.GameConfig.Data.currentMusicLevel < GG.minAudio) GG.GameConfig.Data.currentMusicLevel = GG.minAudio;
            MediaPlayer.Volume = GG.GameConfig.Data.currentMusicLevel;
            SetMenuEntryText();
        }
        void MusicLevelMenuEntrySelectedR(object sender, PlayerIndexEventArgs e)
        {
            GG.GameConfig.Data.currentMusicLevel += GG.stepAudio;
            if (GG.GameConfig.Data.currentMusicLevel > GG.maxAudio) GG.GameConfig.Data.currentMusicLevel = GG.maxAudio;
            MediaPlayer.Volume = GG.GameConfig.Data.currentMusicLevel;
            SetMenuEntryText();
        }
        void LivesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Selected cycles the lives from 1 to 9, so 9 becomes 1.
            GG.GameConfig.Data.NumLives++;
            if (GG.GameConfig.Data.NumLives > 9) GG.GameConfig.Data.NumLives = 1;
            SetMenuEntryText();
        }
        void LivesMenuEntrySelectedL(object sender, PlayerIndexEventArgs e)
        {
            GG.GameConfig.Data.NumLives--;
            // The count never goes below 1.
            if (GG.GameConfig.Data.NumLives < 1) GG.GameConfig.Data.NumLives = 1;
            SetMenuEntryText();
        }
        void LivesMenuEntrySelectedR(object sender, PlayerIndexEventArgs e)
        {
            GG.GameConfig.Data.NumLives++;
            // The count never goes above 9.
            if (GG.GameConfig.Data.NumLives > 9) GG.GameConfig.Data.NumLives = 9;
            SetMenuEntryText();
        }
        void CollisionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // All three collision handlers just flip the flag.
            GG.GameConfig.Data.Collision = !GG.GameConfig.Data.Collision;
            SetMenuEntryText();
        }
        void CollisionMenuEntrySelectedL(object sender, PlayerIndexEventArgs e)
        {
            GG.GameConfig.Data.Collision = !GG.GameConfig.Data.Collision;
            SetMenuEntryText();
        }
        void CollisionMenuEntrySelectedR(object sender, PlayerIndexEventArgs e)
        {
            GG.GameConfig.Data.Collision = !GG.GameConfig.Data.Collision;
            SetMenuEntryText();
        }
    }
}
