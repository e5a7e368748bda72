/*
 * Non-clickable menu control that steps through campaign worlds with left and right input. It
 * reports changes, selections, attempts on locked worlds and cancel through events. It keeps only
 * a current index into WorldDefinitionManager.Worlds, held within the list by the step logic. It
 * answers medal and availability queries from the supplied unlock data and each world's
 * definition. All input is ignored while Enabled is false.
 */
using System;
using System.Linq;
using Quasar.GUI;
using Quasar.GameUtils.Template;
using Quasar.GUI.Controls;
using Microsoft.Xna.Framework;
using Quasar.Input;
using Quasar.Global;
using PureDefense.Logic.Mode.Campaign;
using Quasar.Particles;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using Quasar.Render;

namespace PureDefense.Template.Controls
{
    class WorldSelect : InteractiveControl
    {
        public const string Type = "WorldSelect";
        public override string ControlType
        {
            get { return Type; }
        }

        /// <summary>
        /// Always false, so pointer clicks never interact with this control.
        /// </summary>
        public override bool CheckClick(ClickType type, Vector2 position)
        {
            return false;
        }

        public event Action<WorldDefinition> OnChange;
        public event Action<WorldDefinition> OnSelect;
        public event Action OnCancel;
        public event Action<WorldDefinition> OnWrongSelection;

        private int worldIndex = 0;
        private CampaignUnlockData unlockData;

        public int WorldObtainedMedals(int index)
        {
            return unlockData.GetWorldData(index).UnlockedMedals;
        }

        public int WorldTotalMedals(int index)
        {
            // Three medals per level: a world with 5 levels has 15 possible medals.
            return WorldDefinitionManager.GetWorld(index).Levels.Count * 3;
        }

        public bool IsWorldAvailable(int index)
        {
            // A world opens once the total medals reach its requirement. With 12 medals and a
            // requirement of 12, it is available.
            return unlockData.TotalMedals >= WorldDefinitionManager.GetWorld(index).RequiredMedals;
        }

        public int WorldRequiredMedals(int index)
        {
            return WorldDefinitionManager.GetWorld(index).RequiredMedals;
        }

        public int TotalMedals
        {
            get { return unlockData.TotalMedals; }
        }

        public WorldDefinition CurrentWorld
        {
            get { return WorldDefinitionManager.Worlds[worldIndex]; }
        }

        /// <summary>
        /// The setter does no range check, and CurrentWorld indexes Worlds directly with this
        /// value.
        /// </summary>
        public int CurrentIndex
        {
            get { return worldIndex;}
            set { worldIndex = value; }
        }

        public int WorldCount
        {
            get { return WorldDefinitionManager.Worlds.Count; }
        }

        public WorldSelect(Layout layout, CampaignUnlockData unlockData)
            : base(layout)
        {
            this.unlockData = unlockData;
        }

        private bool enabled = true;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public override void Update()
        {
            if (enabled)
            {
                // Left and right each move one step and can both fire in the same update. These
                // moves keep the index between 0 and WorldCount - 1, and OnChange fires only when
                // the index actually moves.
                if (InputManager.MenuLeftRepeat() && worldIndex > 0)
                {
                    worldIndex--;
                    if (OnChange != null)
                        OnChange(CurrentWorld);
                }

                if (InputManager.MenuRightRepeat() && worldIndex < WorldCount - 1)
                {
                    worldIndex++;
                    if (OnChange != null)
                        OnChange(CurrentWorld);
                }

                if (InputManager.MenuInteract())
                {
                    // Availability is looked up by the world's own Index property, not by the list
                    // position worldIndex. A locked world raises OnWrongSelection instead of
                    // OnSelect.
                    if (IsWorldAvailable(CurrentWorld.Index))
                    {
                        if (OnSelect != null)
                            OnSelect(CurrentWorld);
                    }
                    else 
                    {
                        if (OnWrongSelection != null)
                            OnWrongSelection(CurrentWorld);
                    }
                }

                // Cancel is checked even in an update where a selection also fired.
                if (InputManager.MenuCancel())
                {
                    if (OnCancel != null)
                    {
                        OnCancel();
                    }
                }
            }
        }
    }
}
