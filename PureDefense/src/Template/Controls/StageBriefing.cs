/*
 * The briefing control shown before a stage. Each Update that sees the menu interact input raises
 * OnInteract once, for whoever subscribed.
 */
using System;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.Input;

namespace PureDefense.Template.Controls
{
    /// <summary>
    /// The briefing shown before a stage; interact accepts it.
    /// </summary>
    class StageBriefing : InteractiveControl
    {
        public const String Type = "StageBriefing";

        /// <summary>
        /// The event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action OnInteract = delegate { };

        public override String ControlType
        {
            get { return Type; }
        }

        public StageBriefing(Layout layout)
            : base(layout)
        {
        }

        public override void Update()
        {
            if (InputManager.MenuInteract())
                OnInteract();
        }
    }
}
