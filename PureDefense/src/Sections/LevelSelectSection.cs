using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GUI;
using Quasar.GUI.Controls.GroupControls;
using Quasar.Language;
using PureDefense.Logic.Mode.Campaign;
using PureDefense.Template.Controls;

namespace PureDefense.Sections
{
    /// <summary>
    /// The campaign's level select: the world picker, then the chosen world's levels. B from the
    /// levels goes back to the worlds, and from the worlds to the main menu.
    /// </summary>
    class LevelSelectSection : MenuSection
    {
        private WorldSelect worldSelect;
        private List<Group> levelGroups = new List<Group>();

        public LevelSelectSection()
            : base(ExtendedGameState.WorldSelect, "LevelSelect", LanguageExtender.Translate("CAMPAIGN"))
        {
            worldSelect = new WorldSelect(layout, CampaignUnlockData.Instance);
            worldSelect.OnSelect += new Action<WorldDefinition>(worldSelect_OnSelect);
            worldSelect.OnWrongSelection += new Action<WorldDefinition>(worldSelect_OnWrongSelection);
            worldSelect.OnCancel += new Action(worldSelect_OnCancel);
            layout.AddControl(worldSelect);

            // One hidden group of level buttons a world, shown when its world is chosen.
            foreach (WorldDefinition world in WorldDefinitionManager.Worlds)
            {
                Group levels = new Group(layout);
                levels.Visible = false;
                levels.OnCancel += new Func<Group, PlayerIndex, bool>(levels_OnCancel);
                foreach (LevelDefinition level in world.Levels)
                {
                    layout.AddButton(levels, level.Index.ToString(),
                        LanguageExtender.Translate("LEVEL") + " " + (level.Index + 1), OnLevel);
                }
                layout.AddControl(levels);
                levelGroups.Add(levels);
            }

            // Coming back from a stage, the picker starts on the world that was played.
            CampaignPersistentGameData data = GameManager.PersistentData as CampaignPersistentGameData;
            if (data != null)
            {
                worldSelect.CurrentIndex = data.CurrentWorld.Index;
            }
        }

        void worldSelect_OnSelect(WorldDefinition world)
        {
            worldSelect.Visible = false;
            levelGroups[world.Index].Visible = true;
            layout.ActiveControl = levelGroups[world.Index];
        }

        void worldSelect_OnWrongSelection(WorldDefinition world)
        {
            layout.ShowDialog(LanguageExtender.Translate("WORLD_LOCKED"),
                String.Format(LanguageExtender.Translate("WORLD_LOCKED_{0}"), world.RequiredMedals), DialogOptions.OK, null);
        }

        void worldSelect_OnCancel()
        {
            BaseGame.Instance.GoToMainMenu();
        }

        private bool levels_OnCancel(Group group, PlayerIndex whoPressed)
        {
            group.Visible = false;
            worldSelect.Visible = true;
            layout.ActiveControl = worldSelect;
            return true;
        }

        /// <summary>
        /// The chosen level becomes the campaign's current one, and the stage is loaded.
        /// </summary>
        private void OnLevel(Button buttonPressed, PlayerIndex whoPressed)
        {
            CampaignPersistentGameData data = new CampaignPersistentGameData();
            data.CurrentWorld = worldSelect.CurrentWorld;
            data.CurrentLevel = data.CurrentWorld.Levels[int.Parse(buttonPressed.Id)];
            GameManager.PersistentData = data;
            GameManager.GameMode = GameModes.Campaign;
            BaseGame.Instance.NextGameSectionId = ExtendedGameState.Loading;
        }
    }
}
