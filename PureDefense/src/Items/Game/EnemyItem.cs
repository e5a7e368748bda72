/*
 * Renders one enemy as a 3D model that follows its logic-side Enemy every frame. The constructor
 * picks a mesh and texture by spawn behavior, switches it to the enemy shader with two extra
 * textures and three float parameters, and sets the starting heading and boss scale. DoUpdate then
 * reads the enemy's position, speed and state and the timers to set the height, turn the model
 * toward its movement direction with a small wobble, and drive the shader parameters and alpha.
 * These cover the freeze, EMP and spawn flash, fading while invisible, fading out after death, and
 * shrinking near the base.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PureDefense.Logic.Stage;
using Quasar.Shaders;
using Quasar.Meshes;
using Quasar.Textures;
using Quasar.Global;

namespace PureDefense.Items.Game
{
    internal class EnemyItem : RenderItem
    {
        private Enemy enemy;
		public Enemy Enemy
		{
			get { return enemy; }
		}

        private float randomTimeOffset;
        private float creationTime;
        private float currentRotation;

        public EnemyItem(Enemy enemy)
        {
            this.enemy = enemy;
			// Used only as a phase in the sine wobbles in DoUpdate, so enemies spawned together do
			// not sway in step.
			this.randomTimeOffset = GameMath.Random.NextFloat(MathHelper.TwoPi * 10);
			// Read from the stage timer; the height sines add it to the default timer's time,
			// where it only shifts the phase, while the one-second spawn flash compares it against
			// the stage timer.
			this.creationTime = enemy.Stage.Timer.TotalTimeSeconds;

			Mesh enemyMesh;
			switch (enemy.SpawnData.Behavior)
			{
				case Enemy.EnemyBehavior.Fast:
					// The registered mesh is cloned before its texture, shader and material values
					// are changed below.
					enemyMesh = Quasar.Meshes.MeshManager.Meshes["Enemies/Fast"].Clone();
					enemyMesh.Texture = TextureManager.LoadTexture("Models/Enemies/FastTex");
					break;
				case Enemy.EnemyBehavior.FlyingLight:
					enemyMesh = Quasar.Meshes.MeshManager.Meshes["Enemies/FlyingLight"].Clone();
					enemyMesh.Texture = TextureManager.LoadTexture("Models/Enemies/FlyingLightTex");
					break;
				case Enemy.EnemyBehavior.FlyingHeavy:
					enemyMesh = Quasar.Meshes.MeshManager.Meshes["Enemies/FlyingHeavy"].Clone();
					enemyMesh.Texture = TextureManager.LoadTexture("Models/Enemies/FlyingHeavyTex");
					break;
				case Enemy.EnemyBehavior.Hard:
					enemyMesh = Quasar.Meshes.MeshManager.Meshes["Enemies/Hard"].Clone();
					enemyMesh.Texture = TextureManager.LoadTexture("Models/Enemies/HardTex");
					break;
				case Enemy.EnemyBehavior.Standard:
				// Standard and any unlisted behavior fall back to the standard model.
				default:
					enemyMesh = Quasar.Meshes.MeshManager.Meshes["Enemies/Standard"].Clone();
					enemyMesh.Texture = TextureManager.LoadTexture("Models/Enemies/StandardTex");
					break;
			}
			enemyMesh.Shader = Quasar.Shaders.ShaderManager.Shaders["Enemy"];
			enemyMesh.FirstMaterial.Textures.Add(TextureManager.LoadTexture("Models/ForceFieldTex"));
			enemyMesh.FirstMaterial.Textures.Add(TextureManager.Textures["Sonar"]);
			// Three float slots that DoUpdate writes by index: 0 is the flash strength, 1 is stage
			// time divided by 5, and 2 is the invisibility blend.
			enemyMesh.FirstMaterial.FloatParameters.Add(0f);
			enemyMesh.FirstMaterial.FloatParameters.Add(0f);
			enemyMesh.FirstMaterial.FloatParameters.Add(0f);
			enemyMesh.Diffuse = Vector3.One;
			enemyMesh.Ambient = enemyMesh.Diffuse;
			enemyMesh.FirstMaterial.Specular = Vector3.One;
			enemyMesh.FirstMaterial.Shininess = 20;

            this.addMesh(enemyMesh);
			// Same formula as the damping target in DoUpdate, so the first frame already faces the
			// movement direction.
			this.currentRotation = - GameMath.VectorAngle(enemy.CurrentSpeed) + MathHelper.PiOver2;
            this.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, currentRotation);

			// Bosses are drawn 1.75 times larger; the shrink near the base reuses this factor.
			this.Transform.Scale = new Vector3(enemy.IsBoss ? 1.75f : 1f);
        }
        protected override void DoUpdate()
        {
			this.Mesh.FirstMaterial.FloatParameters[1] = enemy.Stage.Timer.TotalTimeSeconds / 5;
            // The logic position is 2D, so its Y becomes world Z and the height starts at ground
            // level.
            var pos = new Vector3(enemy.Position.X, 0, enemy.Position.Y);
            if (enemy.IsFlying)
            {
				if (enemy.SpawnData.Behavior == Enemy.EnemyBehavior.FlyingLight)
				{
					// Light flyers hover at 10 ± 2 and heavy ones at 10 ± 0.5, more slowly; the
					// factor distance × 0.05, clamped to 0..1, lowers them near the base, e.g.
					// distance 10 gives half height and 20 or more gives full height.
					pos.Y += (10 + (float)Math.Sin(creationTime + Timer.DefaultTimer.TotalTimeSeconds) * 2) * GameMath.Clamp(0, 1, enemy.DistanceToBase * 0.05f);
				}
				else
				{
					pos.Y += (10 + (float)Math.Sin(creationTime + Timer.DefaultTimer.TotalTimeSeconds * 0.25f) * 0.5f) * GameMath.Clamp(0, 1, enemy.DistanceToBase * 0.05f);
				}
            }
            else
            {
                // Ground enemies bob between 0 and 0.07 above the ground, at a faster rate.
                pos.Y += 0.035f + 0.035f * (float)Math.Sin(creationTime + Timer.DefaultTimer.TotalTimeSeconds * 5);
            }
            
            this.Transform.Translation = pos;

            // The damping factor is 1 − 4 × frame time kept within 0.5..1, e.g. 0.93 at 1/60 s;
            // long frames hit the 0.5 floor.
            this.currentRotation = GameMath.AngleDamping(currentRotation, - GameMath.VectorAngle(enemy.CurrentSpeed) + MathHelper.PiOver2, GameMath.Clamp(0.5f, 1f, 1 - enemy.Stage.Timer.LastIntervalSeconds * 4));

            if (enemy.IsFlying)
            {
				if (enemy.SpawnData.Behavior == Enemy.EnemyBehavior.FlyingLight)
				{
					// A roll about Forward is applied after the heading; its amplitude is 0.25 rad
					// for light flyers, 0.15 for heavy ones and 0.025 on the ground.
					this.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, currentRotation) * Quaternion.CreateFromAxisAngle(Vector3.Forward, (float)Math.Sin(randomTimeOffset + enemy.Stage.Timer.TotalTimeSeconds * 2) * 0.25f);
				}
				else
				{
					this.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, currentRotation) * Quaternion.CreateFromAxisAngle(Vector3.Forward, (float)Math.Sin(randomTimeOffset + enemy.Stage.Timer.TotalTimeSeconds * 1) * 0.15f);
				}
            }
            else
            {
                this.Transform.Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, currentRotation) * Quaternion.CreateFromAxisAngle(Vector3.Forward, (float)Math.Sin(randomTimeOffset + enemy.Stage.Timer.TotalTimeSeconds * 4) * 0.025f);
            }

			if (enemy.IsAlive)
			{
				// Wenn relevant, damit kein Flackern alle Frames auftrit
				if (enemy.IsFrozen || enemy.IsAffectedByEMP || (Enemy.IsFlying && enemy.Stage.Timer.TotalTimeSeconds - creationTime < 1f))
				{
					// The flash is held at full strength while the enemy is frozen, hit by EMP, or
					// a flyer younger than one second; otherwise it decays toward 0 at a rate of
					// 10 × frame time.
					this.Mesh.FirstMaterial.FloatParameters[0] = 1f;
				}
				else
				{
					this.Mesh.FirstMaterial.FloatParameters[0] = Mesh.FirstMaterial.FloatParameters[0].Interpolate(0, enemy.Stage.Timer.LastIntervalSeconds * 10);
				}
				// Alpha eases toward 1 when visible and toward 0 when not, while slot 2 moves the
				// opposite way, each by factor 0.1 per update.
				Alpha = Alpha.Interpolate(enemy.IsVisible ? 1f : 0, 0.1f);
				this.Mesh.FirstMaterial.FloatParameters[2] = Mesh.FirstMaterial.FloatParameters[2].Interpolate(enemy.IsVisible ? 0f : 1, 0.1f);
			}
			else
			{
				// Dead enemies drop the flash and invisibility effects and fade linearly, e.g.
				// alpha 0.5 when TimeSince returns 250 and 0 at 500.
				this.Mesh.FirstMaterial.FloatParameters[0] = 0;
				this.Mesh.FirstMaterial.FloatParameters[2] = 0;
				Alpha = 1 - enemy.Stage.Timer.TimeSince(enemy.DeathTime) / 500;
				Diffuse = Vector3.One;
			}
			if (enemy.DistanceToBase < 5f)
			{
				// Within distance 5 the model shrinks linearly, e.g. distance 2.5 gives scale 0.5,
				// or 0.875 for a boss.
				this.Transform.Scale = new Vector3((enemy.IsBoss ? 1.75f : 1f) * enemy.DistanceToBase * 0.2f);
			}

            // Called last so the base update sees this frame's transform and material values.
            base.DoUpdate();
        }
    }
}
