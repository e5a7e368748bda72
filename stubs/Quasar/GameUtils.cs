// Stand-in for the Quasar engine (not the engine itself): the game loop, sections, config, game
// modes and the template.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Quasar.Audios;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Template;
using Quasar.Global;
using Quasar.GUI.Controls;
using Quasar.Input;
using Quasar.Meshes.Text;
using Quasar.Render;
using Quasar.Scenes;

namespace Quasar.GameUtils.Game
{
    public static class GameState
    {
        public const int MainMenu = 1;
    }

    public class PlatformInterface
    {
        public static PlatformInterface Instance { get; } = new PlatformInterface();

        public bool IsGuideVisible { get; internal set; }
    }

    /// <summary>
    /// The loop: frames of 1/60 s, each reading the pad, switching section when one was asked
    /// for, running the section's main loop and updating its scenes. Its input is standard input,
    /// one command a line; after each line it prints the screen when that changed.
    /// </summary>
    public abstract class BaseGame : IDisposable
    {
        private static readonly Dictionary<string, Buttons> commands = new Dictionary<string, Buttons>
        {
            { "a", Buttons.A }, { "b", Buttons.B }, { "x", Buttons.X }, { "start", Buttons.Start },
            { "up", Buttons.DPadUp }, { "down", Buttons.DPadDown }, { "left", Buttons.DPadLeft }, { "right", Buttons.DPadRight }
        };

        private bool exiting;
        private string lastScreen;

        public static BaseGame Instance { get; private set; }

        public GameSection CurrentGameSection { get; private set; }
        public GameSection NextGameSection { get; set; }
        public int NextGameSectionId { get; set; } = -1;

        protected BaseGame()
        {
            Instance = this;
            Engine.Game = this;
        }

        /// <summary>
        /// The game's own sections by id.
        /// </summary>
        protected abstract GameSection CreateSection(int id);

        public void GoToMainMenu()
        {
            NextGameSectionId = GameState.MainMenu;
        }

        public void Exit()
        {
            exiting = true;
        }

        public void Run()
        {
            Frame();
            Print();
            string line;
            while (!exiting && (line = Console.In.ReadLine()) != null)
            {
                Command(line.Trim().ToLowerInvariant());
                Print();
            }
        }

        private void Command(string line)
        {
            Gamepad pad = Gamepad.Instance(Microsoft.Xna.Framework.PlayerIndex.One);
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out int frames))
            {
                for (int i = 0; i < frames && !exiting; i++)
                    Frame();
                return;
            }
            if (commands.TryGetValue(line, out Buttons button))
                pad.Pressed.Add(button);
            else if (line == "unplug" || line == "plug")
                pad.Connected = line == "plug";
            else if (line == "guide")
                PlatformInterface.Instance.IsGuideVisible = !PlatformInterface.Instance.IsGuideVisible;
            else
            {
                Console.Out.WriteLine("? a b x start up down left right | wait N | unplug | plug | guide");
                return;
            }
            Frame();
            pad.Pressed.Clear();
            // One more frame settles what the command changed, and a section asked for is shown,
            // before the screen is printed.
            do
                Frame();
            while (!exiting && (NextGameSection != null || NextGameSectionId >= 0));
        }

        private void Frame()
        {
            Timer.DefaultTimer.Update(1f / 60f);
            if (NextGameSection != null || NextGameSectionId >= 0)
            {
                GameSection next = NextGameSection;
                int nextId = NextGameSectionId;
                NextGameSection = null;
                NextGameSectionId = -1;
                if (CurrentGameSection != null)
                    CurrentGameSection.Dispose();
                CurrentGameSection = next ?? CreateSection(nextId);
                CurrentGameSection.InitSection();
            }
            if (CurrentGameSection == null)
                return;
            CurrentGameSection.MainLoop();
            CurrentGameSection.UpdateScenes();
        }

        private void Print()
        {
            string screen = CurrentGameSection == null ? "" : string.Join(Environment.NewLine, CurrentGameSection.Draw());
            if (screen != lastScreen && !exiting)
            {
                Console.Out.WriteLine("----");
                Console.Out.WriteLine(screen);
                lastScreen = screen;
            }
        }

        public virtual void Dispose()
        {
            if (CurrentGameSection != null)
                CurrentGameSection.Dispose();
            CurrentGameSection = null;
            Engine.Dispose();
        }
    }
}

namespace Quasar.GameUtils.Sections
{
    /// <summary>
    /// A screen of the game: its scenes, the render processes that draw them and its main loop.
    /// </summary>
    public abstract class GameSection
    {
        private readonly List<Scene> scenes = new List<Scene>();
        private readonly List<RenderProcess> renderProcesses = new List<RenderProcess>();

        protected RenderPass2D mainRenderPass;

        public RenderPass2D MainRenderPass { get { return mainRenderPass; } }

        protected GameSection(int id)
        {
        }

        public void AddScene(Scene scene, bool mainScene)
        {
            scenes.Add(scene);
        }

        public void AddExtraRenderProcess(RenderProcess process)
        {
            renderProcesses.Add(process);
        }

        public void RemoveScene(Scene scene)
        {
            scenes.Remove(scene);
        }

        public void RemoveExtraRenderProcess(RenderProcess process)
        {
            renderProcesses.Remove(process);
        }

        public virtual void InitSection()
        {
            initScenes();
            initRenderProcesses();
        }

        protected virtual void initScenes()
        {
        }

        protected virtual void initRenderProcesses()
        {
        }

        public virtual void MainLoop()
        {
        }

