/*
 * Game section that runs one stage. It builds the pause menu; the gameplay, 2D, HUD, upgrade and
 * pause-layout scenes; and a render chain that feeds the antialiased stage render through fake
 * depth of field and blur into a final post-process. InitScenes must run before
 * InitRenderProcesses, because the render setup reads stageScene, stage2DScene, HUDScene and
 * layoutScene. Each MainLoop updates the game, eases the blur with playability, and pauses on the
 * Start button, a disconnected gamepad or the platform guide, resuming by itself when a
 * guide-caused pause ends. Saving is off while the section lives and is turned back on in Dispose.
 */
using System;
using Quasar;
using Quasar.GUI;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Effects;
using Quasar.Render;
using Quasar.Render.Sorters;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Quasar.GUI.Controls;
using Quasar.GameUtils.Template;
using Quasar.Scenes;
using PureDefense.Logic.Stage;
using PureDefense.Template;
using PureDefense.Template.Controls;
using static PureDefense.Logic.Stage.Turret;
using Quasar.Textures;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Storage;
using PureDefense.Scenes;
using Quasar.Input;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Render;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GameUtils.Audio;
using Quasar.Scenes.Overlays;
using Quasar.Particles;
using Quasar.Language;
using Quasar.Global;

namespace PureDefense.Sections
{
    internal class StageSection : GameSection
    {
        private StageScene stageScene;
        private Stage2DScene stage2DScene;
        private HUDScene HUDScene;
        private Scene layoutScene;
        private Scene upgradeScene;
        private Stage stage;
        private Layout pauseLayout;
        private UpgradeLayout upgradeLayout;
        private FinalScene finalPP;
        private Group pauseGroup;

        private RenderPass2D sceneRenderPass;
        private BlurRenderProcess blurRenderProcess;

        private bool trialCausedPause;
        private bool guideCausedPause;

        public StageSection(Stage stage)
            : base(ExtendedGameState.Playing)
        {
            StorageManager.Instance.SaveEnabled = false; // Disable savings on stages

            // Dispose removes this handler by building an equal delegate. That works because
            // delegates to the same instance method compare equal.
            GameManager.CurrentGame.OnStageFinished+=new GameEventHandler(this.OnStageFinished);

            this.stage = stage;

            pauseLayout = new Layout("Pause", LanguageExtender.Translate("PAUSE_TITLE"), ExtendedGameTemplate.Template);
            pauseGroup = new Group(pauseLayout);
            pauseGroup.SetId("MainMenuGroup");
            // Cancel on the group, cancel on the layout and the Resume button all reach Resume,
            // through OnResume overloads that match each event's delegate type.
            pauseGroup.OnCancel += OnResume;

            Quasar.GUI.Controls.GroupControls.Button button = pauseLayout.AddButton(pauseGroup, "Resume", LanguageExtender.Translate("RESUME_GAME"), OnResume);
            pauseLayout.AddButton(pauseGroup, "Retry", LanguageExtender.Translate("RETRY_GAME"), OnRetry);
            pauseLayout.AddButton(pauseGroup, "Exit", LanguageExtender.Translate("EXIT"), OnExit);
            pauseLayout.AddControl(pauseGroup);
            // The Resume button starts with focus.
            pauseGroup.ActiveControl = button;

            ButtonInstructions instructions = new ButtonInstructions(pauseLayout);
            instructions.AddInstructions(Quasar.Input.InputManager.MenuInputCodes.OK, LanguageExtender.Translate("OK"));
            instructions.AddInstructions(Quasar.Input.InputManager.MenuInputCodes.CANCEL, LanguageExtender.Translate("BACK"));
            pauseLayout.AddControl(instructions);

            pauseLayout.OnCancel += OnResume;

            // When the stage ends, the music stops and the results section is queued next.
            stage.OnGameFinished += stage_OnGameFinished;
        }
        
        void stage_OnGameFinished(Stage obj)
        {
            XACTJukebox.Instance.Stop();
            BaseGame.Instance.NextGameSection = new ResultsSection();
        }

        private bool OnResume(Group group, PlayerIndex whoPressed)
        {
            Resume();
            return true;
        }

        /// <summary>
        /// A pause flagged as trial-caused stays in effect while the platform guide is visible.
        /// Otherwise the flag is cleared, the forced input index is released, and the stage
        /// resumes.
        /// </summary>
        private void Resume()
        {
            if (this.trialCausedPause)
            {
                if (PlatformInterface.Instance.IsGuideVisible)
                {
                    // Keep paused
                    return;
                }
            }

            trialCausedPause = false;

            InputManager.ClearForcedPlayerIndex();
            stage.Resume();
        }

