using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.Input;

namespace PureDefense.Template.Controls
{
    /// <summary>
    /// The turret purchase wheel: left and right choose among its options, each kept under the key
    /// it was added with.
    /// </summary>
    class UpgradeWheel : InteractiveControl
    {
        public const String Type = "UpgradeWheel";

        public class Option
        {
            public String Title;
            public String Description;
            public int Price;
            public Texture2D Texture;
        }

        private List<KeyValuePair<int, Option>> options = new List<KeyValuePair<int, Option>>();
        private int selected;

        public override String ControlType
        {
            get { return Type; }
        }

        public UpgradeWheel(Layout layout)
            : base(layout)
        {
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
        }

        public void AddOption(int key, Option option)
        {
            options.Add(new KeyValuePair<int, Option>(key, option));
        }

        /// <summary>
        /// The key of the chosen option, or -1 when there is none.
        /// </summary>
        public int SelectedOption
        {
            get { return options.Count > 0 ? options[selected].Key : -1; }
        }

        public Option Selected
        {
            get { return options.Count > 0 ? options[selected].Value : null; }
        }

        /// <summary>
        /// The wheel turns round: past the last option comes the first.
        /// </summary>
        public override void Update()
        {
            if (options.Count == 0)
                return;
            if (InputManager.MenuLeftRepeat())
                selected = (selected + options.Count - 1) % options.Count;
            else if (InputManager.MenuRightRepeat())
                selected = (selected + 1) % options.Count;
        }
    }
}
