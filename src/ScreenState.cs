#region File Description
//-----------------------------------------------------------------------------
// ScreenState.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Four screen states; members take values 0 to 3 in listed order, so reordering changes their
    /// integer values.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