        private void Retry()
        {

            // Retrying reloads the stage by going back through the loading state.
            BaseGame.Instance.NextGameSectionId = ExtendedGameState.Loading;
        }

        private bool OnResume(Layout layout, PlayerIndex whoPressed)
        {
            Resume();
            return true;
        }

        private void OnResume(Quasar.GUI.Controls.GroupControls.Button buttonPressed, PlayerIndex whoPressed)
        {
            Resume();
        }

        private void OnRetry(Quasar.GUI.Controls.GroupControls.Button buttonPressed, PlayerIndex whoPressed)
        {
            Retry();
        }

        public override void InitSection()
        {
            base.InitSection();
        }

        /// <summary>
        /// The 2D scene shares the gameplay Camera, while the HUD is given the separate GameCamera
        /// property.
        /// </summary>
        public void InitScenes()
        {
            // Gameplay scene
            stageScene = new StageScene(stage);
            AddScene(stageScene, true);

            // Stage 2D scene
            stage2DScene = new Stage2DScene(stage, stageScene.Camera);
            AddScene(stage2DScene, false);

            // HUD
            HUDScene = new HUDScene(stage);
            HUDScene.StageCamera = stageScene.GameCamera;
            AddScene(HUDScene, false);

            // Scene for pause menu, etc.
            layoutScene = new LayoutScene(pauseLayout);
            AddScene(layoutScene, false);
        }

        /// <summary>
        /// Public entry for the render setup. The initScenes override is empty, so the scenes come
        /// only from InitScenes.
        /// </summary>
        public void InitRenderProcesses()
        {
            initRenderProcesses();
        }

        protected override void initScenes()
        {
        }

        protected override void initRenderProcesses()
        {

            // Upgrade layout
            upgradeLayout = new UpgradeLayout(stage);
            upgradeScene = new LayoutScene(upgradeLayout);
            AddScene(upgradeScene, false);

            // Reuses the game's shared antialias pass. It is cleared first to drop sources left
            // from earlier use, and cleared again in Dispose.
            this.sceneRenderPass = PureDefenseGame.AntialiasPass;
            sceneRenderPass.Clear();
            sceneRenderPass.MustClearColor = true;
            sceneRenderPass.BackgroundColor = Color.Gray;
            sceneRenderPass.MustClearDepth = true;
            sceneRenderPass.addSource(stageScene);
            AddExtraRenderProcess(new RenderProcess(sceneRenderPass));

            // Fake depth of field
            FakeDOFRenderProcess fDofRenderProcess = new FakeDOFRenderProcess(sceneRenderPass.RenderTarget);
            fDofRenderProcess.SetRenderTarget(RenderPass2D.CreateRenderTarget(), true);
            fDofRenderProcess.BaseDistance = new Vector2(0.25f);
            fDofRenderProcess.Aperture = new Vector2(2.0f);
            fDofRenderProcess.addSource(stage2DScene);
            AddExtraRenderProcess(fDofRenderProcess);

            // Blurred post process
            blurRenderProcess = new BlurRenderProcess(fDofRenderProcess.RenderTarget);
            blurRenderProcess.SetRenderTarget(RenderPass2D.CreateRenderTarget(), true);
            AddExtraRenderProcess(blurRenderProcess);

            // Final post process
            finalPP = new FinalScene(stageScene.Camera, blurRenderProcess.RenderTarget, stage);
            AddScene(finalPP, false);

            // The main pass takes its sources in this order: final post-process, HUD, upgrade
            // menu, pause menu, each with SimpleSorter.
            mainRenderPass = new RenderPass2D(false);

            MainRenderPass.addSource(finalPP, SimpleSorter.Instance);

            MainRenderPass.addSource(HUDScene, SimpleSorter.Instance);

            MainRenderPass.addSource(upgradeScene, SimpleSorter.Instance);

            MainRenderPass.addSource(layoutScene, SimpleSorter.Instance);
        }

        private void OnExit(Quasar.GUI.Controls.GroupControls.Button buttonPressed, PlayerIndex whoPressed)
        {
            pauseLayout.ShowDialog(LanguageExtender.Translate("EXIT"), 
                LanguageExtender.Translate("EXIT_STAGE_PROMPT"), DialogOptions.OKCancel, OnExitConfirm);
        }

        /// <summary>
        /// Only OK exits; cancelling the dialog leaves the pause menu open.
        /// </summary>
        private void OnExitConfirm(DialogResult result, PlayerIndex whoPressed)
        {
            if (result == DialogResult.OK)
            {
                ForceExit();
            }
        }

