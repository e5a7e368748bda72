/*
 * Builds the end-of-stage results panel as a render item. It frames a 728x398 area and splits the
 * inner part into a 120-unit statistics box and a detailed box. The statistics box shows the
 * translated outcome, victory or defeat, and a row of three medal glyphs. The detailed box lists
 * the primary and secondary objectives, each with a met or unmet glyph. Values come from the
 * current game's Stage and the campaign's current level, and the text meshes are placed by offsets
 * from layout corners.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.Elements;
using Quasar.Global;
using Quasar.Global.Layout2D;
using Quasar.GameUtils.Logic.Mode;
using Quasar.Meshes;
using Quasar.Meshes.Text;
using Quasar.GameUtils.Meshes;
using PureDefense.Logic.Mode.Campaign;
using PureDefense.Logic.Stage;
using Quasar.Language;

namespace PureDefense.Template.Controls
{
    class StageResultsItem : RenderItem
    {
        private StageResults results;

        public StageResultsItem(StageResults results)
        {
            this.results = results;
            // Base
            var baseLayout = new LayoutData(Vector2.Zero, new Vector2(680 + 24 * 2, 350 + 24 * 2));
            LayoutData current;
            GameMath.Layout2D.InsideBorderLayout(baseLayout, 20, out current);

            LayoutData statistics, detailed;
            // The inner area gets a 120-unit statistics box and, 20 units below it, the detailed
            // box.
            GameMath.Layout2D.VerticalFixedFloatLayout(current, 120, 20, out statistics, out detailed);

            // Requires the current game's stage to be a Stage, and the persistent data read below
            // to be campaign data; with other types the as-casts yield null and the member reads
            // throw.
            Stage stage = GameManager.CurrentGame.Stage as Stage;

            HUDRectangle baseRectangle = new HUDRectangle(baseLayout);
            addMesh(baseRectangle);

            HUDDetailRectangle statisticsRectangle = new HUDDetailRectangle(statistics);
            addMesh(statisticsRectangle);

            HUDDetailRectangle detailedRectangle = new HUDDetailRectangle(detailed);
            addMesh(detailedRectangle);

            GameMath.Layout2D.InsideBorderLayout(statistics, 20, out current);
            // STATISTICS
            BitmapFont font = BitmapFontManager.Fonts["HUD_Small"];
            BitmapFont bigFont = BitmapFontManager.Fonts["HUD_Big"];

            TextMesh outcomeText = new TextMesh(font, new TextDrawProperties(HorizontalAlignment.Left), 30);
            outcomeText.Text = LanguageExtender.Translate("BATTLE_OUTCOME");
            outcomeText.Offset = current.TopLeft;
            outcomeText.Diffuse = new Vector3(1, 1, 0);
            addMesh(outcomeText);

            TextMesh resultText = new TextMesh(bigFont, new TextDrawProperties(HorizontalAlignment.Left), 10);
            if (stage.WonLevel)
            {
                resultText.Text = LanguageExtender.Translate("VICTORY");
                resultText.Diffuse = Vector3.UnitY;
            }
            else
            {
                resultText.Text = LanguageExtender.Translate("DEFEAT");
                resultText.Diffuse = Vector3.UnitX;
            }
            // The result is anchored to the bottom-left corner and raised by 0.4 of the big font's
            // line height. Positive y moves up here, as the objective rows below step down with
            // negative offsets.
            resultText.Offset = current.BottomLeft + new Vector2(0, bigFont.FontInfo.LineHeight*0.4f);

            CampaignPersistentGameData data = GameManager.PersistentData as CampaignPersistentGameData;
            Int32 medalsWon = 0;
            // Medals are counted only on a win: one for winning, plus one for meeting the lives
            // requirement and one for meeting the money requirement. For example, a win with
            // enough lives but too little money gives 2, and a defeat always gives 0.
            if (stage.WonLevel)
            {
                // IF we Won on this battle, add medals
                medalsWon = 1;

                if (stage.Player.Lives >= data.CurrentLevel.LivesMedalRequirement)
                    medalsWon += 1;

                if (stage.Player.Money >= data.CurrentLevel.MoneyMedalRequirement)
                    medalsWon += 1;
            }

            TextMesh medalsText = new TextMesh(bigFont, new TextDrawProperties(HorizontalAlignment.Right), 4, true);
            Int32 i;
            // Always appends three glyphs: the first for each medal won and the second for the
            // rest. With medalsWon = 2 the row is first, first, second.
            for (i = 0; i < 3; i++)
            {
                if (i < medalsWon)
                {
                    medalsText.StringBuilder.Append('ϫ');
                }
                else
                {
                    medalsText.StringBuilder.Append('Ϭ');
                }
            }

            // Right-aligned at the box's right edge and raised by 0.1 line height.
            medalsText.Offset = current.Right + new Vector2(0, bigFont.FontInfo.LineHeight*0.1f);
            addMesh(medalsText);

            // DETAILED STATISTICS
            GameMath.Layout2D.InsideBorderLayout(detailed, 20, out current);

            TextMesh objetiveTitleText = new TextMesh(font, new TextDrawProperties(HorizontalAlignment.Left), 30);
            objetiveTitleText.Diffuse = new Vector3(1, 1, 0);
            objetiveTitleText.Offset = current.TopLeft;
            objetiveTitleText.Text = LanguageExtender.Translate("PRIMARY_OBJECTIVE");
            addMesh(objetiveTitleText);

            TextMesh objetiveText = new TextMesh(font, new TextDrawProperties(HorizontalAlignment.Left), 30);
            // Rows are spaced 0.9 line heights apart: row n sits at -0.9 × n × LineHeight below
            // the top-left corner.
            objetiveText.Offset = current.TopLeft + new Vector2(0, -font.FontInfo.LineHeight * 0.9f);
            // The primary objective's glyph depends only on whether the level was won.
            objetiveText.Text = (stage.WonLevel ? 'Ϸ' : 'ϸ') + " " + LanguageExtender.Translate("PRIMARY_OBJECTIVE_DESC");
            addMesh(objetiveText);

            TextMesh objetivesTitleText = new TextMesh(font, new TextDrawProperties(HorizontalAlignment.Left), 30);
            objetivesTitleText.Diffuse = new Vector3(1, 1, 0);
            objetivesTitleText.Offset = current.TopLeft + new Vector2(0, -font.FontInfo.LineHeight * 0.9f * 2);
            objetivesTitleText.Text = LanguageExtender.Translate("SECONDARY_OBJECTIVES");
            addMesh(objetivesTitleText);

            TextMesh objetives1Text = new TextMesh(font, new TextDrawProperties(HorizontalAlignment.Left), 30);
            objetives1Text.Offset = current.TopLeft + new Vector2(0, -font.FontInfo.LineHeight * 0.9f * 3);
            // These glyphs repeat the comparisons used in the medal count, but without the
            // WonLevel check, so they can show a requirement as met after a defeat.
            objetives1Text.Text = (stage.Player.Lives >= data.CurrentLevel.LivesMedalRequirement? 'Ϸ' : 'ϸ') + " " +String.Format(LanguageExtender.Translate("SECONDARY_OBJECTIVE_1_{0}"), data.CurrentLevel.LivesMedalRequirement);
            addMesh(objetives1Text);

            TextMesh objetives2Text = new TextMesh(font, new TextDrawProperties(HorizontalAlignment.Left), 50);
            objetives2Text.Offset = current.TopLeft + new Vector2(0, -font.FontInfo.LineHeight * 0.9f * 4);
            objetives2Text.Text = (stage.Player.Money >= data.CurrentLevel.MoneyMedalRequirement ? 'Ϸ' : 'ϸ') + " " + String.Format( LanguageExtender.Translate("SECONDARY_OBJECTIVE_2_{0}"),data.CurrentLevel.MoneyMedalRequirement);
            addMesh(objetives2Text);

            addMesh(resultText);
        }
    }
}
