/*
 * Builds the 3D scene for a stage map and animates parts of it during play. The constructor visits
 * every map cell once. From each cell's contents and its neighbours, it picks a tile index for one
 * shared tile mesh. It also adds child render items: player bases with smoke emitters, helipads,
 * decoration models, and enemy-base models on edge road cells. It then adds a sonar overlay and
 * two shadow rectangles. CheckTileType, GetWaterTile and GetRoadTile choose the connecting tile
 * index from the four neighbours. GetDecorationTile also adds its model as a child. DoUpdate
 * writes stage time into shader float slots that the constructor created.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar;
using Quasar.Global;
using Quasar.Particles;
using Quasar.Meshes;
using Quasar.Textures;
using Quasar.Shaders;
using Quasar.Elements.Items;
using Quasar.Meshes.Text;
using Quasar.Language;
using PureDefense.Logic.Mode.Campaign;
using Quasar.Elements;

namespace PureDefense.Items.Game
{
    class MapItem : RenderItem
    {
        //Logic
        Logic.Stage.Stage stage;

        /// <summary>
        /// A map-sized overlay that is invisible until the stage reports an active spy plane.
        /// </summary>
        Sized2DRectangleMesh sonarMesh;
        TileMesh tileMesh;
        /// <summary>
        /// One particle system for all base smoke. Its "Emitter" entry is used only as a disabled
        /// template, and each base adds two enabled clones to it.
        /// </summary>
        ParticleSystem baseSmokeParticles;

        /// <summary>
        /// Taken from MeshManager and used as the mesh of every enemy-base item, so one write to
        /// its float parameter in DoUpdate reaches each of them.
        /// </summary>
        Mesh enemyBaseMesh;

        #region Update
        protected override void DoUpdate()
        {
            // Index 0 exists only because the constructor appends a float to each of these three
            // materials. Stage time in seconds is written here, so the shaders follow the stage
            // clock.
            tileMesh.FirstMaterial.FloatParameters[0] = stage.Timer.TotalTimeSeconds;

            enemyBaseMesh.FirstMaterial.FloatParameters[0] = stage.Timer.TotalTimeSeconds;

            sonarMesh.FirstMaterial.FloatParameters[0] = stage.Timer.TotalTimeSeconds;
            // Moves alpha 10% of the remaining gap toward the target on each update. From 0 toward
            // 0.3 it goes 0.03, then 0.057, and so on, so the easing rate depends on update
            // frequency rather than on seconds.
            sonarMesh.Alpha = GameMath.Interpolate(sonarMesh.Alpha, (stage.IsSpyPlaneActive) ? 0.3f : 0.0f, 0.1f);

            base.DoUpdate();
        }
        #endregion
        #region Constructor

        public MapItem(Logic.Stage.Stage stage)
        {
            this.stage = stage;

            #region Load Particle Systems
            //Then, smoke
            baseSmokeParticles = ParticleSystem.Load("BaseSmoke");
            // The smoke runs on the stage timer, so it follows stage time like the shader
            // parameters do.
            baseSmokeParticles.Timer = stage.Timer;
            ParticleEmitter baseSmokeInitialEmitter = baseSmokeParticles.Emitters["Emitter"];
            // The template stays disabled, so only the per-base clones made below emit smoke.
            baseSmokeInitialEmitter.Enabled = false;
            addChild(baseSmokeParticles);
            #endregion

            #region Load TileMesh
            // The world index is 0 unless campaign data is present with a world index below 3.
            // Index 1 selects "TileSet2", while index 5 or a non-campaign mode falls back to
            // "TileSet1".
            CampaignPersistentGameData data = Quasar.GameUtils.Logic.Mode.GameManager.PersistentData as CampaignPersistentGameData;
            int currentWorldIndex = 0;
            if (data != null)
            {
                if (data.CurrentWorld.Index < 3)
                    currentWorldIndex = data.CurrentWorld.Index;
            }
            string tileTexture = "TileSet" + (currentWorldIndex + 1);
            tileMesh = new TileMesh(stage.Map.Size, new Vector2(10, 10), new Vector2(4, 8), TextureManager.Textures[tileTexture]);
            tileMesh.FirstMaterial.Textures.Add(TextureManager.Textures["CloudsTex"]);
            tileMesh.FirstMaterial.Textures.Add(TextureManager.Textures["TileSet1Mask"]);
            tileMesh.FirstMaterial.Textures.Add(TextureManager.Textures["WaterNormal"]);
            tileMesh.FirstMaterial.Textures.Add(TextureManager.Textures["WaterTex"]);
            // The water texture name is derived from the tile set name, for example
            // "TileSet2Water".
            tileMesh.FirstMaterial.Textures.Add(TextureManager.Textures[tileTexture + "Water"]);

            tileMesh.Shader = ShaderManager.Shaders["Tile"];
            // Only world index 2 swaps to the distorting tile shader.
            if (currentWorldIndex == 2)
            {
                tileMesh.Shader = ShaderManager.Shaders["TileDistort"];
            }
            // This is the float slot that DoUpdate overwrites with stage time each frame.
            tileMesh.FirstMaterial.FloatParameters.Add(0.0f);
            tileMesh.UseXZCoords = true;
            #endregion

            #region Load Tiles

            // Indices are stored row by row, with i = y * SizeX + x. Any cell left at 0 keeps tile
            // index 0.
            int[] tileData = new int[stage.Map.Size.X * stage.Map.Size.Y];
            #region Generate Enemy Base Mesh
            enemyBaseMesh = MeshManager.Meshes["EnemyBase"];
            enemyBaseMesh.Texture = TextureManager.LoadTexture("Models/EnemyBaseTex");
            enemyBaseMesh.FirstMaterial.Textures.Add(TextureManager.LoadTexture("Models/ForceFieldTex"));

            enemyBaseMesh.Shader = ShaderManager.Shaders["EnemyBase"];
            enemyBaseMesh.Diffuse = Vector3.One;
            enemyBaseMesh.Ambient = enemyBaseMesh.Diffuse * 0.3f;
            enemyBaseMesh.FirstMaterial.AlphaTest = 0.2f;
            enemyBaseMesh.FirstMaterial.FloatParameters.Add(0.0f);
            #endregion

            // For a map 12 cells wide, i = 27 gives x = 3 and y = 2.
            for (int i = 0; i < stage.Map.Size.X * stage.Map.Size.Y; i++)
            {
                int x = i % stage.Map.Size.X;
                int y = i / stage.Map.Size.X;
                // Care-package cells and any content not matched below keep index 0.
                tileData[i] = 0;
                switch (stage.Map.Definition.Contents[x,y])
                {
                    case Logic.Stage.MapDefinition.TileContents.Base:
                        RenderItem baseItem = new RenderItem(MeshManager.Meshes["Base"]);
                        baseItem.Mesh.Texture = TextureManager.LoadTexture("Models/BaseTex");
                        baseItem.Mesh.Shader = ShaderManager.Shaders["Turret"];
                        // Cell (x, y) maps to world position (x * 10, 0, y * 10), a grid that
                        // every placement in this class uses.
                        baseItem.Transform.Translation = new Vector3(x * 10.0f, 0, y * 10.0f);
                        // The random float in [0,4) truncates to 0..3, one of the four sides.
                        baseItem.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, (int)(GameMath.Random.NextFloat(0, 4.0f)) * MathHelper.PiOver2);
                        baseItem.Diffuse = Vector3.One;
                        baseItem.Ambient = Vector3.One;
                        baseItem.Mesh.FirstMaterial.Specular = Vector3.One;
                        baseItem.Mesh.FirstMaterial.Shininess = 20.0f;
                        addChild(baseItem);

                        //Create smoke "extensions"
                        EmitterElement baseEmitter0 = new EmitterElement(baseSmokeInitialEmitter.Clone());
                        baseSmokeParticles.AddParticleEmitter(baseEmitter0.Emitter);
                        baseEmitter0.Emitter.Enabled = true;
                        baseItem.addChild(baseEmitter0);
                        baseEmitter0.Transform.Translation = new Vector3(1.2f, 9f, 2.14f);

                        EmitterElement baseEmitter1 = new EmitterElement(baseSmokeInitialEmitter.Clone());
                        baseSmokeParticles.AddParticleEmitter(baseEmitter1.Emitter);
                        baseEmitter1.Emitter.Enabled = true;
                        baseItem.addChild(baseEmitter1);
                        baseEmitter1.Transform.Translation = new Vector3(-0.68f, 9f, 2.14f);

                        // GetRoadTile counts Base cells as road, so the base cell and the roads
                        // beside it pick matching connecting tiles.
                        tileData[i] = GetRoadTile(x, y); //Road tile also!
                        break;
                    case Logic.Stage.MapDefinition.TileContents.CarePackage:
                        RenderItem supplyItem = new RenderItem(MeshManager.Meshes["Helipad"]);
                        supplyItem.Mesh.Texture = TextureManager.LoadTexture("Models/HelipadTex");
                        supplyItem.Mesh.Shader = ShaderManager.Shaders["Turret"];
                        supplyItem.Transform.Translation = new Vector3(x * 10.0f, 0, y * 10.0f);
                        supplyItem.Diffuse = Vector3.One;
                        supplyItem.Ambient = Vector3.One;
                        supplyItem.Mesh.FirstMaterial.Specular = Vector3.One;
                        supplyItem.Mesh.FirstMaterial.Shininess = 20.0f;
                        addChild(supplyItem);
                        break;
                    case Logic.Stage.MapDefinition.TileContents.Water:
                        tileData[i] = GetWaterTile(x, y);
                        break;
                    case Logic.Stage.MapDefinition.TileContents.Decoration:
                        // Besides choosing the index, GetDecorationTile creates the decoration
                        // model and adds it as a child.
                        tileData[i] = GetDecorationTile(x, y);
                        break;
                    case Logic.Stage.MapDefinition.TileContents.Walkable:
                        tileData[i] = GetRoadTile(x, y);
                        // Walkable cells on the outermost ring of the map also get an enemy-base
                        // model.
                        if (IsBorder(x, y))
                        {
                            //Make enemy base thing and find out which direction its facing
                            RenderItem enemyBaseItem = new RenderItem(enemyBaseMesh);
                            enemyBaseItem.Transform.Translation = new Vector3(x * 10.0f, 0, y * 10.0f);
                            enemyBaseItem.Mesh.Ambient = Vector3.One;
                            enemyBaseItem.Mesh.Diffuse = Vector3.One;
                            enemyBaseItem.Mesh.FirstMaterial.Specular = Vector3.One;
                            enemyBaseItem.Mesh.FirstMaterial.Shininess = 20.0f;
                            // West edge turns +90°, east edge −90°, and the y-maximum edge 180°.
                            // The y = 0 edge keeps the default facing. The x checks run first, so
                            // a corner such as (0, 0) gets the west rotation.
                            if (x < 1) //West
                                enemyBaseItem.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2);
                            else if (x >= stage.Map.Size.X - 1) //East
                                enemyBaseItem.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, -MathHelper.PiOver2);
                            else if (y >= stage.Map.Size.Y - 1)
                                enemyBaseItem.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, -MathHelper.Pi);
                            addChild(enemyBaseItem);
                        }
                        break;
                }
            }
            tileMesh.TileIndices = tileData;
            RenderItem tileItem = new RenderItem(tileMesh);
            // The tile grid is offset half a 10-unit cell from the object grid on x, and starts on
            // z at 10 * SizeY - 5. For a map 8 cells tall, that is 75.
            tileItem.Transform.Translation = new Vector3(-5.0f, 0.0f, 10.0f * stage.Map.Size.Y - 5.0f);
            addChild(tileItem);
            #endregion

            #region Load Mesh sonar effect

            // The overlay spans the whole map at 10 units per cell. For a 12 x 8 map it measures
            // 120 x 80.
            sonarMesh = new Sized2DRectangleMesh(new Vector2(stage.Map.Definition.Size.X * 10.0f, stage.Map.Definition.Size.Y * 10.0f),
                TextureManager.Textures["Sonar"]);
            sonarMesh.UseXZCoords = true;
            sonarMesh.FirstMaterial.SetForcedAlpha(true);

            sonarMesh.Shader = ShaderManager.Shaders["Sonar"];
            sonarMesh.Diffuse = new Vector3(0.0f, 1.0f, 0.0f);
            // Half the size minus half a cell puts the centre between the first and last cell
            // centres. For 12 cells, 120 * 0.5 - 5 = 55, midway between 0 and 110.
            sonarMesh.Offset = new Vector2(sonarMesh.Size.X * 0.5f - 5, sonarMesh.Size.Y * 0.5f - 5);
            sonarMesh.ZValue = 5.0f / 100.0f;
            sonarMesh.FirstMaterial.FloatParameters.Add(0);
            // Starts fully transparent; DoUpdate eases it toward 0.3 or 0.
            sonarMesh.Alpha = 0;
            addMesh(sonarMesh);
            #endregion

            #region Draw Modelflag shadow
            float[] borders = { 120, 120, 120, 120 };
            float shadowBorder = 30;
            // The drop shadow is 30 units larger than the map in each dimension. A 120 x 80 map
            // gets a 150 x 110 shadow. Its border width is 30 on each side, with 120 as the
            // texture border values.
            BorderedRectangle shadowRec = new BorderedRectangle(TextureManager.Textures["SquaredShadow"],
            new Vector2(stage.Map.Definition.Size.X * 10.0f + shadowBorder, stage.Map.Definition.Size.Y * 10.0f + shadowBorder),
            Vector2.Zero, new float[] { shadowBorder, shadowBorder, shadowBorder, shadowBorder }, borders);
            shadowRec.Alpha = 0.5f;
            shadowRec.FirstMaterial.SetForcedAlpha(false);
            shadowRec.UseXZCoords = true;
            shadowRec.Shader = ShaderManager.Shaders["Simple"];
            // Centred the same way as the sonar overlay, and set at ZValue -1 instead of the
            // overlay's 0.05.
            shadowRec.Offset = new Vector2(stage.Map.Definition.Size.X * 10.0f / 2.0f - 5.0f, stage.Map.Definition.Size.Y * 10.0f / 2.0f - 5.0f);
            shadowRec.ZValue = -1.0f;
            addMesh(shadowRec);
            #endregion
            #region Draw outer shadow effect!
            float innerShadowBorder = 20;			
			// The inner shadow is exactly map-sized. It is placed by a child item's translation at
			// the map centre rather than by a mesh Offset.
			BorderedRectangle innerRec = new BorderedRectangle(TextureManager.Textures["SquaredShadowInverted"],
            new Vector2(stage.Map.Definition.Size.X * 10.0f, stage.Map.Definition.Size.Y * 10.0f),
            Vector2.Zero, new float[] { innerShadowBorder, innerShadowBorder, innerShadowBorder, innerShadowBorder }, borders);
            innerRec.Alpha = 0.4f;
            innerRec.FirstMaterial.SetForcedAlpha(false);
            innerRec.UseXZCoords = true;
            innerRec.Shader = ShaderManager.Shaders["InnerShadow"];
			
			RenderItem innerShadowItem = new RenderItem(innerRec);
			innerShadowItem.Transform.Translation = new Vector3(stage.Map.Definition.Size.X * 10.0f / 2.0f - 5.0f, 0f, stage.Map.Definition.Size.Y * 10.0f / 2.0f - 5.0f);
			addChild(innerShadowItem);
            #endregion
        }
        #endregion

        /// <summary>
        /// Any position outside the map returns true, so edges count as matching neighbours. A road
        /// or water cell at x = 0 therefore treats its left side as connected.
        /// </summary>
        bool CheckTileType(int xPos, int yPos, Logic.Stage.MapDefinition.TileContents type)
        {
            if ((xPos < 0) || (yPos < 0) || xPos >= stage.Map.Size.X || yPos >= stage.Map.Size.Y)
                return true;
            if (stage.Map.Definition.Contents[xPos, yPos] == type)
                return true;
            return false;
        }
		
		int GetDecorationTile(int x, int y)
        {
            // Gives a random tile index of 1, 2 or 3, since the floor of [1, 4) is taken. The wall
            // and bush cases below force it to 2.
            int tileIndex = (int)Math.Floor(GameMath.Random.NextFloat(1, 4));
            // Picks one of the four decoration kinds, 0 to 3, with roughly equal chance.
            int decoration = (int)Math.Floor(GameMath.Random.NextFloat(0, 4));

            RenderItem decorationItem = new RenderItem();
            switch (decoration)
            {
                case 0: //Stones
                    Mesh stoneMesh = MeshManager.Meshes["Decorations/Rock"];
                    stoneMesh.Texture = TextureManager.LoadTexture("Models/Decorations/RockTex");
                    decorationItem.addMesh(stoneMesh);
                    decorationItem.Mesh.Diffuse = Vector3.One;
                    decorationItem.Mesh.Ambient = decorationItem.Mesh.Diffuse;
                    // Only stones get a random rotation about all three axes. The other kinds turn
                    // only in quarter steps about the up axis.
                    decorationItem.Transform.Rotation = Quaternion.CreateFromYawPitchRoll(GameMath.Random.NextFloat() * MathHelper.TwoPi, GameMath.Random.NextFloat() * MathHelper.TwoPi,
                        GameMath.Random.NextFloat() * MathHelper.TwoPi);
                    break;
                case 1: //Walls
                    Mesh wallMesh = MeshManager.Meshes["Decorations/BrickWall"];
                    wallMesh.Texture = TextureManager.LoadTexture("Models/Decorations/BrickWallTex");
                    decorationItem.addMesh(wallMesh);
                    decorationItem.Mesh.Diffuse = Vector3.One;
                    decorationItem.Mesh.Ambient = decorationItem.Mesh.Diffuse;
                    decorationItem.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2 * (int)Math.Floor(GameMath.Random.NextFloat(0, 4)));
                    tileIndex = 2;
                    break;
                case 2: //Barrels
                    Mesh barrelMesh = MeshManager.Meshes["Decorations/Barrel"];
                    barrelMesh.Texture = TextureManager.LoadTexture("Models/Decorations/BarrelTex");
                    decorationItem.addMesh(barrelMesh);
                    decorationItem.Mesh.Diffuse = Vector3.One;
                    decorationItem.Mesh.Ambient = decorationItem.Mesh.Diffuse;
                    decorationItem.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2 * (int)Math.Floor(GameMath.Random.NextFloat(0, 4)));
                    break;
                case 3: //Bushes
                    Mesh bushesMesh = MeshManager.Meshes["Decorations/Trees"];
                    bushesMesh.Texture = TextureManager.LoadTexture("Models/Decorations/TreeTex");
                    decorationItem.addMesh(bushesMesh);
                    decorationItem.Mesh.FirstMaterial.AlphaTest = 0.3f;
                    decorationItem.Mesh.Ambient = decorationItem.Mesh.Diffuse = Vector3.One;
                    decorationItem.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2 * (int)Math.Floor(GameMath.Random.NextFloat(0, 4)));
                    tileIndex = 2;
                    break;
            }
            // Every decoration uses the "Base" shader. Each is lifted 0.2 units above its cell
            // position.
            decorationItem.Mesh.Shader = ShaderManager.Shaders["Base"];
            decorationItem.Transform.Translation = new Vector3(x * 10.0f, 0.2f, y * 10.0f);
            addChild(decorationItem);

            return tileIndex;
        }
		
		/// <summary>
		/// True for cells on the outermost ring, meaning the first or last row or column.
		/// </summary>
		bool IsBorder(int x, int y)
        {
            if (x < 1 || x >= stage.Map.Size.X - 1)
                return true;
            if (y < 1 || y >= stage.Map.Size.Y - 1)
                return true;
            return false;
        }
		
		int GetWaterTile(int x, int y)
        {
            bool left = CheckTileType(x - 1, y, Logic.Stage.MapDefinition.TileContents.Water);
            bool right = CheckTileType(x + 1, y, Logic.Stage.MapDefinition.TileContents.Water);
            bool top = CheckTileType(x, y - 1, Logic.Stage.MapDefinition.TileContents.Water);
            bool bottom = CheckTileType(x, y + 1, Logic.Stage.MapDefinition.TileContents.Water);

            // When all four sides are water, the diagonals are tested in a fixed order: (x-1,
            // y+1), (x+1, y+1), (x+1, y-1), (x-1, y-1). The first non-water diagonal picks an
            // inner-corner tile, and if all four are water the tile is 25.
            if (left && right && bottom && top)          // 7 Tiles
            {
                if (!CheckTileType(x - 1, y + 1, Logic.Stage.MapDefinition.TileContents.Water))
                    return 7;
                else if (!CheckTileType(x + 1, y + 1, Logic.Stage.MapDefinition.TileContents.Water))
                    return 31;
                else if (!CheckTileType(x + 1, y - 1, Logic.Stage.MapDefinition.TileContents.Water))
                    return 27;
                else if (!CheckTileType(x - 1, y - 1, Logic.Stage.MapDefinition.TileContents.Water))
                    return 23;
                else
                    return 25;
            }
            else if (!left && right && bottom && !top)     // 20 Tiles
                return 20;
            else if (left && right && bottom && !top)      // 21 Tiles
                return 21;
            else if (left && !right && bottom && !top)     // 22 Tiles
                return 22;
            else if (!left && right && bottom && top)      // 24 Tiles
                return 24;
            else if (left && !right && bottom && top)      // 26 Tiles
                return 26;
            else if (!left && right && !bottom && top)     // 28 Tiles
                return 28;
            else if (left && right && !bottom && top)      // 29 Tiles
                return 29;
            else if (left && !right && !bottom && top)     // 30 Tiles
                return 30;
            else                                              //0 Tiles
                return 0;
        }
		
		int GetRoadTile(int x, int y)
        {
            // A neighbour counts as road if it is Walkable or Base. Off-map neighbours count too,
            // because CheckTileType returns true for them.
            bool left = CheckTileType(x - 1, y, Logic.Stage.MapDefinition.TileContents.Walkable) || CheckTileType(x - 1, y, Logic.Stage.MapDefinition.TileContents.Base);
            bool right = CheckTileType(x + 1, y, Logic.Stage.MapDefinition.TileContents.Walkable) || CheckTileType(x + 1, y, Logic.Stage.MapDefinition.TileContents.Base);
            bool top = CheckTileType(x, y - 1, Logic.Stage.MapDefinition.TileContents.Walkable) || CheckTileType(x, y - 1, Logic.Stage.MapDefinition.TileContents.Base);
            bool bottom = CheckTileType(x, y + 1, Logic.Stage.MapDefinition.TileContents.Walkable) || CheckTileType(x, y + 1, Logic.Stage.MapDefinition.TileContents.Base);

            // Fifteen of the sixteen neighbour patterns are listed. Only a road cell with no
            // connected neighbour on any side reaches the final 0. For example, a cell with road
            // only above and below gets 4.
            if (left && right && bottom && top)              // 6 Tiles
                return 6;
            else if (!left && !right && bottom && top)         // 4 Tiles
                return 4;
            else if (left && right && !bottom && !top)         // 5 Tiles
                return 5;
            else if (left && !right && !bottom && top)         // 8 Tiles
                return 8;
            else if (!left && right && !bottom && top)         // 9 Tiles
                return 9;
            else if (!left && right && bottom && !top)         // 10 Tiles
                return 10;
            else if (left && !right && bottom && !top)         // 11 Tiles
                return 11;
            else if (left && right && !bottom && top)          // 12 Tiles
                return 12;
            else if (!left && right && bottom && top)          // 13 Tiles
                return 13;
            else if (left && right && bottom && !top)          // 14 Tiles
                return 14;
            else if (left && !right && bottom && top)          // 15 Tiles
                return 15;
            else if (!left && !right && bottom && !top)        // 16 Tiles
                return 16;
            else if (left && !right && !bottom && !top)        // 17 Tiles
                return 17;
            else if (!left && !right && !bottom && top)        // 18 Tiles
                return 18;
            else if (!left && right && !bottom && !top)        // 19 Tiles
                return 19;
            else                                               // 0 Tiles
                return 0;

        }
    }
}