        /// <summary>
        /// Releases forced input and finishes the stage in the game manager before choosing where
        /// to go next.
        /// </summary>
        private void ForceExit()
        {
            InputManager.ClearForcedPlayerIndex();
            GameManager.CurrentGame.FinishStage();
            Finish(HUDScene.EFinishAction.Exit);
        }

        /// <summary>
        /// The music stops only when the finished event carries data.
        /// </summary>
        private void OnStageFinished(GameData data)
        {
            if (data != null)
            {
                XACTJukebox.Instance.Stop();
            }
        }

        /// <summary>
        /// Retry reloads through the loading state, NextLevel does nothing here, and Exit goes to
        /// level select in campaign mode and to the main menu otherwise. ForceExit always passes
        /// Exit.
        /// </summary>
        private void Finish(HUDScene.EFinishAction action)
        {
            switch (action)
            {
                case HUDScene.EFinishAction.Retry:
                    ((BaseGame)Engine.Game).NextGameSectionId = ExtendedGameState.Loading;
                    break;

                case HUDScene.EFinishAction.NextLevel:
                    break;

                case HUDScene.EFinishAction.Exit:
                    if (GameManager.GameMode == GameModes.Campaign)
                    {
                        BaseGame.Instance.NextGameSection = new LevelSelectSection();
                    }
                    else
                    {
                        BaseGame.Instance.GoToMainMenu();
                    }
                    break;
                
            }
        }

        public override void MainLoop()
        {
            // Update the current game
            GameManager.CurrentGame.Update();

            // The HUD is disabled whenever the stage is paused.
            HUDScene.Enabled = !stage.IsPaused;

            // Update post process
            blurRenderProcess.Blur = GameMath.Damping(blurRenderProcess.Blur, stage.IsInPlayableState ? 0.0f : 2.0f, 0.95f);

            Player player = null;

            switch (stage.StageState)
            {
                // While paused, music plays at half volume. If the guide caused the pause and has
                // now closed, play resumes automatically; otherwise the pause menu takes input.
                case StageState.Paused:

                    XACTJukebox.Instance.Volume = 0.5f;

                    if (guideCausedPause &&
                        !PlatformInterface.Instance.IsGuideVisible) // Was our guide visible and is it gone?
                    {
                        guideCausedPause = false;
                        Resume(); // Get out of pause state
                    }
                    else
                    {
                        pauseLayout.Update();
                    }
                    break;

                default:

                    XACTJukebox.Instance.Volume = 1.0f;

                    player = stage.Player;

                    // A disconnected pad pauses without the guide flag, so reconnecting does not
                    // resume on its own; the player must use the pause menu.
                    if (!Gamepad.Instance(player.Owner).Connected)
                    {
                        guideCausedPause = false;
                        stage.Pause();
                    }
                    
                    if (InputManager.MenuStart(player.Owner))
                    {
                        guideCausedPause = false;
                        // Start also forces menu input to this player's index until Resume or
                        // ForceExit clears it.
                        InputManager.SetForcedPlayerIndex(player.Owner);
                        stage.Pause();
                    }

                    // The upgrade layout is updated only while the stage is not paused.
                    upgradeLayout.Update();

                    // Checked last, so if the guide appears in the same frame as Start or a
                    // disconnect, guideCausedPause ends up true and the pause lifts once the guide
                    // closes.
                    if (PlatformInterface.Instance.IsGuideVisible)
                    {
                        guideCausedPause = true;
                        stage.Pause();
                    }
                    break;
            }

            // Evaluated after this frame's pause changes, so the pause menu scene is enabled
            // exactly while the stage is paused.
            layoutScene.Enabled = stage.IsPaused;
        }

        public override void Dispose()
        {
            // Restoring the volume and stopping the music undo the pause-time halving.
            StorageManager.Instance.SaveEnabled = true; // Enable savings
            XACTJukebox.Instance.Volume = 1.0f;
            XACTJukebox.Instance.Stop();

            if (GameManager.CurrentGame != null)
            {
                GameManager.CurrentGame.OnStageFinished -= new GameEventHandler(this.OnStageFinished);
            }
            
            if (stageScene != null) stageScene.Dispose();
            stageScene = null;

            if (HUDScene != null) HUDScene.Dispose();

            PureDefenseGame.AntialiasPass.Clear();

            HUDScene = null;
            stage = null;
            base.Dispose();

            // Collecting, waiting for finalizers, then collecting again also reclaims objects
            // released by finalizers.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
