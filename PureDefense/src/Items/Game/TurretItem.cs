/*
 * Renders one turret as a fixed base with a weapon child item that rises out of the ground during
 * its first second. After that, a radar weapon spins, and all types but Energy and Freeze turn
 * toward the last shot position. The item subscribes to the turret's shoot and upgrade events.
 * Shots burst particles at a muzzle element attached to the weapon, and upgrade events swap the
 * base's panel texture. Dispose removes those handlers.
 */
using System;
using Microsoft.Xna.Framework;
using Quasar;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using PureDefense.Logic;
using PureDefense.Logic.Stage;
using Quasar.Global;

using XMesh = Quasar.Meshes.XMesh;
using Quasar.Particles;

namespace PureDefense.Items.Game
{
    internal class TurretItem : RenderItem
    {
        private Turret turret;
		
		public Turret Turret
		{
			get { return turret; }
		}
		
		private RenderItem weapon;
		private float creationTime;
		/// <summary>
		/// Kept so upgrade events can replace its second texture.
		/// </summary>
		private Mesh baseMesh;
		private ParticleSystem shotParticles;
		/// <summary>
		/// A child of the weapon, so its world position follows the weapon's rise and rotation when
		/// particles burst.
		/// </summary>
		private Element shotPosition;

        public TurretItem(Turret turret, ParticleSystem shotParticles)
        {
            this.turret = turret;
			this.shotParticles = shotParticles;
			
            this.Transform.Translation = new Vector3(turret.Position.X, 0, turret.Position.Y);


			baseMesh = new XMesh("Turrets/Base");
			baseMesh.Texture = TextureManager.LoadTexture("Models/Turrets/BaseTex");
			// Only non-solar bases get the second texture slot that refreshUpgradePanel replaces;
			// solar bases skip it there too.
			if (!turret.IsSolarPlant)
			{
				baseMesh.FirstMaterial.Textures.Add(TextureManager.LoadTexture("Models/Turrets/BaseTex_upgrade0"));
				baseMesh.Shader = Quasar.Shaders.ShaderManager.Shaders["TurretBase"];
			}
			else
			{
				baseMesh.Shader = Quasar.Shaders.ShaderManager.Shaders["EnergyBase"];
			}
			baseMesh.Diffuse = Vector3.One;
			baseMesh.Ambient = Vector3.One;
			baseMesh.FirstMaterial.Shininess = 20;
			baseMesh.FirstMaterial.Specular = Vector3.One;
            this.addMesh(baseMesh);

			shotPosition = new Element();
			#region Weapon
			var weaponMesh = new XMesh("Turrets/" + Turret.TurretTypeText(turret.TurretType));
			if (turret.TurretType == Turret.TurretTypes.Energy)
			{
				// Adds float slot 0; DoUpdate writes weapon slot 0 for solar plants, so that write
				// needs the weapon mesh to have this slot.
				weaponMesh.FirstMaterial.FloatParameters.Add(0f);
			}
			weaponMesh.Texture = TextureManager.LoadTexture("Models/Turrets/" + Turret.TurretTypeText(turret.TurretType) + "Tex", true);

			weaponMesh.Shader = Quasar.Shaders.ShaderManager.Shaders["Turret"];
			// Reset to zero; Energy weapons keep it, and they never burst particles anyway.
			shotPosition.Transform.Translation = Vector3.Zero;
			switch (turret.TurretType)
			{
				case Turret.TurretTypes.AntiAir:
					// Muzzle offsets are in weapon space; negative Z points forward in XNA.
					shotPosition.Transform.Translation = new Vector3(0f, 6f, -2f);
					break;
				case Turret.TurretTypes.Artillery:
					shotPosition.Transform.Translation = new Vector3(0f, 7f, -4f);
					break;
				case Turret.TurretTypes.Cannon:
					shotPosition.Transform.Translation = new Vector3(0, 6f, -4);
					break;
				case Turret.TurretTypes.Freeze:
					shotPosition.Transform.Translation = new Vector3(0, 6.56f, 0);
					break;
				case Turret.TurretTypes.Gatling:
					shotPosition.Transform.Translation = new Vector3(0, 6f, -4);
					break;
				case Turret.TurretTypes.Energy:
					weaponMesh.Shader = Quasar.Shaders.ShaderManager.Shaders["EnergyTurret"];
					break;
				case Turret.TurretTypes.Radar:
					shotPosition.Transform.Translation = new Vector3(0, 7.6f, 1.55f);
					break;
				case Turret.TurretTypes.Standard:
				default:
					shotPosition.Transform.Translation = new Vector3(0, 5f, -4);
					break;
			}
			weaponMesh.Diffuse = Vector3.One;
			weaponMesh.Ambient = Vector3.One;
			weaponMesh.FirstMaterial.Specular = Vector3.One;
			weaponMesh.FirstMaterial.Shininess = 20;

			weapon = new RenderItem(weaponMesh);
			this.addChild(weapon);
			weapon.addChild(shotPosition);
			#endregion
			
            // Starts 5 units below ground; DoUpdate lifts it to 0.
            this.weapon.Transform.Translation = new Vector3(0, -5, 0);

			this.creationTime = Timer.DefaultTimer.TotalTimeSeconds;

			turret.OnShoot += new Action<Turret>(turret_OnShoot);
			turret.OnUpgrade += new Action<Turret>(turret_OnUpgrade);
			// Upgrade-available events use the same handler as upgrades; Dispose removes the same
			// pair.
			turret.OnUpgradeAvailable += new Action<Turret>(turret_OnUpgrade);
			// Sets the panel texture once at creation to match the current upgrade state.
			refreshUpgradePanel();
        }
		private void refreshUpgradePanel()
		{
			if (!turret.IsSolarPlant)
			{
				// E.g. upgrade level 2 with upgrades applicable loads
				// "Models/Turrets/BaseTex_upgrade2P".
				var tex = "Models/Turrets/BaseTex_upgrade" + turret.UpgradeLevel;
				if (turret.CanApplyUpgrades) tex += 'P';
				baseMesh.FirstMaterial.Textures[1] = TextureManager.LoadTexture(tex);
			}
		}

