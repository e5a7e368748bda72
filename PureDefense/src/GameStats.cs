/*
 * Gathers statistic identifiers as string constants, holding one for play time.
 */
namespace PureDefense
{
     static class GameStats
     {
          public const string PlayTime = "play_time";
     }
}
