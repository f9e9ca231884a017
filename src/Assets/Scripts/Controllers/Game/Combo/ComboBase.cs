/*
 * Tracks one kill streak for a combo type and optional subtype and turns it into score. Each
 * AddKill bumps the count, may show a combo plate and report an achievement, restarts a countdown
 * and shortens the next one. When the countdown runs out, or CompleteCombo is called, OnComplete
 * awards points and starts a fresh streak. Countdowns live in _timerList and are advanced by
 * ProcessTimer, which Init registers with FrameCreator's fixed updates and Destruct unregisters.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.AchievementController.GOG;
using Assets.Scripts.Controllers.Engine;

namespace Assets.Scripts.Controllers.Game.Combo
{
    public class ComboBase : MonoBehaviour
    {
        public enum ComboTypeE { SingleKill,MultipleKill,WithoutPolice,ByRoom }
        protected int _timerDuration;
        protected int _timerMod;
        protected ComboTypeE _comboType;
        protected int _points;
        /// <summary>
        /// Label for each combo type, used in the score text; the ByRoom entry embeds the subtype
        /// given to Init.
        /// </summary>
        protected Dictionary<ComboTypeE,string> message = new Dictionary<ComboTypeE, string>();
        protected Dictionary<Weapon.WeaponTypeE, string> weaponTypeSubmessage = new Dictionary<Weapon.WeaponTypeE, string>();
        protected string _subtype;
        protected int killCount = 0;
        /// <summary>
        /// Countdowns keyed by combo type, so each key holds at most one; AddKill only ever uses
        /// the SingleKill key, whatever _comboType is.
        /// </summary>
        protected Dictionary<ComboTypeE,TimerCustom> _timerList = new Dictionary<ComboTypeE, TimerCustom>(); 
        /// <summary>
        /// Keys waiting for removal. ProcessRemove applies them after iteration, because removing
        /// from a Dictionary while enumerating its Keys throws.
        /// </summary>
        protected List<ComboTypeE> removeTimerList = new List<ComboTypeE>();
        /// <summary>
        /// Kill thresholds (5, 10, 15, 20) whose plate has already been shown in the current
        /// streak; cleared when the streak ends.
        /// </summary>
        protected List<int> shownComboPlate = new List<int>();

        /// <summary>
        /// Loads the per-instance values from the *Const fields, which a subclass overrides after
        /// calling this. Must run once per instance: the message entries are added with
        /// Dictionary.Add, so a second call throws on duplicate keys.
        /// </summary>
        public virtual void Init(ComboTypeE type, string subtype = "")
        {
            _timerDuration = _timerDurationConst;
            _timerMod = _timerModConst;
            _points = _pointsConst;
            _comboType = type;
            _subtype = subtype;
            FrameCreator.AddFixed(ProcessTimer);
            message.Add(ComboTypeE.SingleKill, " multiple kill");
            message.Add(ComboTypeE.MultipleKill, "mass kill");
            message.Add(ComboTypeE.WithoutPolice, "without police");
            message.Add(ComboTypeE.ByRoom, "in " + subtype);
        }

        public void AddKill()
        {
            killCount ++ ;
            ShowComboTable();
            // The countdown length is read before DecrementTimerDuration runs, so the shortening
            // only affects the next kill's window.
            AddTimer(_timerDuration, OnComplete,type: ComboTypeE.SingleKill);
            DecrementTimerDuration();
            GameController.Instance.guiComboController.UpdateComboMult(killCount);
        }

        public void CompleteCombo()
        {
            // Clearing first drops the pending countdown, so the streak ends now rather than when
            // that timer would run out.
            ClearLists();
            OnComplete();
        }

        /// <summary>
        /// A streak of one kill scores nothing; either way the next kill starts a new streak.
        /// Example: 4 kills at 12 points each award 48, labelled "X4".
        /// </summary>
        private void OnComplete()
        {
            if (killCount > 1)
            {
                int points = _points*killCount;
                GameController.Instance.AddComboScore(points,"X" + killCount + " " + message[_comboType]);
            }
            _timerDuration = _timerDurationConst;
            shownComboPlate.Clear();
            killCount = 0;
        }

        /// <summary>
        /// A null stype matches any subtype; otherwise the subtype must equal this combo's exactly.
        /// Example: a ByRoom combo with subtype "hall" matches (ByRoom, "hall") and (ByRoom, null)
        /// but not (ByRoom, "").
        /// </summary>
        public bool IsComboByTypeSubType(ComboTypeE type, string stype)
        {
            if(_comboType.Equals(type))
            {
                if (_subtype.Equals(stype) || stype == null)
                    return true;
            }
            return false;
        }

        public void Destruct()
        {
            FrameCreator.RemoveFixed(ProcessTimer);
            ClearLists();
        }

        private void ClearLists()
        {
            _timerList.Clear();
            removeTimerList.Clear();
            shownComboPlate.Clear();
        }

        private void DecrementTimerDuration()
        {
            // Shortens the window by _timerMod only while the result stays positive, then raises
            // it to a floor of 40. Example with ComboMultipleKill: 2000 drops by 20 per kill,
            // reaches 40 after 98 kills and stays there.
            if (_timerDuration - _timerMod > 0)
            {
                _timerDuration -= _timerMod;
            }
            if (_timerDuration <= 40)
            {
                _timerDuration = 40;
            }
        }

        private void ProcessTimer()
        {
            // Each countdown advances one step per fixed update; removals queued meanwhile are
            // applied only after the loop.
            foreach (ComboTypeE t in _timerList.Keys)
            {
                _timerList[t].ProcessTimer();
            }
            ProcessRemove();
        }

        private void ProcessRemove()
        {
            foreach (ComboTypeE key in removeTimerList)
            {
                RemoveTimerFromList(key);
            }
            removeTimerList.Clear();
        }

        private void AddTimer(int cnt, System.Action onComplete, ComboTypeE type = ComboTypeE.SingleKill, bool nullAfterComplete = true)
        {
            // An existing countdown for this key is removed at once rather than queued, because
            // Dictionary.Add in AddTimerToList would throw on the duplicate key.
            if (_timerList.ContainsKey(type))
            {
                RemoveTimer(type);
                ProcessRemove();
            }
            AddTimerToList(cnt, onComplete, type, nullAfterComplete);
        }

        private void AddTimerToList(int cnt, System.Action onComplete, ComboTypeE type = ComboTypeE.SingleKill, bool nullAfterComplete = true)
        {
            TimerCustom timer = new TimerCustom();
            timer.InitTimer(cnt, () => {
                if (onComplete != null) onComplete();
            }, nullAfterComplete);
            _timerList.Add(type, timer);
        }

        private void RemoveTimer(ComboTypeE key)
        {
            removeTimerList.Add(key);
        }

        private void RemoveTimerFromList(ComboTypeE key)
        {
            _timerList.Remove(key);
        }

        private void ShowComboTable()
        {
            // Plates and achievements only apply to SingleKill streaks. Each threshold fires once
            // per streak because shownComboPlate remembers it. At 10, 15 and 20 the achievement
            // goes to the GOG or the Steam achievement states, depending on IsGOG.
            if (_comboType.Equals(ComboTypeE.SingleKill))
            {
                if (killCount >= 5 && !shownComboPlate.Contains(5))
                {
                   GameController.Instance.ComboTableController.ShowComboTableAnimation(ComboTableController.ComboTableE.Combo);
                   shownComboPlate.Add(5);
                }
                if (killCount >= 10 && !shownComboPlate.Contains(10))
                {
                    GameController.Instance.ComboTableController.ShowComboTableAnimation(ComboTableController.ComboTableE.Combo);
                    if (!GameOptionsController.Instance.IsGOG)
                    {
                        AchievementController.AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill5PeopleInRow);
                    }
                    else
                    {
                        AchievementController.AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.Kill5PeopleInRow);
                    }
                    shownComboPlate.Add(10);
                }
                if (killCount >= 15 && !shownComboPlate.Contains(15))
                {
                    GameController.Instance.ComboTableController.ShowComboTableAnimation(ComboTableController.ComboTableE.Danger);
                    if (!GameOptionsController.Instance.IsGOG)
                    {
                        AchievementController.AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill10PeopleInRow);
                    }
                    else
                    {
                        AchievementController.AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.Kill10PeopleInRow);
                    }
                    shownComboPlate.Add(15);
                }
                if (killCount >= 20 && !shownComboPlate.Contains(20))
                {
                    GameController.Instance.ComboTableController.ShowComboTableAnimation(ComboTableController.ComboTableE.Danger);
                    if (!GameOptionsController.Instance.IsGOG)
                    {
                        AchievementController.AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill15PeopleInRow);
                    }
                    else
                    {
                        AchievementController.AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.Kill15PeopleInRow);
                    }
                    shownComboPlate.Add(20);
                }
            }
        }

        //points
        protected int _pointsConst = 12;
        //timer duration
        protected int _timerDurationConst = 100;
        /// <summary>
        /// Left at 0 here, so a plain ComboBase never shortens its window: 100 minus 0 stays above
        /// the floor of 40.
        /// </summary>
        protected int _timerModConst;
    }
}
