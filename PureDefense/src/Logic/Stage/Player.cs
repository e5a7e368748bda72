/*
 * Reads the first gamepad each frame and runs a small state machine over Playing, PurchaseMenu,
 * BuildMode and ActivateCarePackageMode. In Playing, A is routed by Interact to a turret action, a
 * care package pickup, or opening the purchase wheel on an empty buildable cell. The wheel's
 * choice comes back through OnHideTurretPurchaseScreen and leads to BuildMode, where A builds once
 * CanPlaceTurret allows it. Care packages that don't act at once put the player in
 * ActivateCarePackageMode, where the next A fires them at the cursor. The Map's turret and care
 * package grids and the stage's turret and enemy lists are the state shared with Stage.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Quasar.Global;
using Quasar.Input;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// The player of a stage: money, lives and the cursor cell moved with the d-pad. a on an empty
    /// cell opens the purchase wheel, then builds; a on a turret applies a waiting upgrade or
    /// collects a solar plant; a on a helipad takes its care package.
    /// </summary>
    class Player
    {
        /// <summary>
        /// Every state other than Playing is left with A or B (BuildMode takes A only where a
        /// turret can go); PurchaseMenu may lead on to BuildMode, and the others return to Playing.
        /// </summary>
        public enum PlayerStates { Playing, PurchaseMenu, BuildMode, ActivateCarePackageMode }

        private Stage stage;
        /// <summary>
        /// The helipad of the package being aimed; it stays there until fired.
        /// </summary>
        private Vector2 carePackageCell;
        /// <summary>
        /// Set to PlayerIndex.One in the constructor and never changed, so only that pad is read.
        /// </summary>
        private PlayerIndex owner;
        private int money;
        private int lives;
        private Vector2 currentCell;
        private PlayerStates state;
        private Turret.TurretTypes selectedTurretType;
        private CarePackages carePackageType;

        public PlayerIndex Owner
        {
            get { return owner; }
        }

        public int Money
        {
            get { return money; }
            set { money = value; }
        }

        public int Lives
        {
            get { return lives; }
            set { lives = value; }
        }

        public Vector2 CurrentCell
        {
            get { return currentCell; }
        }

        public PlayerStates State
        {
            get { return state; }
        }

        public Turret.TurretTypes SelectedTurretType
        {
            get { return selectedTurretType; }
        }

        public CarePackages CarePackageType
        {
            get { return carePackageType; }
        }

        public event Action OnShowTurretPurchaseScreen;
        /// <summary>
        /// Hides the wheel and gives the chosen type, TurretTypes.Count for none.
        /// </summary>
        public event Func<Turret.TurretTypes> OnHideTurretPurchaseScreen;
        public event Action<int> OnMoneySpent;

        public Player(Stage stage, int money, int lives)
        {
            this.stage = stage;
            this.owner = PlayerIndex.One;
            this.money = money;
            this.lives = lives;
            // The cursor starts at the map's centre by integer division, e.g. a 15 by 10 map gives
            // cell (7, 5).
            this.currentCell = new Vector2(stage.Map.Size.X / 2, stage.Map.Size.Y / 2);
        }

        /// <summary>
        /// An empty buildable cell, no turret and enough money.
        /// </summary>
        public bool CanPlaceTurret(Vector2 cell, Turret.TurretTypes type)
        {
            // Empty is the only buildable tile, the turret grid rules out a cell already built on,
            // and the price check keeps Build from overspending.
            return stage.Map.Definition.Contents[(int)cell.X, (int)cell.Y] == MapDefinition.TileContents.Empty &&
                stage.Map.GetTurret(cell) == null && Money >= GameGlobals.TurretPrice(type);
        }

        public void Update()
        {
            Gamepad pad = Gamepad.Instance(Owner);
            // Both presses are read once, so every branch below sees the same frame's input.
            bool a = pad.JustPressed(Buttons.A);
            bool b = pad.JustPressed(Buttons.B);

            // The wheel takes the d-pad while it is open.
            if (State != PlayerStates.PurchaseMenu)
                MoveCursor(pad);

            switch (State)
            {
                case PlayerStates.Playing:
                    if (a)
                        Interact();
                    break;
                case PlayerStates.PurchaseMenu:
                    if (a || b)
                    {
                        // B also calls the handler so the wheel is hidden, but its choice is
                        // discarded by the A check below; with no handler, Count means no choice
                        // and the menu simply closes.
                        Turret.TurretTypes chosen = OnHideTurretPurchaseScreen != null ? OnHideTurretPurchaseScreen() : Turret.TurretTypes.Count;
                        state = PlayerStates.Playing;
                        if (a && chosen != Turret.TurretTypes.Count)
                        {
                            selectedTurretType = chosen;
                            state = PlayerStates.BuildMode;
                        }
                    }
                    break;
                case PlayerStates.BuildMode:
                    // An A where the turret can't go leaves BuildMode as it is, so the player can
                    // move the cursor and try again; B cancels.
                    if (a && CanPlaceTurret(CurrentCell, SelectedTurretType))
                    {
                        Build();
                        state = PlayerStates.Playing;
                    }
                    else if (b)
                        state = PlayerStates.Playing;
                    break;
                case PlayerStates.ActivateCarePackageMode:
                    // On B the package is not fired and stays on its helipad, as TakeCarePackage
                    // left it there, so it can be taken again.
                    if (a)
                        FireCarePackage();
                    if (a || b)
                        state = PlayerStates.Playing;
                    break;
            }
        }

        private void MoveCursor(Gamepad pad)
        {
            Vector2 cell = CurrentCell;
            if (pad.JustPressed(Buttons.DPadLeft)) cell.X--;
            if (pad.JustPressed(Buttons.DPadRight)) cell.X++;
            if (pad.JustPressed(Buttons.DPadUp)) cell.Y--;
            if (pad.JustPressed(Buttons.DPadDown)) cell.Y++;
            // Clamping keeps the cursor within 0 to Size-1 on each axis, e.g. pressing left at x 0
            // gives -1, which becomes 0.
            currentCell = Vector2.Clamp(cell, Vector2.Zero, new Vector2(stage.Map.Size.X - 1, stage.Map.Size.Y - 1));
        }

        private void Interact()
        {
            Turret turret = stage.Map.GetTurret(CurrentCell);
            CarePackages package = stage.Map.GetCarePackage(CurrentCell);
            // A turret takes priority over a package, and a package over building; a turret with
            // no waiting upgrade that isn't a solar plant does nothing.
            if (turret != null)
            {
                if (turret.CanApplyUpgrades)
                    turret.ApplyUpgrade();
                else if (turret.IsSolarPlant)
                    money += turret.CollectResources();
            }
            else if (package != CarePackages.Count)
            {
                // Reached only from Playing, so the state TakeCarePackage checks afterwards tells
                // whether it entered ActivateCarePackageMode.
                TakeCarePackage(package);
            }
            else if (stage.Map.Definition.Contents[(int)CurrentCell.X, (int)CurrentCell.Y] == MapDefinition.TileContents.Empty)
            {
                // Only Empty tiles open the wheel; roads, water, bases and decoration do nothing.
                state = PlayerStates.PurchaseMenu;
                if (OnShowTurretPurchaseScreen != null)
                    OnShowTurretPurchaseScreen();
            }
        }

        private void Build()
        {
            // The turret goes both into the stage's list, which Stage updates each frame, and into
            // the map grid that GetTurret and CanPlaceTurret read.
            Turret turret = new Turret(stage, SelectedTurretType, CurrentCell);
            stage.Turrets.Add(turret);
            stage.Map.SetTurret(CurrentCell, turret);

            // Build is reached only right after CanPlaceTurret confirmed that Money covers this
            // price.
            int price = GameGlobals.TurretPrice(SelectedTurretType);
            money -= price;
            if (OnMoneySpent != null)
                OnMoneySpent(price);
        }

        #region Care packages
        private void TakeCarePackage(CarePackages package)
        {
            // Random stands for a kind that acts at once: the kinds played on the map are banned from it.
            if (package == CarePackages.Random)
                package = GameMath.Random.Next(2) == 0 ? CarePackages.Money : CarePackages.SpyPlane;
            // The kind and the helipad are remembered because the cursor moves before the package
            // is fired.
            carePackageType = package;
            carePackageCell = CurrentCell;

            // Money and the spy plane act at once; the others wait on their helipad until fired.
            if (package == CarePackages.Money)
                money += GameGlobals.CarePackageMoney;
            else if (package == CarePackages.SpyPlane)
                stage.StartSpyPlane();
            else
                state = PlayerStates.ActivateCarePackageMode;
            // Money and spy plane packages are removed from the helipad here; a waiting kind is
            // written back so the helipad stays taken until it is fired.
            stage.Map.SetCarePackage(CurrentCell, State == PlayerStates.ActivateCarePackageMode ? package : CarePackages.Count);
        }

        private void FireCarePackage()
        {
            // The helipad is freed first, so DropCarePackage can land a new package there.
            stage.Map.SetCarePackage(carePackageCell, CarePackages.Count);
            // Cells become world units by the same times-10 scale as Turret.Position, e.g. cell
            // (3, 4) gives (30, 40).
            Vector2 center = CurrentCell * 10;
            // Money, SpyPlane and Random never arrive here, since TakeCarePackage handles them
            // without entering this mode.
            switch (CarePackageType)
            {
                case CarePackages.AirStrike:
                    // Every enemy on the cursor's row or column.
                    foreach (Enemy enemy in stage.Enemies)
                    {
                        // Enemy positions are scaled back to cells, e.g. x 34 gives 3.4, which
                        // rounds to 3; an enemy on both the row and the column is still hit once.
                        if (Math.Round(enemy.Position.X / 10) == CurrentCell.X || Math.Round(enemy.Position.Y / 10) == CurrentCell.Y)
                            enemy.Hit(GameGlobals.AirStrikeDamage);
                    }
                    break;
                case CarePackages.Bombardment:
                    stage.StartBombardment(center);
                    break;
                case CarePackages.EMP:
                    foreach (Enemy enemy in stage.Enemies)
                    {
                        if (Vector2.Distance(enemy.Position, center) <= GameGlobals.EmpRange)
                            enemy.ApplyEMP();
                    }
                    break;
                case CarePackages.Experience:
                    // AddExperience may push a turret over its threshold and raise
                    // OnUpgradeAvailable.
                    foreach (Turret turret in stage.Turrets)
                    {
                        if (Vector2.Distance(turret.Position, center) <= GameGlobals.ExperienceRange)
                            turret.AddExperience(GameGlobals.ExperiencePackageAmount);
                    }
                    break;
            }
        }
        #endregion
    }
}
