/*
 * Shows the player's money as a HUD counter on a background rectangle. Each visible update moves
 * the displayed number toward Player.Money at up to 500 per second, colors it red while falling,
 * green while rising and white once settled, and plays a cash sound when a rise begins.
 */
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Quasar;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Meshes;
using Microsoft.Xna.Framework.Input;
using PureDefense.Logic.Stage;
using Quasar.Shaders;
using Quasar.Meshes.Text;
using Microsoft.Xna.Framework.Audio;
using GUMeshes = Quasar.GameUtils.Meshes;
using Quasar.Audios;
using Quasar.Global;
using Quasar.Textures;

namespace PureDefense.Items.Game.HUD
{
    internal class MoneyItem : RenderItem
    {
		private SimpleAudio cashSound;
        private GUMeshes.HUDRectangle bgMesh;
        private Player player;
		private TextMesh textMesh;
		
		/// <summary>
		/// currentValue is the amount on screen; lastValue holds the previous update's currentValue
		/// for change detection.
		/// </summary>
		private float lastValue, currentValue;

		public Vector2 Size
		{
			get { return bgMesh.Size; }
		}
		private bool valueChange = true;

		public MoneyItem(Stage stage)
        {
            this.player = stage.Player;

			this.cashSound = new SimpleAudio(Quasar.Audios.SoundEffectManager.SoundEffects["CashShort"]);

            this.bgMesh = new GUMeshes.HUDRectangle(Vector2.One, Vector2.Zero);
            this.addMesh(bgMesh);

			var font = BitmapFontManager.Fonts["HUD_Big"];
			this.textMesh = new TextMesh(font, new TextDrawProperties(HorizontalAlignment.Center), 8, true);
			this.addMesh(textMesh);

			// The box is nine 'T' glyphs wide, so the text is centered inside it.
			var sWidth = 9 * font.CharInfo['T'].Width;
			textMesh.Offset = new Vector2(sWidth / 2 - 20, 9);
			this.bgMesh.Size = new Vector2(sWidth, font.FontInfo.LineHeight);
		}
        protected override void DoUpdate()
        {
            if (this.Visible)
            {
                int value = player.Money;
				if (value != currentValue)
				{
					// The step is 500 × frame time, about 8.3 per frame at 60 fps.
					currentValue = GameMath.Approximate(currentValue, value, Timer.DefaultTimer.LastIntervalSeconds * 500f);
					textMesh.StringBuilder.Length = 0;
					textMesh.StringBuilder.AppendNumber(currentValue);
					textMesh.StringBuilder.Append('$');
					textMesh.Diffuse = currentValue > value ? Vector3.UnitX : Vector3.UnitY;
				}
				else
				{
					textMesh.Diffuse = Vector3.One;
				}
				// The sound plays only when the previous update showed no change and the value is
				// now rising, so a long count-up triggers it once.
				if (!valueChange && currentValue > lastValue)
				{
					cashSound.Start();
				}
				valueChange = lastValue != currentValue;
				lastValue = currentValue;
            }
            base.DoUpdate();
        }
		public override void Dispose()
		{
			// Nulling the sound makes a second Dispose skip it.
			if (cashSound != null)
			{
				cashSound.Dispose();
				cashSound = null;
			}
			base.Dispose();
		}
    }
}
