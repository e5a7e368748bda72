using System;

namespace PureDefense.Logic.Stage
{
    enum CarePackages
    {
        /// <summary>
        /// Gives some extra money to player.
        /// </summary>
        Money,

        /// <summary>
        /// Some air-strikes are fired on enemy army. 
        /// (Amount of damage and number of fires depends on player level)
        /// </summary>
        AirStrike,

        /// <summary>
        /// The base of the enemy is shelled with bombings. Until bombings are accomplished all enemies units are stopped.
        /// (Amount of damage and bombings time depends on player level)
        /// </summary>
        Bombardment,

        /// <summary>
        /// A plane shows some sublunary areas behind fog of the war. 
        /// (Range of area shown depends on player level)
        /// </summary>
        SpyPlane,        

        /// <summary>
        /// EMP has no description of its effect; any handling must be checked in the code that
        /// applies packages.
        /// </summary>
        EMP,  

        /// <summary>
        /// Gives some extra experience to player and his towers.
        /// </summary>
        Experience,

        /// <summary>
        /// Gives an otherwise random buff (but maptype package is banned)
        /// </summary>
        Random,

        /// <summary>
        /// Count is not a package but the number of real members before it, 7 here, so new packages
        /// must go above it to keep it usable as a bound.
        /// </summary>
        Count
    }
}
