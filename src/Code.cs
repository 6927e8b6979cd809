/*
 * Turns a player name, an eight-character time and a level into a sixteen-character code, and
 * turns a code back into the time and level. Both directions restore the generator words and reset
 * the read position, then mix the name's letter indices into the words with CREATT. Then, for each
 * of the eight time positions, they draw a fresh 37 by 37 grid with the ten digit indices 27 to 36
 * in random cells. Encoding writes the row and column of each time digit, and decoding reads the
 * cell back. The draws depend only on the fixed seed words and the name, so the same name yields
 * the same grids in both directions.
 */
using System;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;


namespace GameStateManagement
{
    /// <summary>
    /// Builds a code from a player name, a time and a level, and decodes it back.
    /// </summary>
    public class Code
    {
        /// <summary>
        /// Grid rebuilt by CREAMM for each time position. Only cells whose row and column are both
        /// from 1 to 36 can be filled, because rndinttt800 never returns 0, so row 0 and column 0
        /// always stay 0.
        /// </summary>
        private uint[][] MM;


        /// <summary>
        /// Copies the 25 fixed seed words from xo into x. CreaCodice and Decodifica call this
        /// first, so each run starts from the same state whatever ran before.
        /// </summary>
        private void initx()
        {
            for (int ii = 0; ii < N_tt; ii++)
            {
                x[ii] = xo[ii];
            }
        }

        /// <summary>
        /// Letter indices of the name (15 slots), the time (8 slots) and the code (16 slots); a
        /// string longer than its array makes TEXTTOINT throw IndexOutOfRangeException.
        /// </summary>
        private uint[] NICK = new uint[15];
        private uint[] TIME = new uint[8];
        private uint[] COD = new uint[16];

        /// <summary>
        /// ttt800 parameters
        /// </summary>
     
        uint N_tt = 25;
        /// <summary>
        /// Distance to the partner word used when tt800 rebuilds its 25-word state.
        /// </summary>
        uint M_tt = 7;
        /// <summary>
        /// Size of Letters and of each side of the grid, so every letter index is a valid row or
        /// column.
        /// </summary>
        uint NC = 37;
        /// <summary>
        /// Ascending thresholds from 0 to the uint maximum in nearly equal steps; rndinttt800 maps
        /// a draw to the first index whose threshold exceeds it.
        /// </summary>
        uint[] Level = {
         0, 119304647, 238609294, 357913941, 477218588, 596523236, 715827883, 835132530,
         954437177, 1073741824, 1193046471, 1312351118, 1431655765, 1550960412, 1670265060, 1789569707,
         1908874354, 2028179001, 2147483648, 2266788295, 2386092942, 2505397589, 2624702236, 2744006884,
         2863311531, 2982616178, 3101920825, 3221225472, 3340530119, 3459834766, 3579139413, 3698444060,
         3817748708, 3937053355, 4056358002, 4175662649, 4294967295
        };

        /// <summary>
        /// Live generator state, changed by tt800 and by CREATT; xo holds the same starting words
        /// and is only read.
        /// </summary>
        uint[] x = {
            2515684779, 191386133, 3882666727, 2940125753, 1902095651, 614830253, 1776596463, 3208995137,
            2528910203, 2814244901, 3252581815, 2287512009, 766015123, 3059218909, 4292643487, 2166479473,
            2340568779, 2287797749, 1310772551, 1520096729, 1361841155, 3934616781, 1287770895, 2291247265,
            2797054683
         };

        uint[] xo = {
            2515684779, 191386133, 3882666727, 2940125753, 1902095651, 614830253, 1776596463, 3208995137,
            2528910203, 2814244901, 3252581815, 2287512009, 766015123, 3059218909, 4292643487, 2166479473,
            2340568779, 2287797749, 1310772551, 1520096729, 1361841155, 3934616781, 1287770895, 2291247265,
            2797054683
         };

