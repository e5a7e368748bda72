using Microsoft.Xna.Framework;
using Quasar.Elements;
using Quasar.Elements.Cameras;
using Quasar.Scenes;
using PureDefense.Items.Game.HUD;
using PureDefense.Logic.Stage;

namespace PureDefense.Scenes
{
    /// <summary>
    /// The stage's HUD over the pseudo back buffer: the money counter in the top-left corner and
    /// the big centred messages.
    /// </summary>
    class HUDScene : Scene2D
    {
        public enum EFinishAction { Retry, NextLevel, Exit }

        private Camera stageCamera;

        public Camera StageCamera
        {
            get { return stageCamera; }
            set { stageCamera = value; }
        }

        public HUDScene(Stage stage)
        {
            MoneyItem moneyItem = new MoneyItem(stage);
            // The origin is the screen's centre and Y grows upward; 40 units from the corner.
            moneyItem.Transform.Translation = new Vector3(
                moneyItem.Size.X / 2 + 40 - Camera2D.PseudoBackBufferWidth / 2,
                Camera2D.PseudoBackBufferHeight / 2 - 40 - moneyItem.Size.Y / 2, 0);
            Add(moneyItem);

            Add(new BigMessageItem(stage));
        }
    }
}
