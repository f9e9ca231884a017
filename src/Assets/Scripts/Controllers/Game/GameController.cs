using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Loaders;
using Assets.Scripts.Controllers.Game.Combo;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// The hub of a gameplay level: the containers of its NPCs, scene objects and HUD, the round's
    /// state (won, lost, score, kills, the player the police are after, the bodies they have to
    /// investigate) and the switches that allow the players to act. The level start adds it to an
    /// object, which makes it Instance, and then calls Init.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        public enum GameTypeE
        {
            SinglePlayer = 0,
            LocalCoop,
            Multiplayer,
            // Another name for a game with one player, as the input code calls it.
            Single = SinglePlayer,
        }

        public enum ShowMessageE
        {
            Dead,
            Busted,
            Score,
        }

        /// <summary>
        /// The local player is player 1, the one who also plays with the keyboard.
        /// </summary>
        private const int LOCAL_PLAYER_ID = 1;

        /// <summary>
        /// Fixed frames that the red flash takes to fade out.
        /// </summary>
        private const int RED_FLASH_FRAMES = 25;

        /// <summary>
        /// The saved round time counts sixtieths of a second, as the board reads it.
        /// </summary>
        private const int TIME_UNITS_PER_SECOND = 60;

        private static readonly TwitchPhraseController TwitchPhrases = new TwitchPhraseController();

        /// <summary>
        /// Items that all players share (keys, money, ...); the inventory screen shows them after
        /// the items of the players it follows.
        /// </summary>
        private static readonly List<ItemTemplate> CommonNpcItems = new List<ItemTemplate>();

        public static GameController Instance { get; private set; }

        public GameTypeE GameType = GameTypeE.SinglePlayer;
        public bool IsWorkshop;
        public bool IsWorkshopPlayMode;

        public bool PlayerCanControll = true;
        public bool PlayerCanAttack = true;
        public bool PlayerCanUse = true;
        /// <summary>
        /// Skips the players' control for one frame; the player's logic clears it.
        /// </summary>
        public bool IgnoreControllCheck;
        public bool IsWinGameWithCheat;

        /// <summary>
        /// The one the police are going to arrest; null when nobody is wanted.
        /// </summary>
        public NpcBase PoliceArrestNpc;
        public UObjectBase invisibleItemSpawner;

        /// <summary>
        /// Sends the players' input to the other clients; null unless a multiplayer room is joined.
        /// </summary>
        public PhotonView messenger;
        public TwitchPointCoinController twitchPointCoinController = new TwitchPointCoinController();

        public GameObject NpcContainer;
        public GameObject UObjectsContainer;
        public GameObject GuiContainer;
        public ScoreGui MainScreenScore;
        public GuiComboController guiComboController;
        public ComboTableController ComboTableController;

        private readonly List<NpcBase> _investigationBodyList = new List<NpcBase>();
        private ScreenInventory _screenInventory;
        private StatusBarController _statusBarController;
        private tk2dCamera _mainCamera;
        private GameObject _redFlash;
        private Alpha _redFlashAlpha;
        private GameObject _lightsOverlay;
        private NpcVehicleBaseAi _ambulance;
        private int _currentGameSeed;
        private int _score;
        private int _killed;
        private float _startTime;

        public int GetScore()
        {
            return _score;
        }

        public int GetKilled()
        {
            return _killed;
        }

        public bool IsWinGame { get; private set; }
        public bool IsLoosedGame { get; private set; }

        /// <summary>
        /// The game is paused while its time stands still.
        /// </summary>
        public bool Paused
        {
            get { return Time.timeScale == 0f; }
            set { Time.timeScale = value ? 0f : 1f; }
        }

        public static int GetPlayerId()
        {
            return LOCAL_PLAYER_ID;
        }

        public static TwitchPhraseController GetTwitchPhraseController()
        {
            return TwitchPhrases;
        }

        public static List<ItemTemplate> GetCommonNpcItemsList()
        {
            return CommonNpcItems;
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        /// <summary>
        /// Finds the level's containers (AssetRoot/Level/NpcContainer and
        /// AssetRoot/Level/UObjectsContainer), the HUD under "GuiContainer" and the camera tagged
        /// "MainCamera", and draws the seed that the spawners share for this round.
        /// </summary>
        public void Init()
        {
            var level = GOManager.GetChildByName(GameObject.Find("AssetRoot"), "Level");
            NpcContainer = GOManager.GetChildByName(level, "NpcContainer");
            UObjectsContainer = GOManager.GetChildByName(level, "UObjectsContainer");
            GuiContainer = GameObject.Find("GuiContainer");
            _redFlash = GOManager.GetChildByName(GuiContainer, "RedFlash");
            _lightsOverlay = GOManager.GetChildByName(GuiContainer, "LightsOverlay");

            var camera = GameObject.FindWithTag("MainCamera");
            _mainCamera = camera != null ? camera.GetComponent<tk2dCamera>() : null;

            CommonNpcItems.Clear();
            _currentGameSeed = Random.Range(1, int.MaxValue);
            _startTime = Time.time;

            _screenInventory = gameObject.AddComponent<ScreenInventory>();
            _screenInventory.Init();
            _statusBarController = gameObject.AddComponent<StatusBarController>();
            ScoreGui.ResetCounter();
            MainScreenScore = GOManager.GetChildByName(GuiContainer, "MainScreenScore").AddComponent<ScoreGui>();
            MainScreenScore.Init();

            // The combos of the level before are dropped: their timers no longer run.
            ComboController.Instance.Destruct();
            guiComboController = gameObject.AddComponent<GuiComboController>();
            guiComboController.Init();
            ComboTableController = gameObject.AddComponent<ComboTableController>();
            ComboTableController.Init(GuiContainer);
        }

        public ScreenInventory GetScreenInventory()
        {
            return _screenInventory;
        }

        public StatusBarController GetStatusBarConroller()
        {
            return _statusBarController;
        }

        public tk2dCamera GetMainCamera()
        {
            return _mainCamera;
        }

        public int GetCurrentGameSeed()
        {
            return _currentGameSeed;
        }

        /// <summary>
        /// Marks the round as won; a round already won or lost stays as it is. The save game
        /// completes its current level, with the round's score, its time in sixtieths of a second
        /// and the players' characters, moves on to the next level and is written.
        /// </summary>
        public void WinGame()
        {
            if (IsWinGame || IsLoosedGame)
                return;

            IsWinGame = true;
            // A running kill streak ends and scores, so that the saved score is the HUD's.
            ComboController.Instance.CompleteComboPrematurely(ComboBase.ComboTypeE.SingleKill);
            Debug.Log("GameController: level won, score " + _score + ", killed " + _killed);

            var save = SaveGameController.Instance.GetSaveGameData();
            var level = save.GetCurrentLevelData();
            if (level != null)
            {
                level.Score = _score;
                level.Time = (int)((Time.time - _startTime) * TIME_UNITS_PER_SECOND);
                foreach (var player in NpcController.GetAllPlayersList())
                    level.AddCompletedCharacter(player.StatusData.PlayerType);
            }
            save.NextLevel();
            SaveGameController.Instance.Save();
        }

        /// <summary>
        /// Shows the end-of-round message. Dead and Busted lose the round, unless it is already won.
        /// </summary>
        public void ShowMessage(ShowMessageE type)
        {
            if (type != ShowMessageE.Score && !IsWinGame && !IsLoosedGame)
            {
                IsLoosedGame = true;
                ShowRoundOverlay(type);
            }

            Debug.Log("GameController: " + type + ", score " + _score + ", killed " + _killed);
        }

        /// <summary>
        /// The end-of-round overlay ("Gui/WordsGui") over the HUD: the kills of all the NPCs of the
        /// round; a press after it starts the level again.
        /// </summary>
        private void ShowRoundOverlay(ShowMessageE type)
        {
            var clip = GOManager.LoadFromResources("Gui/WordsGui", GuiContainer);
            var wordsGuiManager = clip.AddComponent<WordsGuiManager>();
            wordsGuiManager.PlayMessage(type, _killed, ScoreGui.GetTotalNpcCount());
            StartCoroutine(RestartOnPress(wordsGuiManager, GOManager.GetChildByName(clip, "ContinueText")));
        }

        /// <summary>
        /// The press callback fires on any key down after it is assigned, so it is assigned only
        /// when the count has completed and the continue text shows.
        /// </summary>
        private IEnumerator RestartOnPress(WordsGuiManager wordsGuiManager, GameObject continueText)
        {
            while (!continueText.activeSelf)
                yield return null;
            wordsGuiManager.OnCompleteAndPressButton = () =>
            {
                wordsGuiManager.Destruct();
                Application.LoadLevel(Application.loadedLevelName);
            };
        }

        /// <summary>
        /// A kill by the player: it builds the kill combo and shows on the HUD.
        /// </summary>
        public void NotifyKillNpc(NpcBase victim)
        {
            _killed++;
            ComboController.Instance.UpdateCombo(ComboBase.ComboTypeE.SingleKill);
            MainScreenScore.UpdateScore();
        }

        /// <summary>
        /// Leaves the level for another scene; the main menu opens as action says.
        /// </summary>
        public void QuitLevel(AppLoaderMainMenu.AppLoaderAction action, string levelName)
        {
            ComboController.Instance.Destruct();
            AppLoaderMainMenu.Action = action;
            Application.LoadLevel(levelName);
        }

        /// <summary>
        /// Points for getting away from the police, shown over npc or, without one, over the local
        /// player.
        /// </summary>
        public void AddScoreEscape(int score, string text, NpcBase npc = null)
        {
            AddScore(score, text, npc, false);
        }

        /// <summary>
        /// Points for a kill by a trap, shown over the one who set it.
        /// </summary>
        public void AddScoreTraps(int score, string text, NpcBase userNpc)
        {
            AddScore(score, text, userNpc, false);
        }

        public void AddComboScore(int score, string text)
        {
            AddScore(score, text, null, true);
        }

        public void AddScore(int score, string text, NpcBase npc, bool combo = false)
        {
            _score += score;
            MainScreenScore.UpdateScore();

            var shownOn = npc ?? NpcController.GetPlayer(GetPlayerId());
            if (shownOn == null)
                return;

            if (combo)
                shownOn.ShowComboPoints(score, text);
            else
                shownOn.ShowPoints(score, text);
        }

        /// <summary>
        /// Flashes the "RedFlash" sprite of the HUD, when it has one, and fades it out.
        /// </summary>
        public void ActivateRedFlash()
        {
            if (_redFlash == null)
                return;

            if (_redFlashAlpha != null)
                _redFlashAlpha.Destruct();

            _redFlash.SetActive(true);
            var alpha = new Alpha(_redFlash);
            alpha.SetAlpha(1f);
            alpha.OnFadeOut = () => GOManager.SetActive(_redFlash, false);
            alpha.FadeOut(0f, RED_FLASH_FRAMES, 0);
            _redFlashAlpha = alpha;
        }

        /// <summary>
        /// Shows the police lights over the screen ("LightsOverlay" of the HUD, when it has one).
        /// </summary>
        public void ShowLightsOverlay()
        {
            GOManager.SetActive(_lightsOverlay, true);
        }

        public void SetPoliceArrestNpc(NpcBase npc)
        {
            PoliceArrestNpc = npc;
        }

        /// <summary>
        /// Nobody is wanted any more: the one who was is freed of the handcuffs.
        /// </summary>
        public void NullPoliceArrestNpc()
        {
            if (PoliceArrestNpc != null)
                PoliceArrestNpc.StatusData.IsHandcuffs = false;

            PoliceArrestNpc = null;
        }

        /// <summary>
        /// Every living bystander turns to the one the police are arresting.
        /// </summary>
        public void PointEveryoneToKiller()
        {
            if (PoliceArrestNpc == null)
                return;

            foreach (var npc in NpcController.GetNpcList())
            {
                if (npc == PoliceArrestNpc || npc.BaseAiComp == null || npc.StatusData.IsPlayer ||
                    npc.StatusData.IsCop || npc.StatusData.IsDead || npc.StatusData.IsArrested)
                    continue;

                npc.BaseAiComp.PointToTarget(PoliceArrestNpc);
            }
        }

        /// <summary>
        /// The bodies that the police still have to look at; the police take bodies out of it.
        /// </summary>
        public List<NpcBase> GetInvestigationBodyList()
        {
            return _investigationBodyList;
        }

        public void AddInvestigationBody(NpcBase body)
        {
            if (body != null && !_investigationBodyList.Contains(body))
                _investigationBodyList.Add(body);
        }

        /// <summary>
        /// Rebuilds the list from the level: every body reported to the police and not yet covered,
        /// and no other.
        /// </summary>
        public void ReSearchInvestigationList()
        {
            _investigationBodyList.RemoveAll(e => !IsToInvestigate(e));
            foreach (var npc in NpcController.GetNpcList().Where(IsToInvestigate))
                AddInvestigationBody(npc);
        }

        private static bool IsToInvestigate(NpcBase npc)
        {
            return NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.ReportedButNotCovered);
        }

        /// <summary>
        /// Sends an ambulance with doctors for the bodies, unless the one sent before is still out
        /// or doctors are in the level; it drives off when its doctors are gone.
        /// </summary>
        public void CheckAmbulance()
        {
            if ((_ambulance != null && !_ambulance.IsWaiting) || NpcController.GetNpcList().Any(e => e.StatusData.IsDoctor))
                return;

            var doctors = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Doctor };
            _ambulance = NpcVehicleController.Instance.DriveInNpcVehicleSub(
                NpcVehicleBaseAi.VehicleAiSubTypeE.Ambulance, doctors, string.Empty);
            if (_ambulance != null)
                _ambulance.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnAllSpawnedNpcNull, 0);
        }
    }
}
