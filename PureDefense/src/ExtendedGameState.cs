namespace PureDefense
{
     /// <summary>
     /// Static interface containing additional id's of our game states. 
     /// Since the base engine assumes that all states are defined in GameState interface.
     /// </summary>
     static class ExtendedGameState
     {
          #region Constants
          /// <summary>
          /// Ids start at 10 so they stay clear of the engine's built-in GameState ids; a new id
          /// must not collide with those or with any value here.
          /// </summary>
          public const int Playing = 10;
          public const int Loading = 11;

          public const int Settings = 12;
          public const int Extras = 13;
          public const int HowToPlay = 14;
          public const int OtherGames = 15;
          /// <summary>
          /// The ids are not contiguous, so code must not assume a dense range or iterate over
          /// them.
          /// </summary>
          public const int Credits = 17;
          public const int Graphics = 19;
          public const int GraphicsSettings = 20;

          public const int WorldSelect = 21;
          public const int Results = 22;
          #endregion
     }
}
