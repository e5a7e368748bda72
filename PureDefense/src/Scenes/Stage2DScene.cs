namespace PureDefense.Scenes
{
    using Items.Game;
    using Logic.Stage;
    using Quasar.Elements;
    using Quasar.Scenes;
    
    /// <summary>
    /// Overlay scene for a stage: every item added here is built from the same stage and stage
    /// camera.
    /// </summary>
    class Stage2DScene : Scene2D
    {
        private Stage stage;
        private Camera stageCamera;

        public Stage2DScene(Stage stage, Camera stageCamera)
        {
            this.stage = stage;
            this.stageCamera = stageCamera;
            
            var lifeBarsItem = new LifeBarsItem(stage, stageCamera);
            this.Add(lifeBarsItem);

            var spawnedEnemiesIndicatorItem = new SpawnedEnemiesItem(this.stage, this.stageCamera);
            this.Add(spawnedEnemiesIndicatorItem);

            // Unlike the other two items, this one also gets this.Camera, the scene's own camera,
            // alongside the stage camera.
            var spentMoneyIndicatorItem = new SpentMoneyIndicatorItem(this.stage, this.stageCamera, this.Camera);
            this.Add(spentMoneyIndicatorItem);
        }
    }
}
