/*
 * A single shared template that builds the render item for each of the game's own control types,
 * matching on the control's ControlType string. Every other control is left to the engine's
 * GameTemplate. MenuSection hands this instance to each layout it creates.
 */
using Quasar.Global;
using Quasar.GameUtils.Template;
using Quasar.GUI.Controls;
using PureDefense.Template.Controls;

namespace PureDefense.Template
{
    /// <summary>
    /// The game's template: the engine's, plus the items that draw the game's own controls.
    /// </summary>
    class ExtendedGameTemplate : GameTemplate
    {
        #region Singleton

        private static ExtendedGameTemplate template;
        public static ExtendedGameTemplate Template
        {
            get
            {
                // The instance is created on first use, and the private constructor keeps it the
                // only one.
                if (template == null)
                {
                    template = new ExtendedGameTemplate();
                }
                return template;
            }
        }
        #endregion

        private ExtendedGameTemplate()
        {
        }

        public override RenderItem CreateControlItem(InteractiveControl control)
        {
            // A control whose ControlType equals one of these four strings is cast to that class.
            // Each Type string must therefore belong to its own class alone.
            switch (control.ControlType)
            {
                case StageResults.Type:
                    return new StageResultsItem((StageResults)control);
                case StageBriefing.Type:
                    return new StageBriefingItem((StageBriefing)control);
                case UpgradeWheel.Type:
                    return new UpgradeWheelItem((UpgradeWheel)control);
                case WorldSelect.Type:
                    return new WorldSelectItem((WorldSelect)control);
            }
            return base.CreateControlItem(control);
        }
    }
}
