/*
 * Lists the two game modes, with explicit values zero and one.
 */
namespace PureDefense.Logic.Mode
{
    enum GameMode
    {
        Campaign = 0,
        Endless = 1
    }
}