        /// <summary>
        /// A character's position here is its value everywhere else: '_' is 0, the letters are 1 to
        /// 26 (with Y before X) and the digits '0' to '9' are 27 to 36, the values CREAMM places in
        /// the grid.
        /// </summary>
        char[] Letters = new char[]{'_', 'A', 'B', 'C',
              'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L',
              'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U',
              'V', 'W', 'Y', 'X', 'Z', '0', '1', '2', '3', '4', '5', '6',
              '7', '8', '9'
            };
        /// <summary>
        /// Scratch for CREATT: 25 words of 4 bytes fill all 100 bytes.
        /// </summary>
        byte[] s = new byte[100];       //bytes output
        /// <summary>
        /// Index of the next word tt800 reads; when it reaches N_tt the whole state is rebuilt
        /// first.
        /// </summary>
        int k = 0;                      //counter for ttt800

        uint[] mag01;                                  //private data

        public Code()
        {
           // Indexed by a word's low bit, so the constant is XORed in only for odd words.
           mag01= new uint[]{0, 0x8ebfd028};    //magic vector, a=0x8ebfd028


           for (int i = 0; i < 15; i++) 
           { 
               NICK[i] = 0; 
           }
           for (int i = 0; i < 8; i++)
           { 
               TIME[i] = 0;
           }
           for (int i = 0; i < 16; i++)
           { 
               COD[i] = 0; 
           }

           initx();
           this.MM = new uint[NC][];
           for (int i = 0; i < NC; i++)
           {
               MM[i] = new uint[NC]; // make the columns
           }
           for (uint r = 0; r < NC; r++)
           {
               for (uint c = 0; c < NC; c++)
               {
                   MM[r][c] = 0;
               }
           }
        }

       /// <summary>
       /// Returns x[k] after a fixed tempering by shifts, masks and XORs. After a reset sets k to
       /// 0, the first 25 calls return tempered seed words with no rebuild; the 26th call finds k
       /// equal to 25 and rebuilds every word first.
       /// </summary>
       public uint tt800()               //generates a random number on [0,0xffffffff]-interval
        {
            uint y;

            if (k == N_tt) {       //generate N_tt words at one time
                int kk;
                // Words 0 to 17 combine with the old word seven places ahead.
                for (kk = 0; kk < (N_tt - M_tt); kk++) {
                    x[kk] = x[kk + M_tt] ^ (x[kk] >> 1) ^ mag01[x[kk] % 2];
                }
                // Words 18 to 24 wrap around to indices 0 to 6, which the first loop has already
                // rebuilt.
                for (; kk < N_tt; kk++) {
                    x[kk] = x[kk + M_tt - N_tt] ^ (x[kk] >> 1) ^ mag01[x[kk] % 2];
                } 
                k = 0;
            }

            y =  x[k];
            y ^= (y << 7) & 0x2b5b2500; /* s and b, magic vectors */
            y ^= (y << 15) & 0xdb8b0000; /* t and c, magic vectors: less than 32 bits */
            y &= 0xffffffff;		/* for error case 'int length = 64 bits' */
            y ^= (y >> 16);
            k++;
            return y;
        }

        /// <summary>
        /// Returns a value from 1 to 36. Level[0] is 0, so no draw is below it; a draw equal to the
        /// uint maximum fails every test and falls through to NC - 1, which is 36.
        /// </summary>
        private uint rndinttt800()
        {
            uint i, e;
            e = tt800();
            for (i = 0; i < NC; i++)
            {
                if (e < Level[i])
                {
                    return i;
                }
            }
            return NC - 1;
        }


        /// <summary>
        /// Stores each character's index in Letters; setting j to NC ends the search at the first
        /// match. A character missing from Letters, such as a lowercase letter, leaves its slot
        /// unchanged, which is 0 after the callers clear the arrays.
        /// </summary>
        private void TEXTTOINT(uint[] Et1, ref string Edit1)
        {
            int i, j, Sz;

            Sz = Edit1.Length;


            for (i = 0; i < Sz; i++)
            {
                char m = Edit1[i];
                for (j = 0; j < NC; j++)
                {
                    if (Letters[j] == m)
                    {
                        Et1[i] = (uint)j;
                        j = (int)NC;
                    }
                }

            }

        }

