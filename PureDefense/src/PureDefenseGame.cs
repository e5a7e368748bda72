using Quasar.GameUtils.Game;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Sections;
using Quasar.Render;
using PureDefense.Config;
using PureDefense.Logic.Mode.Campaign;
using PureDefense.Logic.Stage;
using PureDefense.Sections;

namespace PureDefense
{
    /// <summary>
    /// The game: its config, the antialias pass the stage draws through, and its sections by id.
    /// It starts on the main menu.
    /// </summary>
    class PureDefenseGame : BaseGame
    {
        private static RenderPass2D antialiasPass;

        public static RenderPass2D AntialiasPass
        {
            get { return antialiasPass; }
        }

        private static GameConfigSection gameConfig;

        public static GameConfigSection GameConfig
        {
            get { return gameConfig; }
        }

        public PureDefenseGame()
        {
            antialiasPass = new RenderPass2D(true);
            gameConfig = new GameConfigSection();
            GoToMainMenu();
        }

        protected override GameSection CreateSection(int id)
        {
            switch (id)
            {
                case ExtendedGameState.Loading:
                    return LoadStage();
                case ExtendedGameState.Settings:
                    return new SettingsSection();
                case ExtendedGameState.HowToPlay:
                    return new Sections.HowToPlaySection(GameState.MainMenu);
                case ExtendedGameState.WorldSelect:
                    return new LevelSelectSection();
                default:
                    return new MainMenuSection();
            }
        }

        /// <summary>
        /// Loading: a new campaign game and stage for the current level, and the section that
        /// plays it, its scenes built before the engine initialises it.
        /// </summary>
        private static GameSection LoadStage()
        {
            CampaignPersistentGameData data = (CampaignPersistentGameData)GameManager.PersistentData;
            GameManager.CurrentGame = new CampaignGame(data.CurrentLevel);
            StageSection section = new StageSection((Stage)GameManager.CurrentGame.Stage);
            section.InitScenes();
            return section;
        }
    }
}
