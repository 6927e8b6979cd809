#region File Description
//-----------------------------------------------------------------------------
// Storage.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
#endregion

namespace GameStateManagement
{
    #region Class HighScoreData
/// /// /// /// /// /// /// /// ////
///              Class HighScoreData ////
/// /// /// /// /// /// /// /// ////    
    /// <summary>
    /// Custom class for holding high score text names and times.
    /// </summary>
    [Serializable()]
    public struct HighScoreData
    {
        /// <summary>
        /// Array of strings.
        /// </summary>
        public string[] Lap;
        /// <summary>
        /// Array of floats.
        /// </summary>
        public float[] LapTime;

    }
    #endregion
    #region Class GameConfigData
/// /// /// /// /// /// /// /// ////
///              Class gameConfig     ////
/// /// /// /// /// /// /// /// ////
    /// <summary>
    /// Custom class for holding game and Player settings.
    /// </summary>
    [Serializable()]
    public struct GameConfigData
    {
        /// <summary>
        /// Holds the number of lives.
        /// </summary>
        public int NumLives;
        /// <summary>
        /// The fields are saved by serialisation, so renaming, removing or retyping one changes
        /// what stored data loads into.
        /// </summary>
        public bool UseVibration;
        /// <summary>
        /// Nothing here limits the range of the sound or music levels.
        /// </summary>
        public float currentSoundLevel;
        /// <summary>
        /// Holds the music level setting.
        /// </summary>
        public float currentMusicLevel;
         /// <summary>
        /// Holds the collision setting.
        /// </summary>
        public bool Collision;
        /// <summary>
        /// A default instance has every flag false, both levels at 0 and NumLives at 0.
        /// </summary>
        public bool Smoke;
    }
    #endregion
}
