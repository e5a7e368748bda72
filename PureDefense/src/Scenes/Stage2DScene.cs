/*
 * Builds a 2D scene that adds three overlay items, for life bars, spawned enemies and spent money,
 * each built from the same stage and stage camera.
 */
namespace PureDefense.Scenes
{
    using Items.Game;
    using Logic.Stage;
    using Quasar.Elements;
    using Quasar.Scenes;
    
    class Stage2DScene : Scene2D
    {
        private Stage stage;
        private Camera stageCamera;

        public Stage2DScene(Stage stage, Camera stageCamera)
        {
            this.stage = stage;
            this.stageCamera = stageCamera;
            
            this.Add(new LifeBarsItem(stage, stageCamera));

            this.Add(new SpawnedEnemiesItem(this.stage, this.stageCamera));

            // Unlike the other items, this one also receives this scene's own Camera.
            this.Add(new SpentMoneyIndicatorItem(this.stage, this.stageCamera, this.Camera));
        }
    }
}
