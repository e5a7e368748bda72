/*
 * Gathers award identifiers as string constants, holding one: the marksman key.
 */
namespace PureDefense
{
     static class GameAwards
     {
          public const string Marksman = "marksman";
     }
}
