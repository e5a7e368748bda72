using System.Linq;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// It represents not state of reached unit but a response from the certain 
    /// unit during damaging it.
    /// </summary>
    enum DamageResult
    {
        /// <summary>
        /// Any unit is invincible at the moment and it shouldn't get any damage.
        /// </summary>
        Ignored = 0,

        /// <summary>
        /// Unit got damage but it's still alive.
        /// </summary>
        Hit = 1,

        /// <summary>
        /// Unit got damage and its destroyed now.
        /// </summary>
        Kill = 2
    }
}