        /// <summary>
        /// Writes l characters from indices that must each be below 37. Index 0 becomes a space
        /// rather than '_'.
        /// </summary>
        private void INTTOTEXT(uint[] Et1, int l, ref String Text)
        {
            int i;
            char m = ' ';
            uint index;
            Text = "";
            for (i = 0; i < l; i++)
            {
                index = Et1[i];
                m = Letters[index];
                if (index != 0)
                {
                    Text = Text + m;
                }
                else
                {
                    Text = Text + ' ';
                }
            }
        }


        /// <summary>
        /// Mixes the name into the generator words: x is laid out as 100 bytes, the first 90 bytes
        /// are rewritten in six bands of 15 from the name values, and the bytes are packed back
        /// into x. Bands one, five and six also depend on the previous bytes; bands two to four
        /// depend only on the name. Bytes 90 to 99 are kept.
        /// </summary>
        private void CREATT(uint[] NICK)
        {
            int i;
            int j;

            byte[] tmp = new byte[4];
            byte[] k = new byte[4];
            //TRASFORMA x del vettore di interi a byte
            for (i = 0; i < 25; i++)
            {
                // Reversing BitConverter's bytes here and again when packing back leaves the
                // untouched bytes unchanged on either byte order.
                k = BitConverter.GetBytes(x[i]);
                tmp[0] = k[3];
                tmp[1] = k[2];
                tmp[2] = k[1];
                tmp[3] = k[0];
                for (j = 0; j < 4; j++)
                {
                    s[i * 4 + j] = tmp[j];
                }
            }

            //CALCOLA IL Vettore x a partire dal NICK
            for (i = 0; i < 15; i++)
            {
                s[i] = (byte)(NICK[i] ^ s[i]);
                s[i + 15] = (byte)(NICK[i] ^ 177);
                s[i + 30] = (byte)(NICK[i] ^ 32);
                s[i + 45] = (byte)(NICK[i] ^ 131);
                // The sum is an int, so the byte cast keeps only the low 8 bits of the XOR result.
                s[i + 60] = (byte)(NICK[i] ^ (7 + s[i + 60]));
                s[i + 75] = (byte)(NICK[i] ^ (3 + s[i + 75]));
            }

            //TRASFORMA IL VETTORE DI BYTE x IN VETT DI INTERI

            for (i = 0; i < 25; i++)
            {
                for (j = 0; j < 4; j++)
                {
                    tmp[j] = s[i * 4 + j];
                }
                k[3] = tmp[0];
                k[2] = tmp[1];
                k[1] = tmp[2];
                k[0] = tmp[3];
                x[i] = BitConverter.ToUInt32(k, 0);
            }
        }

