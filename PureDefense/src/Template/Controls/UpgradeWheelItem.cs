/*
 * Draws the purchase wheel's selected option as two centred text lines, refreshed from the wheel
 * on every update. The first is a yellow title with the price between arrows, and the second is
 * the description, one small-font line height below it.
 */
using Microsoft.Xna.Framework;
using Quasar.Global;
using Quasar.Meshes.Text;

namespace PureDefense.Template.Controls
{
    /// <summary>
    /// Shows the purchase wheel's chosen option: its title and price, then its description.
    /// </summary>
    class UpgradeWheelItem : RenderItem
    {
        private UpgradeWheel wheel;
        private TextMesh titleText, descriptionText;

        public UpgradeWheelItem(UpgradeWheel wheel)
        {
            this.wheel = wheel;
            BitmapFont font = BitmapFontManager.Fonts["HUD_Small"];

            titleText = new TextMesh(BitmapFontManager.Fonts["HUD_Big"], new TextDrawProperties(HorizontalAlignment.Center), 40);
            titleText.Diffuse = new Vector3(1, 1, 0);
            addMesh(titleText);

            descriptionText = new TextMesh(font, new TextDrawProperties(HorizontalAlignment.Center), 128);
            descriptionText.Offset = new Vector2(0, -font.FontInfo.LineHeight);
            addMesh(descriptionText);
        }

        protected override void DoUpdate()
        {
            UpgradeWheel.Option option = wheel.Selected;
            // For example, an option titled Cannon priced 50 shows "< Cannon  50$ >". With no
            // options, Selected is null and both lines are emptied.
            titleText.Text = option == null ? "" : "< " + option.Title + "  " + option.Price + "$ >";
            descriptionText.Text = option == null ? "" : option.Description;
            base.DoUpdate();
        }
    }
}
