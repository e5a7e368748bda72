/*
 * GUI layout that shows a turret-purchase wheel and a stage briefing when stage and player events
 * ask for them. Both controls start hidden. The handlers toggle their visibility and hand input
 * focus (ActiveControl) to whichever one is shown, clearing focus when it is hidden. The wheel is
 * refilled each time it opens with the turret types the level allows. Closing it returns the
 * chosen type, or TurretTypes.Count when nothing is selected. A static helper maps turret types to
 * the HUD icon texture paths the wheel displays.
 */
using System;
using Quasar.GUI;
using PureDefense.Logic.Stage;
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Logic.Mode;
using PureDefense.Logic.Mode.Campaign;
using static PureDefense.Logic.Stage.Turret;
using PureDefense.Template;
using PureDefense.Template.Controls;
using PureDefense.Logic;
using Quasar.Textures;
using Quasar.Global;
using Quasar.Input;
using Quasar.GameUtils.Template;
using Quasar.Render;
using Quasar.GUI.Controls;
using Microsoft.Xna.Framework.Graphics;

namespace PureDefense.Scenes
{
    class UpgradeLayout : Layout
    {
        private Stage stage;
        private UpgradeWheel upgradeWheel;
        private StageBriefing briefing;

        public UpgradeLayout(Stage stage)
            : base("Layout", "", ExtendedGameTemplate.Template)
        {
            this.stage = stage;

            upgradeWheel = new UpgradeWheel(this);
            upgradeWheel.Visible = false;
            AddControl(upgradeWheel);

            briefing = new StageBriefing(this);
            briefing.Visible = false;
            briefing.OnInteract += new Action(briefing_OnInteract);
            AddControl(briefing);

            // Nothing holds focus until one of the stage events shows a control.
            ActiveControl = null;

            stage.Player.OnShowTurretPurchaseScreen += new Action(stage_OnShowTurretPurchaseScreen);
            // The hide handler is a Func, so the player gets the selected turret type back from
            // this layout.
            stage.Player.OnHideTurretPurchaseScreen += new Func<TurretTypes>(Player_OnHideTurretPurchaseScreen);
            stage.OnShowBriefing += new Action(stage_OnShowMessage);
        }

        /// <summary>
        /// Tells the stage the message was accepted before hiding the briefing and dropping focus.
        /// </summary>
        void briefing_OnInteract()
        {
            stage.MessageAccepted();
            this.briefing.Visible = false;
            this.ActiveControl = null;
        }

        void stage_OnShowMessage()
        {
            this.briefing.Visible = true;
            this.ActiveControl = this.briefing;
        }

        void stage_OnShowTurretPurchaseScreen()
        {
            // Cleared first so repeated openings do not pile up options. Each option id is the
            // enum's integer value, which the hide handler casts back to a TurretTypes.
            upgradeWheel.ClearOptions();
            for (int i = 0; i < (int)TurretTypes.Count; ++i)
            {
                if (stage.LevelDefinition.IsTurretAvailable((TurretTypes)i))
                {
                    UpgradeWheel.Option option = new UpgradeWheel.Option();
                    option.Description = Turret.GetTurretTypeDescription((TurretTypes)i);
                    option.Title = Turret.GetTurretTypeTitle((TurretTypes)i);
                    option.Price = GameGlobals.TurretPrice((TurretTypes)i);
                    // A type missing from GetTurretTypeTexturePath's switch yields an empty path
                    // for this lookup.
                    option.Texture = TextureManager.Textures[GetTurretTypeTexturePath((TurretTypes)i)];
                    upgradeWheel.AddOption(i, option);
                }
            }

            this.ActiveControl = upgradeWheel;
            upgradeWheel.Visible = true;

            GameTemplate.InteractionAudio.Start();
        }

        TurretTypes Player_OnHideTurretPurchaseScreen()
        {
            this.upgradeWheel.Visible = false;
            this.ActiveControl = null;

            GameTemplate.InteractionAudio.Start();

            // A selection of -1 means no choice. Count is returned instead because it lies past
            // every real turret type.
            if (upgradeWheel.SelectedOption != -1)
            {
                return (TurretTypes)upgradeWheel.SelectedOption;
            }

            return TurretTypes.Count;
        }

        /// <summary>
        /// Any value not listed, such as Count, falls through to an empty string.
        /// </summary>
        public static string GetTurretTypeTexturePath(TurretTypes turretType)
        {
            switch (turretType)
            {
                case TurretTypes.Energy:
                    return "HUD/Icons/SolarPlant";
                    

                case TurretTypes.AntiAir:
                    return "HUD/Icons/AATurret";
                    

                case TurretTypes.Artillery:
                    return "HUD/Icons/Artillery";
                    

                case TurretTypes.Standard:
                    return "HUD/Icons/BasicTurret";
                    

                case TurretTypes.Cannon:
                    return "HUD/Icons/Cannon";
                    

                case TurretTypes.Freeze:
                    return "HUD/Icons/FreezeGun";
                    

                case TurretTypes.Gatling:
                    return "HUD/Icons/Gatling";
                   

                case TurretTypes.Radar:
                    return "HUD/Icons/Radar";
                    
            }

            return "";
        }
    }
}
