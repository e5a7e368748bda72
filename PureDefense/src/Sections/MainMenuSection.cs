/*
 * The main menu is one group of four buttons. Campaign, How to play and Settings only set the id
 * of the next section, and the game's CreateSection turns that id into the level select, the
 * how-to-play screen or the settings. Exit closes the game.
 */
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Game;
using Quasar.GUI;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Language;

namespace PureDefense.Sections
{
    /// <summary>
    /// The main menu: campaign, how to play, settings and exit.
    /// </summary>
    class MainMenuSection : MenuSection
    {
        public MainMenuSection()
            : base(GameState.MainMenu, "MainMenu", LanguageExtender.Translate("MAIN_MENU"))
        {
            Group group = new Group(layout);
            layout.AddButton(group, "Campaign", LanguageExtender.Translate("CAMPAIGN"), OnCampaign);
            layout.AddButton(group, "HowToPlay", LanguageExtender.Translate("HOW_TO_PLAY"), OnHowToPlay);
            layout.AddButton(group, "Settings", LanguageExtender.Translate("SETTINGS"), OnSettings);
            layout.AddButton(group, "Exit", LanguageExtender.Translate("EXIT"), OnExit);
            layout.AddControl(group);
        }

        private void OnCampaign(Button buttonPressed, PlayerIndex whoPressed)
        {
            // Only the id is set here, and the game builds the section itself.
            // PureDefenseGame.CreateSection maps WorldSelect to LevelSelectSection.
            BaseGame.Instance.NextGameSectionId = ExtendedGameState.WorldSelect;
        }

        private void OnHowToPlay(Button buttonPressed, PlayerIndex whoPressed)
        {
            BaseGame.Instance.NextGameSectionId = ExtendedGameState.HowToPlay;
        }

        private void OnSettings(Button buttonPressed, PlayerIndex whoPressed)
        {
            BaseGame.Instance.NextGameSectionId = ExtendedGameState.Settings;
        }

        private void OnExit(Button buttonPressed, PlayerIndex whoPressed)
        {
            BaseGame.Instance.Exit();
        }
    }
}
