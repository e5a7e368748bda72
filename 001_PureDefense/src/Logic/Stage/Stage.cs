using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar;
using PureDefense.Logic.Mode.Campaign;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// One level being played. It shows its briefing first, plays once the message is accepted and
    /// ends when every wave is spawned and no enemy is left (won) or the lives run out (lost). Its
    /// own Timer runs only while playing or ending, so pauses and messages stop the world.
    /// </summary>
    class Stage
    {
        private StageState stateBeforePause;
        private float endingStart;
        private float nextCarePackageTime = GameGlobals.CarePackageInterval;
        private float spyPlaneEnd, bombardmentEnd;
        private Vector2 bombardmentCenter;

        public LevelDefinition LevelDefinition { get; private set; }
        public Timer Timer { get; private set; }
        public Map Map { get; private set; }
        public Player Player { get; private set; }
        public WaveManager WaveManager { get; private set; }
        public StageState StageState { get; private set; }
        // Spawned enemies; one leaves GameGlobals.CorpseTime after it is killed or reaches the base.
        public List<Enemy> Enemies { get; private set; }
        // Built turrets; they stay for the whole stage.
        public List<Turret> Turrets { get; private set; }

        public event Action OnShowBriefing;
        public event Action<Stage> OnGameFinished;
        public event Action<Enemy> OnEnemySpawned;

        public bool IsPaused
        {
            get { return StageState == StageState.Paused; }
        }

        public bool IsInPlayableState
        {
            get { return StageState == StageState.Playing; }
        }

        public bool IsSpyPlaneActive
        {
            get { return Timer.TotalTimeSeconds < spyPlaneEnd; }
        }

        // Every enemy is held while a bombardment lasts.
        internal bool IsBombarding
        {
            get { return Timer.TotalTimeSeconds < bombardmentEnd; }
        }

        // Read once the stage has ended: it ended with lives left.
        public bool WonLevel
        {
            get { return Player.Lives > 0; }
        }

        public Stage(LevelDefinition level)
        {
            this.LevelDefinition = level;
            this.Timer = new Timer();
            this.Map = new Map(level.Map);
            this.Player = new Player(this, level.InitialMoney, level.InitialLives);
            this.WaveManager = new WaveManager(this, level.Waves);
            this.Enemies = new List<Enemy>();
            this.Turrets = new List<Turret>();
            this.StageState = StageState.Created;
        }

        #region States
        public void MessageAccepted()
        {
            StageState = StageState.Playing;
        }

        public void Pause()
        {
            if (StageState != StageState.Paused)
            {
                stateBeforePause = StageState;
                StageState = StageState.Paused;
            }
        }

        public void Resume()
        {
            if (StageState == StageState.Paused)
                StageState = stateBeforePause;
        }
        #endregion

        // Called once a frame.
        public void Update()
        {
            float seconds = (StageState == StageState.Playing || StageState == StageState.Ending) ? Timer.DefaultTimer.LastIntervalSeconds : 0;
            Timer.Update(seconds);

            switch (StageState)
            {
                case StageState.Created:
                    StageState = StageState.ShowingMessage;
                    if (OnShowBriefing != null)
                        OnShowBriefing();
                    break;
                case StageState.Playing:
                    UpdatePlaying(seconds);
                    break;
                case StageState.Ending:
                    if (Timer.TimeSince(endingStart) >= GameGlobals.EndingTime)
                    {
                        StageState = StageState.Finished;
                        if (OnGameFinished != null)
                            OnGameFinished(this);
                    }
                    break;
            }

            // The fallen stay listed a moment, so their items can show it.
            Enemies.RemoveAll(e => !e.IsAlive && Timer.TimeSince(e.DeathTime) > GameGlobals.CorpseTime);
        }

        private void UpdatePlaying(float seconds)
        {
            Player.Update();
            WaveManager.Update();
            foreach (Turret turret in Turrets)
                turret.Update(seconds);
            foreach (Enemy enemy in Enemies)
            {
                enemy.Update(seconds);
                if (IsBombarding && Vector2.Distance(enemy.Position, bombardmentCenter) <= GameGlobals.BombardmentRange)
                    enemy.Hit(GameGlobals.BombardmentDamage * seconds);
            }

            if (Timer.TotalTimeSeconds >= nextCarePackageTime)
            {
                Map.DropCarePackage();
                nextCarePackageTime += GameGlobals.CarePackageInterval;
            }

            if (Player.Lives == 0 || (WaveManager.AllSpawned && !Enemies.Exists(e => e.IsAlive)))
            {
                StageState = StageState.Ending;
                endingStart = Timer.TotalTimeSeconds;
            }
        }

        internal void SpawnEnemy(Enemy.EnemySpawnData spawnData, Point gate)
        {
            Enemy enemy = new Enemy(this, spawnData, gate);
            Enemies.Add(enemy);
            if (OnEnemySpawned != null)
                OnEnemySpawned(enemy);
        }

        #region Care packages
        internal void StartSpyPlane()
        {
            spyPlaneEnd = Timer.TotalTimeSeconds + GameGlobals.SpyPlaneTime;
        }

        // Shells the area around the center (world units) for a while.
        internal void StartBombardment(Vector2 center)
        {
            bombardmentCenter = center;
            bombardmentEnd = Timer.TotalTimeSeconds + GameGlobals.BombardmentTime;
        }
        #endregion
    }
}
