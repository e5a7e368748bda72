using System;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Logic.Mode;
using Quasar.Language;
using PureDefense.Logic.Mode.Campaign;
using PureDefense.Logic.Stage;
using PureDefense.Template.Controls;

namespace PureDefense.Sections
{
    /// <summary>
    /// The results of the stage just played. A continues to the world's next level (after the
    /// last level, or a defeat, to the level select), X retries and B goes to the level select.
    /// </summary>
    class ResultsSection : MenuSection
    {
        public ResultsSection()
            : base(ExtendedGameState.Results, "Results", LanguageExtender.Translate("RESULTS"))
        {
            StageResults results = new StageResults(layout);
            results.OnContinue += new Action(results_OnContinue);
            results.OnRetry += new Action(results_OnRetry);
            results.OnBackToMenu += new Action(results_OnBackToMenu);
            layout.AddControl(results);
        }

        void results_OnContinue()
        {
            CampaignPersistentGameData data = GameManager.PersistentData as CampaignPersistentGameData;
            Stage stage = GameManager.CurrentGame.Stage as Stage;
            int next = data.CurrentLevel.Index + 1;
            if (stage.WonLevel && next < data.CurrentWorld.Levels.Count)
            {
                data.CurrentLevel = data.CurrentWorld.Levels[next];
                BaseGame.Instance.NextGameSectionId = ExtendedGameState.Loading;
            }
            else
            {
                BaseGame.Instance.NextGameSectionId = ExtendedGameState.WorldSelect;
            }
        }

        void results_OnRetry()
        {
            BaseGame.Instance.NextGameSectionId = ExtendedGameState.Loading;
        }

        void results_OnBackToMenu()
        {
            BaseGame.Instance.NextGameSectionId = ExtendedGameState.WorldSelect;
        }
    }
}
