/*
 * Defines the "Game" configuration section. It keeps the camera mode as an int item under the
 * "Camera" key, which the constructor adds with Overview as the default. The CameraMode property
 * casts that item to and from GameCamera.CameraModes on every access.
 */
using System;
using Quasar;
using Quasar.GameUtils.Config;
using Quasar.Input;
using Microsoft.Xna.Framework.Input;
using PureDefense.Items.Game;

namespace PureDefense.Config
{
    class GameConfigSection:ConfigSection
    {
        private const String SECTION_TITLE = "Game";

        #region Keys
        private const String CAMERA = "Camera";
        #endregion

        #region Properties

        /// <summary>
        /// Nothing is cached here: each get and set goes to the item the constructor added.
        /// </summary>
        public GameCamera.CameraModes CameraMode
        {
            get
            {
                return (GameCamera.CameraModes)this.GetItem<int>(CAMERA).Value;
            }
            set
            {
                this.GetItem<int>(CAMERA).Value = (int)value;
            }
        }
        #endregion

        public GameConfigSection()
            : base(SECTION_TITLE)
        {
            this.AddItem(ConfigParameter.CreateIntParameter(CAMERA, (int)GameCamera.CameraModes.Overview));
        }

        protected override void Gather()
        {
            
        }

        public override void Apply()
        {
            
            base.Apply();
        }
    }
}