		void turret_OnUpgradeAvailable(Turret obj)
		{
			refreshUpgradePanel();
		}

		void turret_OnUpgrade(Turret obj)
		{
			refreshUpgradePanel();
		}

		public override void Dispose()
		{
			turret.OnShoot -= new Action<Turret>(turret_OnShoot);
			turret.OnUpgrade -= new Action<Turret>(turret_OnUpgrade);
			turret.OnUpgradeAvailable -= new Action<Turret>(turret_OnUpgrade);
			base.Dispose();
		}

		void turret_OnShoot(Turret obj)
		{
			// Energy and Radar turrets fire no muzzle particles.
			if (turret.TurretType != Turret.TurretTypes.Energy && turret.TurretType != Turret.TurretTypes.Radar)
			{
				shotParticles.Burst(shotPosition.Transform.WorldTranslation);
			}
		}

        protected override void DoUpdate()
        {
			if (turret.IsSolarPlant)
			{
				// Solar plant shader gets the gathered amount scaled so a full plant maps to 1.
				weapon.Mesh.FirstMaterial.FloatParameters[0] = turret.GatherableResources / GameGlobals.SolarPlantCapacity;
			}
            // During the rise, e.g. age 0.5 s gives a height of −2.5; at 1 s the lerp returns
            // exactly zero, which ends this branch for good.
            if (this.weapon.Transform.Translation.Y < 0)
            {
                float age = Timer.DefaultTimer.TotalTimeSeconds - this.creationTime;
                this.weapon.Transform.Translation = Vector3.Lerp(new Vector3(0, -5, 0), Vector3.Zero, GameMath.Clamp(0f, 1f, age));
			}
			else
			{
				if (turret.TurretType == Turret.TurretTypes.Radar)
				{
					// Radar spins at one radian per second of stage time.
					weapon.Transform.Rotation = weapon.Transform.Rotation * Quaternion.CreateFromAxisAngle(Vector3.Up, turret.Stage.Timer.LastIntervalSeconds);
				}
				else if (turret.TurretType != Turret.TurretTypes.Energy && turret.TurretType != Turret.TurretTypes.Freeze)
				{
					var angle = GameMath.VectorAngle(turret.LastEnemyShotPos - turret.Position);
					// Eases toward a yaw derived from the direction to the last shot position,
					// with a blend of 3 × frame time.
					weapon.Transform.Rotation = Quaternion.Lerp(weapon.Transform.Rotation, Quaternion.CreateFromAxisAngle(Vector3.Up, - angle - MathHelper.PiOver2), turret.Stage.Timer.LastIntervalSeconds * 3);
				}
			}
            base.DoUpdate();
        }
    }
}
