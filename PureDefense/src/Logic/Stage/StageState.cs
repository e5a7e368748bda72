/*
 * Enumerates the states of a stage, with explicit values from zero to five.
 */
namespace PureDefense.Logic.Stage
{
    public enum StageState
    {
        Created = 0,
        Playing = 1,
        Ending = 2,
        Finished = 3,
        Paused = 4,
        ShowingMessage = 5
    }
}
