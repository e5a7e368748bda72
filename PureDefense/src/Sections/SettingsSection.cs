/*
 * The settings screen has one button that steps the config's camera mode through every value of
 * GameCamera.CameraModes. Each press applies the config at once and relabels the button, and B
 * from the group returns to the main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Game;
using Quasar.GUI;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Language;
using PureDefense.Items.Game;

namespace PureDefense.Sections
{
    /// <summary>
    /// Settings: one button that switches the camera mode of the game's config and shows it.
    /// </summary>
    class SettingsSection : MenuSection
    {
        public SettingsSection()
            : base(ExtendedGameState.Settings, "Settings", LanguageExtender.Translate("SETTINGS"))
        {
            Group group = new Group(layout);
            group.OnCancel += new Func<Group, PlayerIndex, bool>(OnBack);
            Button camera = layout.AddButton(group, "Camera", "", OnCamera);
            // The button is created with empty text and labelled here, so it shows the current
            // mode as soon as the screen opens.
            ShowCameraMode(camera);
            layout.AddControl(group);
        }

        private void OnCamera(Button buttonPressed, PlayerIndex whoPressed)
        {
            int modes = Enum.GetValues(typeof(GameCamera.CameraModes)).Length;
            // The mode steps through its underlying int and wraps with modulo. For example, with
            // three modes valued 0, 1 and 2, mode 2 goes to (2 + 1) % 3 = 0. This relies on the
            // values running from 0 to count minus one.
            PureDefenseGame.GameConfig.CameraMode = (GameCamera.CameraModes)(((int)PureDefenseGame.GameConfig.CameraMode + 1) % modes);
            PureDefenseGame.GameConfig.Apply();
            ShowCameraMode(buttonPressed);
        }

        private void ShowCameraMode(Button button)
        {
            button.Text = String.Format(LanguageExtender.Translate("CAMERA_{0}"),
                LanguageExtender.Translate("CAMERA_" + PureDefenseGame.GameConfig.CameraMode.ToString().ToUpperInvariant()));
        }

        private bool OnBack(Group group, PlayerIndex whoPressed)
        {
            BaseGame.Instance.GoToMainMenu();
            return true;
        }
    }
}
