/*
 * Handles name entry on screen. A fixed-length array holds an index into Letters for each slot.
 * Destra and Sinistra move the cursor with wraparound, Up and Dw cycle the letter under it, and
 * Update blinks the cursor. GetTest builds a string from the indices, GetTestInt copies them raw,
 * and Render draws one slot every 35 pixels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameStateManagement
{
    /// <summary>
    /// Classe per la gestione dell'input del nome 
    /// </summary>
    public class TestIn
    {
        /// <summary>
        /// Must equal the length of Letters, 37 (one blank, 26 letters, 10 digits), or Up and Dw
        /// would index past the table.
        /// </summary>
        public int NumLetter = 37;
        /// <summary>
        /// Replaced by the constructor argument, which also sizes let.
        /// </summary>
        public int InputLength = 15;

        string testo = "";
        int cursor = 0;
        /// <summary>
        /// One Letters index per slot, kept in 0..NumLetter-1. Index 0 is the blank.
        /// </summary>
        int[] let;

        public float TimeLamp = 0;
        public float TimeLampOn = 0.7f;
        private bool On = true;

        /// <summary>
        /// grafia font
        /// </summary>
        SpriteFont numFont;

        /// <summary>
        /// The index order is the Up/Dw cycle order and the value GetTestInt exports.
        /// </summary>
        public string[] Letters = {"_",
                                  "A","B","C","D","E","F","G","H","I","J","K",
                                  "L","M","N","O","P","Q","R","S","T","U","V",
                                  "W","Y","X","Z",
                                  "0","1","2","3","4","5","6","7","8","9"};

        /// <summary>
        /// Every slot starts at index 0, the blank.
        /// </summary>
        public TestIn(SpriteFont gFont, int lung)
        {
            numFont = gFont;
            InputLength = lung;
            let = new int[InputLength];
            for (int i = 0; i < InputLength; i++)
            {
                let[i] = 0;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Wraps both ways; with length 15, moving right from 14 gives 0.
        /// </summary>
        public void Destra()
        {
            cursor++;
            if (cursor == InputLength) cursor = 0;
        }
        public void Sinistra()
        {
            cursor--;
            if (cursor < 0) cursor = InputLength-1;
        }
        /// <summary>
        /// Cycles past the last entry, so Up on index 36 returns to 0.
        /// </summary>
        public void Up()
        {
            let[cursor]++;
            if (let[cursor] >
                NumLetter - 1)
            {
                let[cursor] = 0;
            }
        }
        public void Dw()
        {
            let[cursor]--;
            if (let[cursor]
                < 0)
            {
                let[cursor]
                    = NumLetter - 1;
            }
        }

        /// <summary>
        /// Toggles the cursor slot's visibility every 0.7 s.
        /// </summary>
        public void Update(float dt)
        {
            TimeLamp += dt;
            if (TimeLamp > TimeLampOn)
            {
                On = !On;
                TimeLamp = 0;
            }
        }

        /// <summary>
        /// Builds the name with a space for index 0 instead of the "_" shown on screen. Trailing
        /// blanks are kept, so the length is always InputLength.
        /// </summary>
        public void GetTest(ref string TT)
        {
            testo ="";
            for (int i = 0; i < InputLength; i++)
            {
                if (let[i] == 0)
                {
                    testo += " ";
                }
                else
                {
                    // Index 0 was turned into a space above, so only non-zero indices read the
                    // table.
                    testo += Letters[let[i]];
                }

            }
            TT =  testo;
        }
        /// <summary>
        /// TT must have at least InputLength entries. Raw indices are copied, not characters.
        /// </summary>
        public void GetTestInt(ref uint[] TT)
        {
            for (int i = 0; i < InputLength; i++)
            {
                TT[i] = (uint)(let[i]);
            }
        }

        public void Render(SpriteBatch spriteBatch)
        {
            float scala = GG.MenuEntryScale;
            Color pCol = Color.White;
            Vector2 pos = new Vector2();
            Vector2 O = new Vector2(00, 24.5f);
            pos = GG.TitlePOS;
            // Fixed row at y=500, with x taken per slot from 365 + 35·i; for example slot 2 is at
            // x=435.
            pos.Y = 500;
            string ss;
            for (int i = 0; i < InputLength; i++)
            {
                ss = Letters[let[i]];
                pos.X = 365 + i * 35;
                // The cursor slot is drawn only in the visible half of the blink, while the other
                // slots are always drawn.
                if (i == cursor)
                {
                    if (On)
                    {
                        spriteBatch.DrawString(numFont, ss, pos, pCol, 0, O, scala, SpriteEffects.None, 0);
                    }
                }
                else
                {

                    spriteBatch.DrawString(numFont, ss, pos, pCol, 0, O, scala, SpriteEffects.None, 0);
                }


            }

        }
    }

}
