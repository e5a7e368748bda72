/*
 * A GUI control with no clickable area that turns menu input into events on each update: interact
 * raises OnContinue, cancel raises OnBackToMenu and secondary raises OnRetry.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.Input;

namespace PureDefense.Template.Controls
{
    class StageResults : InteractiveControl
    {
        public const String Type = "StageResults";

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check.
        /// </summary>
        public event Action OnBackToMenu = delegate { };
        public event Action OnRetry = delegate { };
        public event Action OnContinue = delegate { };

        public override String ControlType
        {
            get { return Type; }
        }

        public StageResults(Layout layout)
            : base(layout)
        {
        }

        public override bool CheckClick(ClickType type, Vector2 position)
        {
            return false;
        }

        public override void Update()
        {
            // Inputs are checked in this order, and at most one event fires per update.
            if (InputManager.MenuInteract())
                OnContinue();
            else if (InputManager.MenuCancel())
                OnBackToMenu();
            else if (InputManager.MenuSecondary())
                OnRetry();
        }
    }
}
