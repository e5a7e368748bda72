using Quasar.GameUtils.Logic.Mode;
using PureDefense.Logic.Stage;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// The engine's current game while a campaign level is played: it runs the level's Stage and
    /// records the medals when it ends.
    /// </summary>
    class CampaignGame : Game
    {
        private Logic.Stage.Stage stage;
        /// <summary>
        /// OnStageFinished is raised once, whether the stage ended or was left early.
        /// </summary>
        private bool finished;

        public CampaignGame(LevelDefinition level)
        {
            this.stage = new Logic.Stage.Stage(level);
        }

        public override object Stage
        {
            get { return stage; }
        }

        public override void Update()
        {
            stage.Update();
            if (!finished && stage.StageState == StageState.Finished)
            {
                finished = true;
                // A loss gives 0 medals, which never beats the level's best.
                CampaignUnlockData.Instance.RecordMedals(stage.LevelDefinition,
                    CampaignUnlockData.Medals(stage.WonLevel, stage.Player.Lives, stage.Player.Money, stage.LevelDefinition));
                StageFinished(new GameData());
            }
        }

        public override void FinishStage()
        {
            if (!finished)
            {
                finished = true;
                StageFinished(null);
            }
        }
    }
}
