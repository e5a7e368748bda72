/*
 * Builds the briefing panel shown before a stage as a render item. A fixed 924x574 area is split
 * into three boxes: world and level, money/lives/waves, and briefing text with objectives. These
 * are filled with translated titles and values from the campaign's current world and level. A
 * wireframe sphere is rendered into a 128x128 render target by its own scene and render process,
 * which are registered with the current game section and shown as a textured rectangle. Each
 * update copies the StageBriefing control's visibility onto the panel and the sphere process.
 * Dispose unregisters the sphere resources and disposes them.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Quasar;
using Quasar.Elements;
using Quasar.Global;
using Quasar.Global.Layout2D;
using Quasar.GameUtils.Logic.Mode;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Meshes;
using Quasar.GameUtils.Template;
using Quasar.Render;
using PureDefense.Logic.Mode.Campaign;
using Quasar.GameUtils.Game;
using Quasar.Shaders;
using Quasar.Language;
using Quasar.Input;

namespace PureDefense.Template.Controls
{
    class StageBriefingItem:RenderItem
    {
        /// <summary>
        /// Control whose Visible flag is copied onto this item and the sphere process in DoUpdate.
        /// </summary>
        private StageBriefing briefing;
        /// <summary>
        /// Scene and process are created in the constructor, registered with the current game
        /// section and released in Dispose.
        /// </summary>
        private Scene sphereScene;
        private RenderProcess sphereProcess;
        /// <summary>
        /// Holds the sphere mesh; DoUpdate rotates it through its Transform.
        /// </summary>
        private RenderItem sphereItem;

        public StageBriefingItem(StageBriefing briefing)
        {
            this.briefing = briefing;
            // Base
            var baseLayout = new LayoutData(Vector2.Zero, new Vector2(900 + 24, 550 + 24));
            // The base area is split into a fixed 225-unit part and the rest with a 10-unit gap.
            // The first part is then halved into the top and bottom boxes.
            LayoutData top, bottom,left,right;
            GameMath.Layout2D.HorizontalFixedFloatLayout(baseLayout, 225, 10, out left,out right);
            GameMath.Layout2D.VerticalRelativeSizeLayout(left, 0.5f, 10, out top, out bottom);

            // Requires campaign persistent data: with any other type the as-cast yields null and
            // the member reads below throw.
            CampaignPersistentGameData data = GameManager.PersistentData as CampaignPersistentGameData;

            HUDRectangle topRectangle = new HUDRectangle(top);
            addMesh(topRectangle);
            HUDRectangle bottomRectangle = new HUDRectangle(bottom);
            addMesh(bottomRectangle);
            HUDRectangle detailRectangle = new HUDRectangle(right);
            addMesh(detailRectangle);

            // World and level
            GameMath.Layout2D.InsideBorderLayout(top, 20, out top);
            // The top box, shrunk by a 20-unit border, gets a 90-unit world/level strip and the
            // sphere area, 15 units apart.
            LayoutData levelInfoLayout, sphereLayout;
            GameMath.Layout2D.VerticalFixedFloatLayout(top, 90, 15, out levelInfoLayout, out sphereLayout);

            // Each call draws a frame and shrinks the layout through ref, so the text and sphere
            // below use the inner area.
            AddDetailRectangle(ref levelInfoLayout);
            AddDetailRectangle(ref sphereLayout);

            LayoutData worldLayout, levelLayout;
            GameMath.Layout2D.VerticalRelativeSizeLayout(levelInfoLayout, 0.5f, 15, out worldLayout, out levelLayout);

            TextBoxMesh worldText = CreateTitle(worldLayout, LanguageExtender.Translate("WORLD"));
            addMesh(worldText);
            TextBoxMesh levelText = CreateTitle(levelLayout, LanguageExtender.Translate("LEVEL"));
            addMesh(levelText);

            // Indices are zero-based and shown plus one, so index 0 reads "1".
            TextBoxMesh worldValue = CreateValue(worldLayout,HorizontalAlignment.Right, (data.CurrentWorld.Index + 1).ToString());
            addMesh(worldValue);
            TextBoxMesh levelValue = CreateValue(levelLayout, HorizontalAlignment.Right, (data.CurrentLevel.Index + 1).ToString());
            addMesh(levelValue);

            // Details
            GameMath.Layout2D.InsideBorderLayout(bottom, 20, out bottom);
            LayoutData moneyLayout, livesLayout, wavesLayout;
            // The bottom box is cut into three grid cells, 0 to 2, with 15-unit spacing, one each
            // for money, lives and waves.
            GameMath.Layout2D.GridLayout(bottom, 1, 3, 15, 0, out moneyLayout);
            GameMath.Layout2D.GridLayout(bottom, 1, 3, 15, 1, out livesLayout);
            GameMath.Layout2D.GridLayout(bottom, 1, 3, 15, 2, out wavesLayout);
            

            AddDetailRectangle(ref moneyLayout);
            AddDetailRectangle(ref livesLayout);
            AddDetailRectangle(ref wavesLayout);

            LayoutData moneyTitleLayout, moneyValueLayout, livesTitleLayout,livesValueLayout,wavesTitleLayout,wavesValueLayout;
            // Each detail cell is split into two cells: index 0 holds the title and index 1 the
            // value.
            GameMath.Layout2D.GridLayout(moneyLayout, 1, 2, 0, 0, out moneyTitleLayout);
            GameMath.Layout2D.GridLayout(moneyLayout, 1, 2, 0, 1, out moneyValueLayout);

            GameMath.Layout2D.GridLayout(livesLayout, 1, 2, 0, 0, out livesTitleLayout);
            GameMath.Layout2D.GridLayout(livesLayout, 1, 2, 0, 1, out livesValueLayout);

            GameMath.Layout2D.GridLayout(wavesLayout, 1, 2, 0, 0, out wavesTitleLayout);
            GameMath.Layout2D.GridLayout(wavesLayout, 1, 2, 0, 1, out wavesValueLayout);

            addMesh(CreateTitle(moneyTitleLayout, LanguageExtender.Translate("MONEY")));
            addMesh(CreateValue(moneyValueLayout,HorizontalAlignment.Left,data.CurrentLevel.InitialMoney.ToString()));
            
            addMesh(CreateTitle(livesTitleLayout, LanguageExtender.Translate("LIVES")));
            addMesh(CreateValue(livesValueLayout, HorizontalAlignment.Left, data.CurrentLevel.InitialLives.ToString()));

            addMesh(CreateTitle(wavesTitleLayout, LanguageExtender.Translate("WAVES")));
            // Shows how many waves the level has, taken from the count of its Waves collection.
            addMesh(CreateValue(wavesValueLayout, HorizontalAlignment.Left, data.CurrentLevel.Waves.Count.ToString()));

            // Medals and Objectives
            GameMath.Layout2D.InsideBorderLayout(right, 20, out right);
            LayoutData textLayout;
            // The variable left is reused here for the area below the 300-unit briefing text
            // block. The next call divides that area between the objectives list and a 45-unit
            // part for the OK prompt.
            GameMath.Layout2D.VerticalFixedFloatLayout(right, 300, 15, out textLayout, out left);
            LayoutData objectivesLayout,promptLayout;
            GameMath.Layout2D.VerticalFloatFixedLayout(left, 45, 0, out promptLayout, out objectivesLayout);
            AddDetailRectangle(ref textLayout);
            AddDetailRectangle(ref objectivesLayout);
            LayoutData briefingTitleLayout, briefingTextLayout;
            GameMath.Layout2D.VerticalFixedFloatLayout(textLayout, 32, 0, out briefingTitleLayout, out briefingTextLayout);
            addMesh(CreateTitle(briefingTitleLayout, LanguageExtender.Translate("BRIEFING")));
            addMesh(CreateValue(briefingTextLayout, HorizontalAlignment.Left, data.CurrentLevel.BriefingText));

            // The variable textLayout is reused for the five rows of the objectives list, cells 0
            // to 4: a title, one primary row, a title and two secondary rows.
            GameMath.Layout2D.GridLayout(objectivesLayout, 1, 5, 0, 0, out textLayout);
            addMesh(CreateTitle(textLayout, LanguageExtender.Translate("PRIMARY_OBJECTIVE")));

            GameMath.Layout2D.GridLayout(objectivesLayout, 1, 5, 0, 1, out textLayout);
            addMesh(CreateValue(textLayout, HorizontalAlignment.Left, '϶'.ToString() + " " + LanguageExtender.Translate("PRIMARY_OBJECTIVE_DESC")));

            GameMath.Layout2D.GridLayout(objectivesLayout, 1, 5, 0, 2, out textLayout);
            addMesh(CreateTitle(textLayout, LanguageExtender.Translate("SECONDARY_OBJECTIVES")));

            GameMath.Layout2D.GridLayout(objectivesLayout, 1, 5, 0, 3, out textLayout);
            // The translated string takes the level's lives requirement through its {0}
            // placeholder; the next row does the same with the money requirement.
            addMesh( CreateValue(textLayout, HorizontalAlignment.Left, '϶'.ToString() + " " + String.Format(LanguageExtender.Translate("SECONDARY_OBJECTIVE_1_{0}"), data.CurrentLevel.LivesMedalRequirement)));

            GameMath.Layout2D.GridLayout(objectivesLayout, 1, 5, 0, 4, out textLayout);
            addMesh( CreateValue(textLayout, HorizontalAlignment.Left, '϶'.ToString()  + " " +String.Format(LanguageExtender.Translate("SECONDARY_OBJECTIVE_2_{0}"), data.CurrentLevel.MoneyMedalRequirement)));

            TextBoxMesh pressText = new TextBoxMesh(GameTemplate.StandardFont, new TextBoxDrawProperties(HorizontalAlignment.Center,promptLayout, 0.8f, VerticalAlignment.Center),32);
            // The prompt joins the input glyph for the main menu button with the translated "OK".
            pressText.Text = InputManager.GetInputGlyph(InputManager.MenuInputCodes.MAIN) + " " + LanguageExtender.Translate("OK");
            addMesh(pressText);

            // Off-screen target that the sphere process renders into.
            RenderTarget2D sphereTarget = RenderPass2D.CreateRenderTarget(new Vector2(128));

            sphereScene = new Scene();
            // The projection's aspect ratio comes from sphereLayout, not from the square target.
            // The square texture is stretched back to that ratio when drawn, so the sphere keeps
            // its proportions.
            sphereScene.Camera = new SphereCamera(sphereLayout.size);

            // The camera is added to the scene as well as assigned as the scene's Camera.
            sphereScene.Add(sphereScene.Camera);

            Quasar.Meshes.XMesh sphere;
            sphere = new XMesh("Sphere");
            // Green wireframe look: the "Wireframe" shader with a diffuse of (0, 1, 0).
            sphere.Shader = ShaderManager.Shaders["Wireframe"];
            sphere.Diffuse = new Vector3(0, 1, 0);

            sphereItem = new RenderItem(sphere);
            sphereScene.Add(sphereItem);

            sphereProcess = new RenderProcess(sphereTarget, sphereScene);
            // Color is cleared to transparent and depth is cleared, so only the sphere shows over
            // the panel and nothing is left from an earlier frame.
            sphereProcess.FinalRenderPass.MustClearColor = true;
            sphereProcess.FinalRenderPass.BackgroundColor = Color.Transparent;

            sphereProcess.FinalRenderPass.MustClearDepth = true;

            // The scene and its process are registered with the current game section, and Dispose
            // releases them from it, so the panel must be built and disposed while that section is
            // current.
            BaseGame.Instance.CurrentGameSection.AddScene(sphereScene,false);
            BaseGame.Instance.CurrentGameSection.AddExtraRenderProcess(sphereProcess);

            // Shows the render target as a rectangle filling the sphere area.
            Sized2DRectangleMesh screen = new Sized2DRectangleMesh(sphereLayout, sphereTarget);
            
            addMesh(screen);
        }

        TextBoxMesh CreateTitle(LayoutData layout, String text)
        {
            // Titles use the HUD_Small font, left alignment and a fixed orange-yellow color, RGB
            // 255, 186, 1.
            TextBoxMesh txtMesh = new TextBoxMesh(BitmapFontManager.Fonts["HUD_Small"], new TextBoxDrawProperties(HorizontalAlignment.Left, layout),42);
            txtMesh.Text = text;
            txtMesh.Diffuse = GameMath.RGBToVector(255, 186, 1);
            return txtMesh;
        }

        TextBoxMesh CreateValue(LayoutData layout, HorizontalAlignment aligment,String text)
        {
            // Values take their alignment from the caller; the 1.2 line spacing applies when text,
            // such as the briefing, wraps onto several lines.
            TextBoxMesh txtMesh = new TextBoxMesh(BitmapFontManager.Fonts["HUD_Small"], new TextBoxDrawProperties(aligment, layout), 256);
            txtMesh.Text = text;
            txtMesh.LineSpacing = 1.2f;
            return txtMesh;
        }

        /// <summary>
        /// Draws a frame at the given layout, then shrinks the caller's layout by 10 units through
        /// ref. Call it before subdividing a layout, or the content would cover the frame.
        /// </summary>
        void AddDetailRectangle(ref LayoutData layout)
        {
            HUDDetailRectangle detail = new HUDDetailRectangle(layout);
            addMesh(detail);
            GameMath.Layout2D.InsideBorderLayout(layout, 10, out layout);
        }

        protected override void DoUpdate()
        {
            // Don't update if it's not visible. It saves some processing
            // and stops the mesh from moving while it's turning on/off
            sphereProcess.Enabled = Visible = briefing.Visible;
            if (Visible)
            {
                // The angle is total seconds times 0.25 radians, so one full turn takes about 2π /
                // 0.25 ≈ 25.1 seconds.
                sphereItem.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, Timer.DefaultTimer.TotalTimeSeconds * 0.25f);
            }
            // The base update still runs when the panel is hidden; only the rotation is skipped.
            base.DoUpdate();
        }

        public override void Dispose()
        {
            // Each resource is unregistered from the current game section, disposed and set to
            // null, so a second Dispose call skips it.
            if (sphereProcess != null)
            {
                BaseGame.Instance.CurrentGameSection.RemoveExtraRenderProcess(sphereProcess);
                sphereProcess.Dispose();
                sphereProcess = null;
            }

            if (sphereScene != null)
            {
                BaseGame.Instance.CurrentGameSection.RemoveScene(sphereScene);
                sphereScene.Dispose();
                sphereScene = null;
            }

            base.Dispose();
        }


        private class SphereCamera : Camera
        {
            public SphereCamera(Vector2 size)
                : base()
            {
                // 45° field of view with a near plane of 0.1 and a far plane of 10000. The eye is
                // at (2.7, 0, 0), looking at the origin where the sphere sits.
                projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, size.X / size.Y, 0.1f, 10000f);
                cameraTransform.Matrix = Matrix.CreateLookAt(new Vector3(2.7f, 0, 0), Vector3.Zero, Vector3.Up);
            }
        }
    }
}
