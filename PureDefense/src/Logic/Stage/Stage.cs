/*
 * Runs one level frame by frame: Update advances the stage's own Timer only in Playing and Ending,
 * steps through Created, ShowingMessage, Playing, Ending and Finished, and removes dead enemies
 * after a delay. While playing, UpdatePlaying runs player input, wave spawning, turrets and
 * enemies in that order, applies any running bombardment, drops care packages at a fixed interval
 * and checks for the end. Map, Player and WaveManager are built in the constructor and reach the
 * rest of the stage through their stage reference. MessageAccepted must be called from outside to
 * leave ShowingMessage, and Pause and Resume save and restore the state.
 */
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
        /// <summary>
        /// Pause writes this only when not already paused, so calling Pause twice still resumes to
        /// the state before the first call.
        /// </summary>
        private StageState stateBeforePause;
        private float endingStart;
        /// <summary>
        /// The next drop time steps forward by the interval instead of restarting from now, so
        /// drops stay on a fixed schedule.
        /// </summary>
        private float nextCarePackageTime = GameGlobals.CarePackageInterval;
        /// <summary>
        /// End times in stage seconds; each effect is active while the timer is before its end.
        /// </summary>
        private float spyPlaneEnd, bombardmentEnd;
        private Vector2 bombardmentCenter;
        private LevelDefinition levelDefinition;
        private Timer timer;
        private Map map;
        private Player player;
        private WaveManager waveManager;
        private StageState stageState;
        private List<Enemy> enemies;
        private List<Turret> turrets;

        public LevelDefinition LevelDefinition
        {
            get { return levelDefinition; }
        }

        public Timer Timer
        {
            get { return timer; }
        }

        public Map Map
        {
            get { return map; }
        }

        public Player Player
        {
            get { return player; }
        }

        public WaveManager WaveManager
        {
            get { return waveManager; }
        }

        public StageState StageState
        {
            get { return stageState; }
        }

        /// <summary>
        /// Spawned enemies; one leaves GameGlobals.CorpseTime after it is killed or reaches the base.
        /// </summary>
        public List<Enemy> Enemies
        {
            get { return enemies; }
        }

        /// <summary>
        /// Built turrets; they stay for the whole stage.
        /// </summary>
        public List<Turret> Turrets
        {
            get { return turrets; }
        }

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

        /// <summary>
        /// Every enemy is held while a bombardment lasts.
        /// </summary>
        public bool IsBombarding
        {
            get { return Timer.TotalTimeSeconds < bombardmentEnd; }
        }

        /// <summary>
        /// Read once the stage has ended: it ended with lives left.
        /// </summary>
        public bool WonLevel
        {
            get { return Player.Lives > 0; }
        }

        public Stage(LevelDefinition level)
        {
            this.levelDefinition = level;
            this.timer = new Timer();
            this.map = new Map(level.Map);
            this.player = new Player(this, level.InitialMoney, level.InitialLives);
            this.waveManager = new WaveManager(this, level.Waves);
            this.enemies = new List<Enemy>();
            this.turrets = new List<Turret>();
            // Created makes the first Update raise the briefing.
            this.stageState = StageState.Created;
        }

        #region States
        public void MessageAccepted()
        {
            stageState = StageState.Playing;
        }

        public void Pause()
        {
            if (StageState != StageState.Paused)
            {
                stateBeforePause = StageState;
                stageState = StageState.Paused;
            }
        }

        public void Resume()
        {
            if (StageState == StageState.Paused)
                stageState = stateBeforePause;
        }
        #endregion

        /// <summary>
        /// Called once a frame.
        /// </summary>
        public void Update()
        {
            // Elapsed time is zero in Created, ShowingMessage, Paused and Finished, so the timer,
            // turrets, enemies and effect windows all stand still then.
            float seconds = (StageState == StageState.Playing || StageState == StageState.Ending) ? Timer.DefaultTimer.LastIntervalSeconds : 0;
            Timer.Update(seconds);

            switch (StageState)
            {
                case StageState.Created:
                    // The state changes before the event is raised, so the briefing is shown only
                    // once; the stage then waits in ShowingMessage for MessageAccepted.
                    stageState = StageState.ShowingMessage;
                    if (OnShowBriefing != null)
                        OnShowBriefing();
                    break;
                case StageState.Playing:
                    UpdatePlaying(seconds);
                    break;
                case StageState.Ending:
                    // The delay runs on the stage timer, so pausing during Ending lengthens it;
                    // Finished has no case, so OnGameFinished is raised once.
                    if (Timer.TimeSince(endingStart) >= GameGlobals.EndingTime)
                    {
                        stageState = StageState.Finished;
                        if (OnGameFinished != null)
                            OnGameFinished(this);
                    }
                    break;
            }

            // The fallen stay listed a moment, so their items can show it.
            for (int i = Enemies.Count - 1; i >= 0; i--)
            {
                // Walking backwards keeps RemoveAt from skipping the next entry.
                if (!Enemies[i].IsAlive && Timer.TimeSince(Enemies[i].DeathTime) > GameGlobals.CorpseTime)
                    Enemies.RemoveAt(i);
            }
        }

        private void UpdatePlaying(float seconds)
        {
            // Input runs first, so a turret built this frame is already in Turrets for the loop
            // below, and an enemy spawned this frame moves in the same frame.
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

            // At most one package drops per frame; if several intervals pass in one frame, the
            // rest follow on later frames.
            if (Timer.TotalTimeSeconds >= nextCarePackageTime)
            {
                Map.DropCarePackage();
                nextCarePackageTime += GameGlobals.CarePackageInterval;
            }

            bool enemyAlive = false;
            foreach (Enemy enemy in Enemies)
            {
                if (enemy.IsAlive)
                {
                    enemyAlive = true;
                    break;
                }
            }
            // Enemies still kept as corpses don't count as alive, so the last kill can end the
            // stage while its corpse is still listed.
            if (Player.Lives == 0 || (WaveManager.AllSpawned && !enemyAlive))
            {
                stageState = StageState.Ending;
                // Records the start of the Ending delay checked in Update.
                endingStart = Timer.TotalTimeSeconds;
            }
        }

        public void SpawnEnemy(Enemy.EnemySpawnData spawnData, Point gate)
        {
            Enemy enemy = new Enemy(this, spawnData, gate);
            Enemies.Add(enemy);
            if (OnEnemySpawned != null)
                OnEnemySpawned(enemy);
        }

        #region Care packages
        public void StartSpyPlane()
        {
            // A second spy plane restarts the window from now rather than adding to it;
            // StartBombardment likewise replaces both the centre and the end time.
            spyPlaneEnd = Timer.TotalTimeSeconds + GameGlobals.SpyPlaneTime;
        }

        /// <summary>
        /// Shells the area around the center (world units) for a while.
        /// </summary>
        public void StartBombardment(Vector2 center)
        {
            bombardmentCenter = center;
            bombardmentEnd = Timer.TotalTimeSeconds + GameGlobals.BombardmentTime;
        }
        #endregion
    }
}
