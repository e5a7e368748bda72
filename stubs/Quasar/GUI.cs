// Stand-in for the Quasar engine (not the engine itself): menus driven by the pad; drawn, a layout
// lists its title, its buttons (the focused one marked) and an open dialog.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Template;
using Quasar.Global;
using Quasar.GUI.Controls;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Input;
using Quasar.Scenes;

namespace Quasar.GUI
{
    public enum DialogOptions { OK, OKCancel }

    public enum DialogResult { OK, Cancel }

    public abstract class Control
    {
        public Layout Layout { get; }
        public bool Visible { get; set; } = true;

        protected Control(Layout layout)
        {
            Layout = layout;
        }

        public virtual void Update()
        {
        }

        internal virtual void Draw(List<string> screen)
        {
        }
    }

    /// <summary>
    /// A screen of controls; its Update updates the active control, or the open dialog.
    /// </summary>
    public class Layout
    {
        private Dialog dialog;

        public string Title { get; }
        public GameTemplate Template { get; }
        public List<Control> Controls { get; } = new List<Control>();
        public Control ActiveControl { get; set; }

        public event Func<Layout, PlayerIndex, bool> OnCancel;

        public Layout(string name, string title, GameTemplate template)
        {
            Title = title;
            Template = template;
        }

        /// <summary>
        /// The first control that takes input becomes the active one.
        /// </summary>
        public void AddControl(Control control)
        {
            Controls.Add(control);
            if (ActiveControl == null && !(control is ButtonInstructions))
                ActiveControl = control;
        }

        public Button AddButton(Group group, string id, string text, Action<Button, PlayerIndex> onPress)
        {
            Button button = new Button(this, id, text, onPress);
            group.Add(button);
            return button;
        }

        public void ShowDialog(string title, string text, DialogOptions options, Action<DialogResult, PlayerIndex> onClose)
        {
            dialog = new Dialog { Title = title, Text = text, Options = options, OnClose = onClose };
        }

        public void Update()
        {
            if (dialog != null)
            {
                if (InputManager.MenuInteract())
                    dialog.Close(this, DialogResult.OK);
                else if (InputManager.MenuCancel())
                    dialog.Close(this, DialogResult.Cancel);
            }
            else if (ActiveControl != null)
            {
                ActiveControl.Update();
            }
        }

        internal bool Cancel(PlayerIndex whoPressed)
        {
            return OnCancel != null && OnCancel(this, whoPressed);
        }

        /// <summary>
        /// The items of the game's own controls are drawn by the layout's scene, in their place.
        /// </summary>
        internal void Draw(List<string> screen, Func<Control, RenderItem> itemOf)
        {
            if (!string.IsNullOrEmpty(Title))
                screen.Add("[" + Title + "]");
            foreach (Control control in Controls)
            {
                RenderItem item = itemOf(control);
                if (item != null)
                    item.Draw(screen);
                else if (control.Visible)
                    control.Draw(screen);
            }
            if (dialog != null)
            {
                screen.Add("[" + dialog.Title + "] " + dialog.Text);
                screen.Add(dialog.Options == DialogOptions.OKCancel ? "(A) OK  (B) Cancel" : "(A) OK");
            }
        }

        private class Dialog
        {
            public string Title, Text;
            public DialogOptions Options;
            public Action<DialogResult, PlayerIndex> OnClose;

            public void Close(Layout layout, DialogResult result)
            {
                layout.dialog = null;
                if (OnClose != null)
                    OnClose(result, PlayerIndex.One);
            }
        }
    }

    /// <summary>
    /// A column of buttons: up and down move the focus, A presses the focused one, B cancels the
    /// group and, unless the group takes it, the layout.
    /// </summary>
    public class Group : Control
    {
        private readonly List<Button> buttons = new List<Button>();

        public Button ActiveControl { get; set; }

        public event Func<Group, PlayerIndex, bool> OnCancel;

        public Group(Layout layout)
            : base(layout)
        {
        }

        public void SetId(string id)
        {
        }

        internal void Add(Button button)
        {
            buttons.Add(button);
            if (ActiveControl == null)
                ActiveControl = button;
        }

        public override void Update()
        {
            int focus = buttons.IndexOf(ActiveControl);
            if (InputManager.MenuUpRepeat() && focus > 0)
                ActiveControl = buttons[focus - 1];
            else if (InputManager.MenuDownRepeat() && focus < buttons.Count - 1)
                ActiveControl = buttons[focus + 1];
            else if (InputManager.MenuInteract() && ActiveControl != null)
                ActiveControl.Press(PlayerIndex.One);
            else if (InputManager.MenuCancel() && !(OnCancel != null && OnCancel(this, PlayerIndex.One)))
                Layout.Cancel(PlayerIndex.One);
        }

        internal override void Draw(List<string> screen)
        {
            foreach (Button button in buttons)
                screen.Add((button == ActiveControl ? "> " : "  ") + button.Text);
        }
    }
}

namespace Quasar.GUI.Controls
{
    /// <summary>
    /// A control of the game's own kind, updated while it is the layout's active control.
    /// </summary>
    public abstract class InteractiveControl : Control
    {
        protected InteractiveControl(Layout layout)
            : base(layout)
        {
        }

        public abstract string ControlType { get; }

        public virtual bool CheckClick(ClickType type, Vector2 position)
        {
            return false;
        }
    }

    public class ButtonInstructions : Control
    {
        private readonly List<string> instructions = new List<string>();

        public ButtonInstructions(Layout layout)
            : base(layout)
        {
        }

        public void AddInstructions(InputManager.MenuInputCodes code, string text)
        {
            instructions.Add(InputManager.GetInputGlyph(code) + " " + text);
        }

        internal override void Draw(List<string> screen)
        {
            screen.Add(string.Join("  ", instructions));
        }
    }
}

namespace Quasar.GUI.Controls.GroupControls
{
    public class Button : Control
    {
        private readonly Action<Button, PlayerIndex> onPress;

        public string Id { get; }
        public string Text { get; set; }

        public Button(Layout layout, string id, string text, Action<Button, PlayerIndex> onPress)
            : base(layout)
        {
            Id = id;
            Text = text;
            this.onPress = onPress;
        }

        internal void Press(PlayerIndex whoPressed)
        {
            if (onPress != null)
                onPress(this, whoPressed);
        }
    }
}

namespace Quasar.Scenes.Overlays
{
    using Quasar.GUI;

    /// <summary>
    /// Shows a layout. The game's own controls are drawn by the items its template makes for
    /// them, shown while the control is visible.
    /// </summary>
    public class LayoutScene : Scene2D
    {
        private readonly Layout layout;
        private readonly Dictionary<Control, RenderItem> controlItems = new Dictionary<Control, RenderItem>();

        public LayoutScene(Layout layout)
        {
            this.layout = layout;
            foreach (Control control in layout.Controls)
            {
                RenderItem item = control is InteractiveControl ? layout.Template.CreateControlItem((InteractiveControl)control) : null;
                if (item != null)
                {
                    controlItems[control] = item;
                    Add(item);
                }
            }
        }

        public override void Update()
        {
            foreach (KeyValuePair<Control, RenderItem> pair in controlItems)
                pair.Value.Visible = pair.Key.Visible;
            base.Update();
        }

        internal override void Draw(List<string> screen)
        {
            layout.Draw(screen, control => controlItems.TryGetValue(control, out RenderItem item) ? item : null);
        }
    }
}
