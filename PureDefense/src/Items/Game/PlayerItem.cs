/*
 * Draws the player's map cursor and range markers on the ground plane. Each update places the
 * cursor on the current cell. A second marker is then set by player state: the selected turret's
 * range colored by whether it can be placed, the range of the turret under the cursor, or the area
 * of the chosen care package. An airstrike shows a row and a column of cell markers instead; these
 * live in a child item that is hidden at the start of every update and shown only in that case.
 */
using System;
using Microsoft.Xna.Framework;
using PureDefense.Logic;
using PureDefense.Logic.Stage;
using Quasar.Textures;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Meshes;
using Quasar.Shaders;
using Quasar.Meshes.Text;
using Quasar.Global;
using Quasar;

using XMesh = Quasar.Meshes.XMesh;

namespace PureDefense.Items.Game
{
    internal class PlayerItem : RenderItem
    {
        private Stage stage;
        private Sized2DRectangleMesh cursorMesh;
        private Sized2DRectangleMesh turretRange;
        /// <summary>
        /// The airstrike markers sit in their own child item so they can be hidden independently of
        /// the cursor and range meshes.
        /// </summary>
        private RenderItem airstrikeRangeItem;
        private RectangleListMesh airstrikeRange;
        
        public PlayerItem(Stage stage)
        {
            this.stage = stage;

            cursorMesh = new Sized2DRectangleMesh(new Vector2(10f), Quasar.Textures.TextureManager.Textures["Cursor"]);
            this.cursorMesh.Shader = Quasar.Shaders.ShaderManager.Shaders["Simple"];
            this.cursorMesh.FirstMaterial.SetForcedAlpha(true);
            this.cursorMesh.UseXZCoords = true;
            this.cursorMesh.ZValue = 0.1f;
            this.addMesh(this.cursorMesh);

            turretRange = new Sized2DRectangleMesh(new Vector2(1), Quasar.Textures.TextureManager.Textures["TurretRange"]);
            this.turretRange.Shader = Quasar.Shaders.ShaderManager.Shaders["SimpleAdd"];
            this.turretRange.FirstMaterial.Diffuse = Vector3.UnitY;
            this.turretRange.UseXZCoords = true;
            this.turretRange.ZValue = 0.05f;
            this.addMesh(this.turretRange);

            // Capacity is map width + height; an airstrike draws a full row plus a column minus
            // the shared cell, e.g. 8 + 5 = 13 markers on an 8×6 map, within 14.
            airstrikeRange = new RectangleListMesh(stage.Map.Definition.Size.X + stage.Map.Definition.Size.Y, Quasar.Textures.TextureManager.Textures["Cursor"]);
            this.airstrikeRange.Shader = Quasar.Shaders.ShaderManager.Shaders["Simple"];
            this.airstrikeRange.FirstMaterial.SetForcedAlpha(true);
            this.airstrikeRange.UseXZCoords = true;
            this.airstrikeRange.ZValue = 0.1f;

            airstrikeRangeItem = new RenderItem(airstrikeRange);
			this.addChild(airstrikeRangeItem);
            airstrikeRangeItem.Visible = false;            
        }

        protected override void DoUpdate()
        {
            // Cells are 10 units apart, e.g. cell (3,4) gives (30,40); with XZ coordinates this
            // vector's Y is world Z.
            var pos = stage.Player.CurrentCell * 10f;

            this.cursorMesh.Offset = pos;
            // Reset every update so the markers vanish as soon as the player leaves airstrike
            // mode.
            airstrikeRangeItem.Visible = false;
            
            // States not listed here leave the range marker as it was last frame.
            switch (stage.Player.State)
            {
                case Player.PlayerStates.BuildMode:
                    // Size is a diameter, so the range is doubled.
                    this.turretRange.Size = new Vector2(2 * GameGlobals.GetTurretDefaultRange(stage.Player.SelectedTurretType));
                    this.turretRange.Offset = pos;
                    this.turretRange.Rotation = Timer.DefaultTimer.TotalTimeSeconds * 0.5f;
                    // Green when the turret can be placed on the cell, red when it cannot.
                    if (stage.Player.CanPlaceTurret(stage.Player.CurrentCell, stage.Player.SelectedTurretType))
                    {
                        this.turretRange.FirstMaterial.Diffuse = Vector3.UnitY;
                    }
                    else
                    {
                        this.turretRange.FirstMaterial.Diffuse = Vector3.UnitX;
                    }
                    break;
                case Player.PlayerStates.Playing:
                case Player.PlayerStates.PurchaseMenu:
                    // Shows the range of the turret under the cursor, or collapses the marker to
                    // zero size on an empty cell.
                    var t = stage.Map.GetTurret(stage.Player.CurrentCell);
                    if (t == null)
                    {
                        this.turretRange.Size = Vector2.Zero;
                    }
                    else
                    {
                        this.turretRange.Size = new Vector2(2 * t.Range);
                        this.turretRange.Offset = pos;
                        this.turretRange.FirstMaterial.Diffuse = Vector3.UnitY;
                        this.turretRange.Rotation = Timer.DefaultTimer.TotalTimeSeconds * 0.5f;
                    }
                    break;
                case Player.PlayerStates.ActivateCarePackageMode:
                    this.turretRange.Offset = pos;
                    // Care package areas are marked in yellow.
                    this.turretRange.FirstMaterial.Diffuse = new Vector3(1, 1, 0);
                    this.turretRange.Rotation = Timer.DefaultTimer.TotalTimeSeconds * 0.5f;
                    switch (stage.Player.CarePackageType)
                    {
                        case CarePackages.AirStrike:
                            // The circle is hidden because the airstrike is shown as a row and
                            // column of cells.
                            this.turretRange.Size = Vector2.Zero;
                            airstrikeRangeItem.Visible = true;
                            // Cleared and rebuilt every update, since the cursor may have moved.
                            airstrikeRange.ClearRectangles();
                            var data = new RectangleListMesh.RectangleData{
                                Diffuse = Vector4.One,
                                Rotation = 0f,
                                Size = new Vector2(10)
                            };
                            for (int x = 0; x < stage.Map.Definition.Size.X; x++)
                            {
                                // Marks every cell in the cursor's row.
                                data.Position = new Vector3(x * 10f, 0.1f, pos.Y);
                                this.airstrikeRange.AddRectangle(ref data);
                            }
                            for (int y = 0; y < stage.Map.Definition.Size.Y; y++)
                            {
                                // Skips the cursor's own cell, which the row loop already added.
                                if (y != stage.Player.CurrentCell.Y)
                                {
                                    data.Position = new Vector3(pos.X, 0.1f, y * 10f);
                                    this.airstrikeRange.AddRectangle(ref data);
                                }
                            }
                            airstrikeRange.UpdateData();
                            break;
                        case CarePackages.Bombardment:
                            // Diameters 50, 40 and 27.5 give radii of 25, 20 and 13.75 units.
                            this.turretRange.Size = new Vector2(50f);
                            break;
                        case CarePackages.EMP:
                            this.turretRange.Size = new Vector2(40f);
                            break;
                        case CarePackages.Experience:
                            this.turretRange.Size = new Vector2(27.5f);
                            break;
                    }
                    break;
            }
            // Pushes the rectangle list to the mesh every update, whichever state ran.
            airstrikeRange.UpdateData();

            base.DoUpdate();
        }
    }
}