        /// <summary>
        /// Scans row by row and reports the first cell equal to num. If num is not in the grid, r
        /// and c keep the values the caller passed in.
        /// </summary>
        private void CERCACODNUMERO(uint num, ref uint r, ref uint c)
        {
            uint a, b;
            for (a = 0; a < NC; a++)
            {
                for (b = 0; b < NC; b++)
                {
                    if (MM[a][b] == num)
                    {
                        r = a;
                        c = b;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the grid before each position, so each of the eight time values gets its own
        /// grid, in the same order DECOD replays. Example: a time value of 28 ('1') found at row 5,
        /// column 12 gives code entries 5 and 12, later written as 'E' and 'L'.
        /// </summary>
        private void CODIFICA(uint[] TIME, uint[] NICK, uint[] COD)
        {
            uint i;
            uint r = 0;
            uint c = 0;
            for (i = 0; i < 8; i++)
            {
                CREAMM();
                CERCACODNUMERO(TIME[i], ref r, ref c);
                COD[2 * i] = r;
                COD[2 * i + 1] = c;
            }
        }

        /// <summary>
        /// Gives the same grids as CODIFICA only when x and k match. Its callers therefore run
        /// initx, the k reset and CREATT in the same order before this. A code character of '_' or
        /// one not in Letters gives index 0; row and column 0 are always empty, so that time value
        /// decodes to 0.
        /// </summary>
        private void DECOD(uint[] TIME, uint[] COD)
        {
            uint r;
            uint c;
            uint i;
            for (i = 0; i < 8; i++)
            {
                CREAMM();
                r = COD[2 * i];
                c = COD[2 * i + 1];
                TIME[i] = MM[r][c];
            }
        }

        /// <summary>
        /// Clears the grid, then puts 27 to 36 into ten distinct random cells. On a collision i
        /// steps back, so the same value is drawn again. Each retry uses two more draws, so the
        /// draw count per grid varies but is the same for the same state.
        /// </summary>
        private void CREAMM()
        {
            uint i;
            uint r;
            uint c;

            for (i = 0; i < NC; i++)
            {
                for (int j = 0; j < NC; j++)//size defined
                {
                    MM[i][j] = 0;
                }
            }
            //NUMBERS
            for (i = 27; i < NC; i++)
            {
                r = rndinttt800();
                c = rndinttt800();
                if (MM[r][c] == 0)
                {
                    MM[r][c] = i;
                }
                else
                {
                    i = i - 1;
                }
            }
        }

        /// <summary>
        /// Slot 1 of the time becomes the level plus 27 and slot 4 becomes 27, the digit '0', which
        /// Decodifica checks. A level outside 0 to 9 gives slot 1 a value CREAMM never places.
        /// Example: time "12345678" with level 3 becomes the indices of "13340678" before encoding.
        /// </summary>
        public void CreaCodice(ref string Tempo, ref string Nome, int livelloref, ref string Codice)
        {
            initx();

            // Together with initx, this makes tt800 read from the first restored word.
            k = 0;
            int i;

            for (i = 0; i < 15; i++)
            {
                NICK[i] = 0;
            }
            for (i = 0; i < 8; i++)
            {
                TIME[i] = 0;
            }
            for (i = 0; i < 16; i++)
            {
                COD[i] = 0;
            }

            TEXTTOINT(NICK, ref Nome);
            TEXTTOINT(TIME, ref Tempo);

            TIME[1] = (uint)(livelloref + 27);
            TIME[4] = 27;
            CREATT(NICK);
            CODIFICA(TIME, NICK, COD);
            INTTOTEXT(COD, 16, ref Codice);



        }

        /// <summary>
        /// Returns true only when all eight decoded values are digit indices from 27 to 36 and slot
        /// 4 is the '0' digit. Tempo and lev are written either way. Example: the code made from
        /// "12345678", level 3 and the same name gives "13340678", lev 3 and true.
        /// </summary>
        public bool Decodifica(ref String Tempo, ref int lev, ref String Nome, int livelloref, ref String Codice)
        {
            initx();

            k = 0;
            int i;
            for (i = 0; i < 15; i++)
            {
                NICK[i] = 0;
            }
            for (i = 0; i < 8; i++)
            {
                TIME[i] = 0;
            }
            for (i = 0; i < 16; i++)
            {
                COD[i] = 0;
            }

            TEXTTOINT(NICK, ref Nome);
            TEXTTOINT(COD, ref Codice);
            CREATT(NICK);
            DECOD(TIME, COD);
            bool usable = true;
            //controlla se correttto
            for (i = 0; i < 8; i++)
            {
                if (TIME[i] < 27) usable = false ;
                if (TIME[i] > 36) usable = false ;
            }
            if (TIME[4] != 27) usable = false ;
            // Read from the raw slot, so on a failed check lev can be negative or above 9.
            lev = (int)TIME[1] - 27;
            INTTOTEXT(TIME, 8, ref Tempo);
            return usable;

        }

        public void Dispose()
        {
        }

    }
}
