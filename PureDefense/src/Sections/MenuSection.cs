using Quasar.GameUtils.Sections;
using Quasar.GUI;
using Quasar.Scenes.Overlays;
using PureDefense.Scenes;
using PureDefense.Template;

namespace PureDefense.Sections
{
    /// <summary>
    /// A menu screen: one layout over the menu background, updated every frame.
    /// </summary>
    abstract class MenuSection : GameSection
    {
        protected Layout layout;

        protected MenuSection(int id, string name, string title)
            : base(id)
        {
            layout = new Layout(name, title, ExtendedGameTemplate.Template);
        }

        /// <summary>
        /// The layout's scene is built here, once the section is current and its controls exist,
        /// because some control items read the section and the game they are shown in.
        /// </summary>
        protected override void initScenes()
        {
            AddScene(BGScene.Instance, false);
            AddScene(new LayoutScene(layout), false);
        }

        public override void MainLoop()
        {
            layout.Update();
        }
    }
}
