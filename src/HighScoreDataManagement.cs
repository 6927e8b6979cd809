using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
  #region HighScoreData

  /// <summary>
  /// Container type that stores player high scores. We store the score as
  /// several separate arrays, because XML storage does not handle multidimensional
  /// arrays or dictionaries.
  /// </summary>
  public class HighScoreDataManagement
  {
    public HighScoreData Data;
    public int ScoreCount;
    int minuti, decinesecondi, secondi, decimi, centesimi, millesimi;

    public HighScoreDataManagement(int count)
    {
      // Data is a field of HighScoreData. These arrays are written straight into Data, so it must
      // be a struct or created by its declaration.
      Data.Lap = new string[count];
      Data.LapTime = new float[count];

      // Although the array of score values is itself the entire high
      // scores table, we record the number of entries as a separate integer.

      ScoreCount = count;

      for (int i = 0; i < ScoreCount; i++)
      {
        Data.Lap[i] = "";
        // 999999 seconds acts as "no time yet", so any real lap counts as a best time.
        Data.LapTime[i] = 999999;
      }
    }

    public void TimeToString(float time,ref string ST)
    {
      float tmp=time;

      // The time is split into digits one at a time, e.g. 75.432 gives 1:15:432. Float rounding
      // can lower the last digit by one.
      minuti = ((int)(tmp / 60));
      tmp -= minuti*60;

      decinesecondi = ((int)(tmp / 10));
      tmp -= (decinesecondi)*10;

      secondi = ((int)(tmp / 1));
      tmp -= secondi;

      decimi = ((int)(tmp / 0.1F));
      tmp -= decimi * 0.1F;

      centesimi = ((int)(tmp / 0.01F));
      tmp -= centesimi * 0.01F;

      millesimi = ((int)(tmp / 0.001F));
      tmp -= decimi * 0.001F;

      ST = "" + minuti + ":" + decinesecondi + secondi + ":" 
             + decimi + centesimi + millesimi ;
    }

    /// <summary>
    /// level indexes the table directly, so it must be less than the count given to the
    /// constructor.
    /// </summary>
    public bool IsBest(float lap, int level)
    {
      return lap < Data.LapTime[level];
    }

    public void Insert(float laptime, int level)
    {
      if (IsBest(laptime,level))
      {
        Data.LapTime[level]=laptime;
        TimeToString(laptime,ref Data.Lap[level]);
      }
    }
    #endregion
  }
}
