/*
 * Keeps the game's shared settings and state as static fields of a struct, read and written
 * through GG with no instance. It groups screen and world sizes, menu layout, physics and bullet
 * values, power-up timing, level names, input keys, audio steps and end-screen sizes. It also
 * holds enums for game modes, players, levels, power-ups and map cells. ScreenManager sets Content
 * and Audio in its constructor, then Content again and Wave in LoadContent, so those fields are
 * null until then.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Global settings and shared state of the game.
    /// </summary>
    public struct GG
    {
        //Math
        public static Random Rand = new Random();
        /// <summary>
        /// Set by ScreenManager's constructor and again in its LoadContent; the fonts named by
        /// GameFont, NumFont and XboxController are loaded through it.
        /// </summary>
        public static ContentManager Content;

        public static bool haveShownGuide = false;
        public static bool haveShownMarketplace = false;

        public static float floatTolerance = .0000001f;

        /// <summary>
        /// 1280 by 720; WorldSizePixel is exactly twice this on each axis.
        /// </summary>
        public static Vector2 BufferSize = new Vector2(1280, 720);
        public static Vector2 WorldSizePixel = new Vector2(2560, 1440);
        public static Vector2 OffSet = new Vector2(2f, 4f);
        public static Vector2 WorldSizePixelT = new Vector2(00, 00);

        //variabili per la creazione dell'area di gioco con hexagone e map
        public static Vector2 MapSize = new Vector2(170, 79);

        public static float MenuScale = .4f;
        public static float Scale1 = .45f;
        public static float Scale2 = .6f;

        /// <summary>
        /// An X of 640 is half of the 1280 buffer width; the P1 positions at 320 and the P2
        /// positions at 960 are the centres of its left and right halves.
        /// </summary>
        public static Vector2 MenuPOS = new Vector2(640, 300);
        public static Vector2 TitlePOS = new Vector2(640, 160);

        public static Vector2 PPMenuPOS = new Vector2(1000, 300);
        public static Vector2 PPTitlePOS = new Vector2(1000, 180);

        public static Vector2 P1MenuPOS = new Vector2(320, 300);
        public static Vector2 P1TitlePOS = new Vector2(320, 180);

        public static Vector2 P2MenuPOS = new Vector2(960, 300);
        public static Vector2 P2TitlePOS = new Vector2(960, 180);


        public static bool FromMenu = false;

        public static float MenuEntryScale = 1;
        public static float TitleScale = 1.5f;

        public static Color MenuCOLSelSi = Color.Yellow;
        public static Color MenuCOLSelNo = Color.White;

        /// <summary>
        /// Asset names that ScreenManager.LoadContent loads into Gamefont, Numfont and
        /// Controllerfont, so they must match content asset names.
        /// </summary>
        public static string GameFont = "AstronBoy";
        public static string NumFont = "Digital dream";
        public static string XboxController = "xboxControllerSpriteFont";

        //limiti della view
        public static float ViewLimit1 = 360;
        public static float ViewLimit2 = 360;


        public static int Lato = 10; //sarebbe il lato dell'esagone
        /// <summary>
        /// Twice Lato.
        /// </summary>
        public static int HexW = 20;
        public static int HexH = 18;
        /// <summary>
        /// Matches the 24 numbered start and end Line values in MapType.
        /// </summary>
        public static int MaxLine = 24; //abbiamo 24 esagoni 


        //Oggetti di Gioco
        public static float Spinta = 10f;
        public static float Density = 0.5f;
        public static float Attrito = 0.990f;
        public static float Gravita = 2.8f;

        public static int MaxBullet = 500;
        public static float BSpeed = 8f;
        public static float BInvMass = 0.05f;
        public static float BAttrito = 1f;
        public static float BGravita = 0f;
        public static int BulletTexW = 64;

        ///Game

        public static Trial TrialMode; //Stato del sistema Trial
        public static int RaceLevelTrial = 9;
        public static int DeadmatchLevelTrial = 3;

        public static Microsoft.Xna.Framework.GamerServices.GamerServicesComponent Services;

        public static GameType currentGameType = GameType.OnePlayer; //Gioco a uno o due giocatori
        public static RoundSfida currentRoundSfida = RoundSfida.Uno;

        public static Player PL = Player.P1; //Giocatore selezionato
        public static Player PLWinner = Player.P1; //Vincitore di una gara singola

        public static GameQuadro currentGameQuadro; //Quadro in cui si gioca

        public enum GameType
        {
            OnePlayer,
            TwoPlayer
        }

        public enum RoundSfida
        {
            Uno,
            Tre,
            Cinque,
            Sette,
        }

        public enum Player
        {
            P1,
            P2
        }

        public enum GameQuadro
        {
            Race,
            Deadmatch
        }

        public static bool MapBackground = false;

        /// <summary>
        /// 31 entries, the same count as the GameLevel members L1 to L31.
        /// </summary>
        public static string[] RaceLevelName =
        { 
            "Tennessee",
            "Rhine",
            "Don",
            "Orinoco",
            "Kasai",
            "Irrawaddy",
            "Colorado",
            "Columbia",
            "Dnepr",
            "Arkansas",
            "Gange",
            "Danubio",
            "Rio Grande",
            "Indo",
            "Yukon",
            "Eufrate",
            "Volga",
            "Rio de la Plata",
            "Mekong",
            "Niger",
            "Mackenzie",
            "Lena",
            "Congo",
            "Amur",
            "Ob'",
            "Huang He",
            "Enisej",
            "Yangtze",
            "Mississippi",
            "Rio delle Amazzoni",
            "Nilo"
        };


        /// <summary>
        /// Nine entries.
        /// </summary>
        public static string[] DuelLevelName =
        { 
            "Kadesh",
            "Maratona", 
            "Zama", 
            "Farsalo", 
            "Gaugamela", 
            "Alesia", 
            "Teotoburg", 
            "Cannae", 
            "Adrianopolae"
        };

        /// <summary>
        /// 31 members, one for each entry of RaceLevelName.
        /// </summary>
        public enum GameLevel
        {
            L1, 
            L2, 
            L3,
            L4,
            L5,
            L6,
            L7,
            L8,
            L9,
            L10,
            L11, 
            L12, 
            L13,
            L14,
            L15,
            L16,
            L17,
            L18,
            L19,
            L20, 
            L21, 
            L22, 
            L23,
            L24,
            L25,
            L26,
            L27,
            L28,
            L29,
            L30,
            L31
        }

        public static GameLevel currentGameLevel = GameLevel.L1; //Livello di di Gioco

        public static GameConfigDataManagement GameConfig;

        /// <summary>
        /// Created in ScreenManager.LoadContent from the graphics device, the content manager and
        /// the sprite batch.
        /// </summary>
        public static WaveCA Wave;
        public static Vector2 wavpos = Vector2.Zero;
        public static bool Dowave = false; 
        public static float wavedt = 0;







        /// <summary>
        /// Each channel is written as 255 minus a value, so Ship1C is (255, 100, 0) and Ship2C is
        /// (144, 128, 255), both with alpha 255.
        /// </summary>
        public static Color Ship1C = new Color((byte)(255 - 0), (byte)(255-155), 0);
        public static Color Ship2C = new Color((byte)(255 - 111), (byte)(255-127), (byte)(255-0));


        /// <summary>
        /// Ten members; PUDurTime lists one duration for each, in the same order.
        /// </summary>
        public enum PowerUpType{
            None,
            DubbleShot,
            TripleShot,
            Bounce,
            FastShot,
            NoGrav,
            MoreGrav,
            SlowShot,
            FastRate,
            SlowRate   
        }
    
        /// <summary>
        /// Same order as the start values of MapType, which are these values plus 1.
        /// </summary>
        public enum StartPos{
            P0StartRace,
            P1StartRace,
            P2StartRace,
            P1StartDuel, 
            P2StartDuel
        }
        
           /// <summary>
           /// Ordered like PowerUpType, as its comments show: None has 0 and every other type has
           /// 20.
           /// </summary>
           public static float[] PUDurTime = { 0, //None
            20, //DubbleShot,
            20, //TripleShot,
            20, //Bounce,
            20, //FastShot,
            20, //NoGrav,
            20, //MoreGrav,
            20, //SlowShot,
            20, //FastRate,
            20 };//SlowRate };

           public static int MaxPowerUp = 10;

           public static float DefaultRateFire = 0.35f;
           public static float DefaultPUTime = 30;
           public static float DefaultNOPUTime = 30;





        /// <summary>
        /// Each row of Tasti lists its keys in this order.
        /// </summary>
        public enum Ts
        { 
            LT,RT,T,F
        }; //left,right turn thrust, fire

    
    
       





    /// <summary>
    /// Value 0 is Vuoto, 1 to 5 are the start cells and 6 is Pieno. LineNS is 6 plus N and LineNE
    /// is 30 plus N, so each end value is its start value plus 24; for example Line3S is 9 and
    /// Line3E is 33.
    /// </summary>
    public enum MapType
        {  
           Vuoto=0,
           P0StartRace=1,P1StartRace=2,P2StartRace=3, 
           P1StartDuel=4,P2StartDuel=5, 
           Pieno=6, 
           Line1S=7,Line2S=8,Line3S=9,Line4S=10,Line5S=11,Line6S=12,Line7S=13,Line8S=14,
           Line9S=15,Line10S=16,Line11S=17,Line12S=18,Line13S=19,Line14S=20,Line15S=21,Line16S=22,
           Line17S=23,Line18S=24,Line19S=25,Line20S=26,Line21S=27,Line22S=28,Line23S=29,Line24S=30,
           Line1E=31,Line2E=32,Line3E=33,Line4E=34,Line5E=35,Line6E=36,Line7E=37,Line8E=38,
           Line9E=39,Line10E=40,Line11E=41,Line12E=42,Line13E=43,Line14E=44,Line15E=45,Line16E=46,
           Line17E=47,Line18E=48,Line19E=49,Line20E=50,Line21E=51,Line22E=52,Line23E=53,Line24E=54
        }

        public static HighScoreDataManagement GameScore;
        public static Microsoft.Xna.Framework.PlayerIndex controllingPlayer1;
        public static Microsoft.Xna.Framework.PlayerIndex controllingPlayer2;
        public static Microsoft.Xna.Framework.PlayerIndex controllingMenu;
        /// <summary>
        /// Jagged array of two rows of four keys: row 0 uses the arrow keys, row 1 the numeric
        /// keypad.
        /// </summary>
        public static Microsoft.Xna.Framework.Input.Keys[][] Tasti = new Keys[2][]{//tasti dei player Giocatore LEFT,RIGHT,THRUST,FIRE
            new Keys[]{Keys.Left,Keys.Right,Keys.Up,Keys.Down},
            new Keys[]{Keys.NumPad4,Keys.NumPad6,Keys.NumPad8,Keys.NumPad5} //Player 2 A seconda che sia multiplayer o no
        };

        /// <summary>
        /// Sound Area
        /// </summary>

        public static string PlayerName = "";
        /// <summary>
        /// Eleven strings, where entry i holds i bars; the range minAudio 0 to maxAudio 1 in steps
        /// of stepAudio 0.1 also has eleven values, from 0.0 to 1.0.
        /// </summary>
        public static string[] AudioLevel =
        { "",
        "|",
        "||",
        "|||",
        "||||",
        "|||||",
        "||||||",
        "|||||||",
        "||||||||",
        "|||||||||",
        "||||||||||" };
        public static float stepAudio = 0.1f;
        public static float minAudio = 0;
        public static float maxAudio = 1;
        /// <summary>
        /// Created in ScreenManager's constructor.
        /// </summary>
        public static AudioManager Audio;
        
        /// <summary>
        /// Slide
        /// </summary>

        public static float SlideIn = 1;
        public static float SlideOut = 0;
        
        /// <summary>
        /// Help
        /// </summary>
         
        public static int SlideHelp = 2;
        /// <summary>
        /// Two entries, matching SlideHelp.
        /// </summary>
        public static string [] Help = { "help1", "help2"};

        public static float BestLap;
        public static string TBestLap;

        /// <summary>
        /// Map Generator
        /// </summary>

        public static Body BodyHex;

        /// <summary>
        /// Opponent Area
        /// </summary>

        //Spinta
        public static float DMS = 4;
        public static float DPS = 4;

        //Frenata
        public static float DD = 0.16f;

        //Sparo
        public static float SP = 5;
        public static float SMinL = 2.5f; 
        public static float SMaxL= 4;
        public static float SA=0.95f;
       
        ///DrawEndGameThings
        public static int SMB_W = 328;
        public static int SMB_H = 1024;
        public static int RE_H = 32;
        public static int SSL = 156;
        public static int BSL = 16;
        public static int BMS = 32;
        public static int BME = 8;
        public static int RE_E = 24;

    }
}
