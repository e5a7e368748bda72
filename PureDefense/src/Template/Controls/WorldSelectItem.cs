/*
 * Draws the world picker's current world as four centred text rows, re-read from the picker on
 * every update. The rows are a yellow world title, the medals obtained out of the world's total,
 * the medals needed while the world is locked (blank otherwise), and the total medals count.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.Language;
using Quasar.Meshes.Text;

namespace PureDefense.Template.Controls
{
    /// <summary>
    /// Shows the world picker's world: its number, the medals obtained of its total, the medals it
    /// requires (while it is locked) and the medals earned in all.
    /// </summary>
    class WorldSelectItem : RenderItem
    {
        private WorldSelect worldSelect;
        private TextMesh worldText, medalsText, requiredText, totalText;

        public WorldSelectItem(WorldSelect worldSelect)
        {
            this.worldSelect = worldSelect;
            worldText = AddText(BitmapFontManager.Fonts["HUD_Big"], 0);
            worldText.Diffuse = new Vector3(1, 1, 0);
            medalsText = AddText(BitmapFontManager.Fonts["HUD_Small"], 1);
            requiredText = AddText(BitmapFontManager.Fonts["HUD_Small"], 2);
            totalText = AddText(BitmapFontManager.Fonts["HUD_Small"], 3);
        }

        /// <summary>
        /// Each row is offset by the row number times its own font's line height. For example, row
        /// 2 with a line height of 20 gets a Y offset of -40.
        /// </summary>
        TextMesh AddText(BitmapFont font, int row)
        {
            TextMesh text = new TextMesh(font, new TextDrawProperties(HorizontalAlignment.Center), 64);
            text.Offset = new Vector2(0, -row * font.FontInfo.LineHeight);
            addMesh(text);
            return text;
        }

        protected override void DoUpdate()
        {
            int index = worldSelect.CurrentIndex;
            // Arrows appear only on the sides the picker can move to, and spaces stand in for a
            // missing arrow. With three worlds, index 0 gives "  World 1 >", index 1 gives "<
            // World 2 >" and index 2 gives "< World 3  ".
            worldText.Text = (index > 0 ? "< " : "  ") + LanguageExtender.Translate("WORLD") + " " + (index + 1)
                + (index < worldSelect.WorldCount - 1 ? " >" : "  ");
            medalsText.Text = String.Format(LanguageExtender.Translate("WORLD_MEDALS_{0}_{1}"),
                worldSelect.WorldObtainedMedals(index), worldSelect.WorldTotalMedals(index));
            requiredText.Text = worldSelect.IsWorldAvailable(index) ? "" :
                String.Format(LanguageExtender.Translate("WORLD_LOCKED_{0}"), worldSelect.WorldRequiredMedals(index));
            totalText.Text = String.Format(LanguageExtender.Translate("TOTAL_MEDALS_{0}"), worldSelect.TotalMedals);
            base.DoUpdate();
        }
    }
}
