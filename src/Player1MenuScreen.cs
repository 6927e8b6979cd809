/*
 * Shows the one-player menu with Play, Level, Mode and Back entries. The Level entry steps
 * GG.currentGameLevel within L1 to L31 and rewrites the labels after each change. Play records the
 * player who pressed it and loads race or duel gameplay according to GG.currentGameQuadro. In
 * trial mode, Play refuses levels above the trial limits and plays the cancel sound instead. Back
 * clears GG.MapBackground and closes the screen.
 */
#region Using Statements
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
#endregion

namespace GameStateManagement
{
    class Player1MenuScreen : MenuScreen
    {
        /// <summary>
        /// Kept as fields because SetMenuEntryText rewrites their text whenever the level changes;
        /// Play and Back are fixed.
        /// </summary>
        MenuEntry levelMenuEntry;
        MenuEntry quadroMenuEntry;
        public Player1MenuScreen() :base("One Player",GG.PPMenuPOS,GG.PPTitlePOS)
        {
            // Create our menu entries.
            levelMenuEntry = new MenuEntry(string.Empty);
            quadroMenuEntry = new MenuEntry(string.Empty);
            MenuEntry playGameMenuEntry = new MenuEntry("Play");
            MenuEntry backMenuEntry = new MenuEntry("Back");
            // Fills the two empty labels from the current global settings before the entries are
            // shown.
            SetMenuEntryText();

            levelMenuEntry.Selected += LevelMenuEntrySelected;
            levelMenuEntry.SelectedL += LevelMenuEntrySelectedL;
            levelMenuEntry.SelectedR += LevelMenuEntrySelectedR;
            quadroMenuEntry.Selected += QuadroMenuEntrySelected;
            quadroMenuEntry.SelectedL += QuadroMenuEntrySelectedL;
            quadroMenuEntry.SelectedR += QuadroMenuEntrySelectedR;
            // Hook up menu event handlers.
            playGameMenuEntry.Selected += OnPlaySelected;
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            // The order of adding sets the display order: Play, Level, Mode, Back.
            MenuEntries.Add(levelMenuEntry);
            MenuEntries.Add(quadroMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            GG.Audio.PlayMenuCancel();
            GG.MapBackground = false;
            ExitScreen();
        }
        void SetMenuEntryText()
        {
            // The level is shown as the enum's integer value plus one. The " Trial" suffix uses
            // the same comparison as OnPlaySelected, so the label marks the levels that Play
            // refuses.
            levelMenuEntry.Text = "Level: " + ((int)GG.currentGameLevel+1);
            quadroMenuEntry.Text = "Mode: " + GG.currentGameQuadro;
            if (GG.TrialMode.IsTrial)
            {
                if (GG.currentGameQuadro == GG.GameQuadro.Race)
                {
                    if ((int)GG.currentGameLevel+1 > GG.RaceLevelTrial)
                        levelMenuEntry.Text += " Trial";
                }
                if (GG.currentGameQuadro == GG.GameQuadro.Deadmatch)
                {
                    if ((int)GG.currentGameLevel+1 > GG.DeadmatchLevelTrial)
                        levelMenuEntry.Text += " Trial";
                }
            }
        }

        void LevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GG.currentGameLevel = GG.currentGameLevel+1;
            // Plain select wraps past L31 back to L1, while the left and right handlers clamp at
            // the ends. For example, from L31 this handler gives L1, but the right handler keeps
            // L31.
            if (GG.currentGameLevel > GG.GameLevel.L31)
                GG.currentGameLevel = GG.GameLevel.L1;
            SetMenuEntryText();
            
        }
        void LevelMenuEntrySelectedL(object sender, PlayerIndexEventArgs e)
        {
            GG.currentGameLevel = GG.currentGameLevel - 1;
            // Stepping left from L1 stays at L1.
            if (GG.currentGameLevel < GG.GameLevel.L1)
                GG.currentGameLevel = GG.GameLevel.L1;
            SetMenuEntryText();
        }
        void LevelMenuEntrySelectedR(object sender, PlayerIndexEventArgs e)
        {
            GG.currentGameLevel = GG.currentGameLevel + 1;
            if (GG.currentGameLevel > GG.GameLevel.L31)
                GG.currentGameLevel = GG.GameLevel.L31;
             SetMenuEntryText();
        }
        /// <summary>
        /// The three mode handlers are empty, so the mode shown is whatever GG.currentGameQuadro
        /// already holds.
        /// </summary>
        void QuadroMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            
        }
        void QuadroMenuEntrySelectedL(object sender, PlayerIndexEventArgs e)
        {
            
        }
        void QuadroMenuEntrySelectedR(object sender, PlayerIndexEventArgs e)
        {

        }
        void OnPlaySelected(object sender, PlayerIndexEventArgs e)
        {

            // The player who pressed Play is stored globally, but loading uses this screen's
            // ControllingPlayer.
            GG.controllingPlayer1 = e.PlayerIndex;
            if (GG.TrialMode.IsTrial)
            {
                // Each mode is checked with its own if. A mode other than Race or Deadmatch loads
                // nothing and gives no sound.
                if (GG.currentGameQuadro == GG.GameQuadro.Race)
                {
                    if ((int)GG.currentGameLevel+1 > GG.RaceLevelTrial)
                        GG.Audio.PlayMenuCancel();
                    else
                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayRace());
                }
                if (GG.currentGameQuadro == GG.GameQuadro.Deadmatch)
                {
                    if ((int)GG.currentGameLevel + 1 > GG.DeadmatchLevelTrial)
                        GG.Audio.PlayMenuCancel();
                    else
                        LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayDuel());
                }
            }
            else
            {
                if (GG.currentGameQuadro == GG.GameQuadro.Race)
                {
                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayRace());
                }
                if (GG.currentGameQuadro == GG.GameQuadro.Deadmatch)
                {
                    LoadingScreen.Load(ScreenManager, true, ControllingPlayer, new GameplayDuel());
                }
            }                

        }
    }
}