        internal void UpdateScenes()
        {
            foreach (Scene scene in scenes.ToArray())
            {
                if (scene.Enabled)
                    scene.Update();
            }
        }

        /// <summary>
        /// The texts of the enabled scenes in the order they are drawn: the extra processes, then
        /// the main pass; a section with neither draws its scenes in the order they were added.
        /// </summary>
        internal List<string> Draw()
        {
            IEnumerable<Scene> drawn = scenes;
            if (mainRenderPass != null || renderProcesses.Count > 0)
            {
                drawn = renderProcesses.Where(process => process.Enabled).SelectMany(process => process.FinalRenderPass.Sources);
                if (mainRenderPass != null)
                    drawn = drawn.Concat(mainRenderPass.Sources);
            }
            List<string> screen = new List<string>();
            foreach (Scene scene in drawn.Where(scene => scene.Enabled).Distinct())
                scene.Draw(screen);
            return screen;
        }

        public virtual void Dispose()
        {
            scenes.Clear();
            renderProcesses.Clear();
        }
    }

    /// <summary>
    /// Pages of help: left and right turn them, B goes back to the section it came from.
    /// </summary>
    public class HowToPlaySection : GameSection
    {
        public class Pages : List<KeyValuePair<string, string>>
        {
            public void AddItem(string text, string tag)
            {
                Add(new KeyValuePair<string, string>(tag, text));
            }
        }

        private readonly int previousSectionId;
        private readonly Scene2D scene = new Scene2D();
        private readonly RenderItem pageItem = new RenderItem();
        private readonly TextMesh pageText, pageNumber;
        private int page;

        protected Pages howToPlay = new Pages();

        /// <summary>
        /// The section takes no id of its own: the game maps its id to it.
        /// </summary>
        public HowToPlaySection(int previousSectionId, GameTemplate template)
            : base(-1)
        {
            this.previousSectionId = previousSectionId;
            pageNumber = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(HorizontalAlignment.Center), 16);
            pageText = new TextMesh(GameTemplate.StandardFont, new TextDrawProperties(HorizontalAlignment.Left), 256);
            pageItem.addMesh(pageNumber);
            pageItem.addMesh(pageText);
            scene.Add(pageItem);
            AddScene(scene, false);
        }

        /// <summary>
        /// Shows the current page: its text, its number and the picture its tag names.
        /// </summary>
        protected virtual void OnChange(bool playSound)
        {
            if (playSound)
                GameTemplate.InteractionAudio.Start();
            pageNumber.Text = "< " + (page + 1) + "/" + howToPlay.Count + " >";
            pageText.Text = howToPlay[page].Value;
            pageItem.Mesh.Texture = Textures.TextureManager.Textures["HowToPlay/" + howToPlay[page].Key];
        }

        public override void MainLoop()
        {
            if (InputManager.MenuLeftRepeat() && page > 0)
            {
                page--;
                OnChange(true);
            }
            else if (InputManager.MenuRightRepeat() && page < howToPlay.Count - 1)
            {
                page++;
                OnChange(true);
            }
            else if (InputManager.MenuCancel())
            {
                Game.BaseGame.Instance.NextGameSectionId = previousSectionId;
            }
        }
    }
}

namespace Quasar.GameUtils.Config
{
    public class ConfigParameter
    {
        public string Key { get; }

        protected ConfigParameter(string key)
        {
            Key = key;
        }

        public static ConfigParameter<int> CreateIntParameter(string key, int value)
        {
            return new ConfigParameter<int>(key, value);
        }
    }

    public class ConfigParameter<T> : ConfigParameter
    {
        public T Value { get; set; }

        internal ConfigParameter(string key, T value)
            : base(key)
        {
            Value = value;
        }
    }

    /// <summary>
    /// A titled set of settings; Gather reads them from the game, Apply puts them in force.
    /// </summary>
    public abstract class ConfigSection
    {
        private readonly Dictionary<string, ConfigParameter> items = new Dictionary<string, ConfigParameter>();

        protected ConfigSection(string title)
        {
        }

        public void AddItem(ConfigParameter item)
        {
            items[item.Key] = item;
        }

        public ConfigParameter<T> GetItem<T>(string key)
        {
            return (ConfigParameter<T>)items[key];
        }

        protected abstract void Gather();

        public virtual void Apply()
        {
        }
    }
}

namespace Quasar.GameUtils.Logic.Mode
{
    public delegate void GameEventHandler(GameData data);

    public class GameData
    {
    }

    public class PersistentData
    {
    }

    public enum GameModes
    {
        Campaign = 0
    }

    /// <summary>
    /// A game being played: it holds and updates its stage.
    /// </summary>
    public abstract class Game
    {
        public event GameEventHandler OnStageFinished;

        public abstract object Stage { get; }

        public abstract void Update();

        public abstract void FinishStage();

        protected void StageFinished(GameData data)
        {
            if (OnStageFinished != null)
                OnStageFinished(data);
        }
    }

    public static class GameManager
    {
        public static Game CurrentGame { get; set; }
        public static PersistentData PersistentData { get; set; }
        public static GameModes GameMode { get; set; }
    }
}

namespace Quasar.GameUtils.Template
{
    /// <summary>
    /// The look of the menus: the interaction sound, the standard font and the items that draw the
    /// game's own controls.
    /// </summary>
    public class GameTemplate
    {
        public static SimpleAudio InteractionAudio { get; } = new SimpleAudio(SoundEffectManager.SoundEffects["Interaction"]);
        public static BitmapFont StandardFont { get { return BitmapFontManager.Fonts["Standard"]; } }

        public virtual RenderItem CreateControlItem(InteractiveControl control)
        {
            return null;
        }
    }
}
