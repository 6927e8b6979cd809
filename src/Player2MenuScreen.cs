/*
 * Builds the two-player setup menu with Play, Level, Mode and Back entries. The level and mode
 * entries read and change the shared static GG.currentGameLevel and GG.currentGameQuadro, and each
 * handler calls SetMenuEntryText afterwards so the labels follow the state. In trial mode, levels
 * above the mode's trial limit are labelled and refused. Otherwise Play pushes an
 * InputP1MenuScreen on top of this screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    //two player menu
    internal class Player2MenuScreen : MenuScreen
    {
        /// <summary>
        /// The level and mode entries are kept as fields because their labels are rewritten after
        /// each change. Play and Back are locals whose text never changes.
        /// </summary>
        MenuEntry levelMenuEntry;
        MenuEntry quadroMenuEntry;

        public Player2MenuScreen()
            : base("Two Player", GG.PPMenuPOS, GG.PPTitlePOS)
        {
            // Created empty and labelled by SetMenuEntryText below, so the screen opens showing
            // whatever level and mode were last chosen.
            levelMenuEntry = new MenuEntry(string.Empty);
            quadroMenuEntry = new MenuEntry(string.Empty);
            

            MenuEntry playGameMenuEntry = new MenuEntry("Play");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            
            SetMenuEntryText();
            levelMenuEntry.Selected += LevelMenuEntrySelected;
            levelMenuEntry.SelectedL += LevelMenuEntrySelectedL;
            levelMenuEntry.SelectedR += LevelMenuEntrySelectedR;
            quadroMenuEntry.Selected += QuadroMenuEntrySelected;
            quadroMenuEntry.SelectedL += QuadroMenuEntrySelectedL;
            quadroMenuEntry.SelectedR += QuadroMenuEntrySelectedR;
            playGameMenuEntry.Selected += OnPlaySelected;
            backMenuEntry.Selected += OnCancel;

            // The order of these adds sets the on-screen order: Play, Level, Mode, Back.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(levelMenuEntry);
            MenuEntries.Add(quadroMenuEntry);
            MenuEntries.Add(backMenuEntry);
           
        }



        /// <summary>
        /// Plays the cancel sound and clears the shared GG.MapBackground flag before leaving this
        /// screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            GG.Audio.PlayMenuCancel();
            GG.MapBackground = false;
            ExitScreen();
        }


        /// <summary>
        /// The level is shown 1-based from the enum value, so GameLevel value 0 reads "Level: 1".
        /// </summary>
        void SetMenuEntryText()
        {
            if (GG.currentGameQuadro == GG.GameQuadro.Race)
                levelMenuEntry.Text = "Level: " + ((int)GG.currentGameLevel + 1);
            else
                levelMenuEntry.Text = "Level: " + ((int)GG.currentGameLevel + 1);
            quadroMenuEntry.Text = "Mode: " + GG.currentGameQuadro;
            
            // In trial mode, " Trial" is appended when the displayed level number exceeds that
            // mode's trial limit. For example, with a limit of 3, level value 3 shows "Level: 4
            // Trial".
            if (GG.TrialMode.IsTrial)
            {
                if (GG.currentGameQuadro == GG.GameQuadro.Race)                                        
                    if ((int)GG.currentGameLevel + 1 > GG.RaceLevelTrial) levelMenuEntry.Text = "Level: " + ((int)GG.currentGameLevel + 1) + " Trial";
                if (GG.currentGameQuadro == GG.GameQuadro.Deadmatch)
                    if ((int)GG.currentGameLevel + 1 > GG.DeadmatchLevelTrial) levelMenuEntry.Text = "Level: " + ((int)GG.currentGameLevel + 1) + " Trial";
            }
        }

        /// <summary>
        /// Selecting the entry itself wraps: past the mode's last level, the level returns to L1.
        /// </summary>
        void LevelMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GG.currentGameLevel++;
            if (GG.currentGameQuadro == GG.GameQuadro.Race)
            {
                if ((int)GG.currentGameLevel > 30) GG.currentGameLevel = GG.GameLevel.L1;
            }
            else
            {
                if ((int)GG.currentGameLevel > 8) GG.currentGameLevel = GG.GameLevel.L1;
            }
                
            SetMenuEntryText();
        }

        /// <summary>
        /// Stepping left stops at L1 instead of wrapping to the last level.
        /// </summary>
        void LevelMenuEntrySelectedL(object sender, PlayerIndexEventArgs e)
        {
            GG.currentGameLevel--;
            if ((int)GG.currentGameLevel < 0) GG.currentGameLevel = GG.GameLevel.L1;
            SetMenuEntryText();
        }

        /// <summary>
        /// Stepping right stops at the last level, unlike plain selection, which wraps.
        /// </summary>
        void LevelMenuEntrySelectedR(object sender, PlayerIndexEventArgs e)
        {
            GG.currentGameLevel++;

            // Clamps at the last level of the mode: L31 (value 30) in Race, L9 (value 8) in
            // deathmatch.
            if (GG.currentGameQuadro == GG.GameQuadro.Race)
            {
                if ((int)GG.currentGameLevel > 30) GG.currentGameLevel = GG.GameLevel.L31;
            }
            else
            {
                if ((int)GG.currentGameLevel > 8) GG.currentGameLevel = GG.GameLevel.L9;
            }
            
            SetMenuEntryText();
        }


        /// <summary>
        /// Only two mode values are used: any value above 1 returns to Race. The level is then
        /// checked against the new mode's range, so a level of value 20 becomes L1 after switching
        /// away from Race, because it exceeds 8.
        /// </summary>
        void QuadroMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GG.currentGameQuadro++;
            if ((int)GG.currentGameQuadro > 1)
            {
                GG.currentGameQuadro = GG.GameQuadro.Race;
            } 
            if (GG.currentGameQuadro == GG.GameQuadro.Race)
            {
                if ((int)GG.currentGameLevel > 30) GG.currentGameLevel = GG.GameLevel.L1;
            }
            else
            {
                if ((int)GG.currentGameLevel > 8) GG.currentGameLevel = GG.GameLevel.L1;
            }
            SetMenuEntryText();
        }

        void QuadroMenuEntrySelectedL(object sender, PlayerIndexEventArgs e)
        {
            GG.currentGameQuadro++;
            if ((int)GG.currentGameQuadro > 1)
            {
                GG.currentGameQuadro = GG.GameQuadro.Race;
            }

            if (GG.currentGameQuadro == GG.GameQuadro.Race)
            {
                if ((int)GG.currentGameLevel > 30) GG.currentGameLevel = GG.GameLevel.L1;
            }
            else
            {
                if ((int)GG.currentGameLevel > 8) GG.currentGameLevel = GG.GameLevel.L1;
            }

            SetMenuEntryText();
        }

        /// <summary>
        /// Runs the same cycling and level reset as QuadroMenuEntrySelected.
        /// </summary>
        void QuadroMenuEntrySelectedR(object sender, PlayerIndexEventArgs e)
        {
            GG.currentGameQuadro++;
            if ((int)GG.currentGameQuadro > 1)
            {
                GG.currentGameQuadro = GG.GameQuadro.Race;
            }

            if (GG.currentGameQuadro == GG.GameQuadro.Race)
            {
                if ((int)GG.currentGameLevel > 30) GG.currentGameLevel = GG.GameLevel.L1;
            }
            else
            {
                if ((int)GG.currentGameLevel > 8) GG.currentGameLevel = GG.GameLevel.L1;
            }

            SetMenuEntryText();

        }


        /// <summary>
        /// In trial mode, a level above the mode's trial limit only plays the cancel sound and
        /// stays on this menu. Otherwise the input screen is added with no controlling player.
        /// </summary>
        void OnPlaySelected(object sender, PlayerIndexEventArgs e)
        {
            if (GG.TrialMode.IsTrial)
            {
                if (GG.currentGameQuadro == GG.GameQuadro.Race)
                    if ((int)GG.currentGameLevel + 1 > GG.RaceLevelTrial) GG.Audio.PlayMenuCancel(); else ScreenManager.AddScreen(new InputP1MenuScreen(), null);
                if (GG.currentGameQuadro == GG.GameQuadro.Deadmatch)
                    if ((int)GG.currentGameLevel + 1 > GG.DeadmatchLevelTrial) GG.Audio.PlayMenuCancel(); else ScreenManager.AddScreen(new InputP1MenuScreen(), null);
            }
            else ScreenManager.AddScreen(new InputP1MenuScreen(), null);
        }



    }
}
