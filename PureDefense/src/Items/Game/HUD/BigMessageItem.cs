/*
 * Shows a large centred text warning when a boss wave is close during play. DoUpdate checks the
 * stage's wave list each frame, fills the text and calls Show, which records the start time. The
 * same DoUpdate then works out alpha and scale from the time since that start. The text fades and
 * shrinks in over the first quarter second, stays almost still, then fades and shrinks out over
 * the last quarter second.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Quasar.Elements.Items;
using Quasar.Meshes.Text;
using PureDefense.Logic.Stage;
using Quasar;
using Quasar.Global;
using Quasar.Language;

namespace PureDefense.Items.Game.HUD
{
    class BigMessageItem : RenderItem
    {
        Stage stage;

        TextMesh text;

        float lastAppearance;
        float duration;

        bool shownResult;

        public BigMessageItem(Stage stage)
        {
            //Setup Text 
            TextDrawProperties textProperties = new TextDrawProperties(new Vector2(0f, (Quasar.Elements.Cameras.Camera2D.PseudoBackBufferHeight * 0.2f)), HorizontalAlignment.Center);
            // The text is placed at 20% of the pseudo back-buffer height and centred horizontally.
            text = new TextMesh(Quasar.Meshes.Text.BitmapFontManager.Fonts["HUD_Big"], textProperties, 20, true);
            addMesh(text);

            this.stage = stage;
        }
		
		void Show(float duration)
        {
            // The start time comes from the default timer, while the boss check reads the stage
            // timer, so the fade animation runs on a different clock from the trigger.
            lastAppearance = Timer.DefaultTimer.TotalTimeSeconds;
            Visible = true;
            this.duration = duration;
        }

        protected override void DoUpdate()
        {
            #region Boss Warnings
            if (stage.StageState == StageState.Playing)
            {
                foreach (WaveDefinition def in stage.WaveManager.Waves)
                {
                    if (!def.IsBoss)
                        continue;
                    // Time is in milliseconds: it fires when a boss wave is less than
                    // 4.5 s away, or already past, and the message is hidden. It can fire again
                    // once hidden if the wave is still listed.
                    if (!Visible && def.Time - stage.Timer.TotalTime < 4500)
                    {
                        // Setting Length to 0 empties the builder, so the translated warning
                        // replaces any earlier text instead of being appended to it.
                        text.StringBuilder.Length = 0;
                        text.StringBuilder.Append("BOSS_WARNING".Translate());
                        // Once this sets Visible, the other boss waves in the loop fail the
                        // !Visible test, so Show is called at most once per frame.
                        Show(5.5f);
                    }

                }
            }

            #endregion
            if (Visible)
            {
                float timeSince = Timer.DefaultTimer.TimeSince(lastAppearance);

                if (timeSince > duration)
                    Visible = false;

                // cycle runs from 0 to 1 over the display. It goes 0 to 0.475 in the first 0.25 s,
                // 0.475 to 0.525 through the middle, and 0.525 to 1 in the last 0.25 s. With
                // duration 5.5 and timeSince 2.75, it is 0.475 + (2.5 / 5.0) * 0.05 = 0.5.
                float cycle;
                if (timeSince < 0.25f)
                {
                    cycle = timeSince / 0.25f;
                    cycle = ((float)Math.Pow(cycle, .5f)) * 0.475f;
                }
                else if (duration - timeSince < 0.25f)
                {
                    float t = (0.25f - (duration - timeSince)) / 0.25f;
                    cycle = 0.525f + (1 - (float)Math.Pow(1 - t, .5f)) * 0.475f;
                }
                else
                    cycle = 0.475f + ((timeSince - 0.25f) / (duration - 0.5f)) * 0.05f;

                // Alpha peaks at cycle 0.5 and is 0 at both ends. At cycle 0.475 it is 1 - 2 *
                // 0.025 = 0.95. Scale goes from 1.5 at the start to 0.5 at the end, passing 1.0 at
                // cycle 0.5.
                text.Alpha = GameMath.Clamp(0, 1, 1 - 2 * Math.Abs(cycle - 0.50f));
                text.Scale = GameMath.Interpolate(1.5f, 0.5f, cycle);
            }

            base.DoUpdate();
        }
    }
}
