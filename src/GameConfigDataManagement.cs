/*
 * Holds the game's configuration values in Data and fills them with defaults on construction.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;

namespace GameStateManagement
{
    /// <summary>
    /// Codifica de gestion d'un fichier de configuration
    /// </summary>
    public class GameConfigDataManagement
    {
        public GameConfigData Data;
        readonly XmlSerializer serializer = new XmlSerializer(typeof(GameConfigData));

        /// <summary>
        /// Constructeur de configuration
        /// </summary>
        public GameConfigDataManagement()
        {
            // Every new instance starts from these defaults; nothing in this constructor reads
            // saved values.
            Data.NumLives = 3;
            Data.UseVibration = true;
            Data.currentSoundLevel = 0.6f;
            Data.currentMusicLevel = 0.7f;
            Data.Collision = true;
            Data.Smoke = true;
        }
    }
}
