/*
 * Shows the level's score as five digit sprites plus padded text, the kill count and the NPC total
 * as counter sprites plus two-digit texts, and pulses the brightness of a knife background. Init
 * must run first: it looks children up by name, keeps the text wrappers and counter sprites in
 * static fields, and draws the current values. The static setters then update those shared
 * references without an instance, and each skips whatever Init did not find. Score and kills are
 * read from GameController, while the NPC start count and running total live in static counters
 * that ResetCounter zeroes.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.SpriteManager;
using Assets.Scripts.Npc;
using Assets.Scripts.Utilites.Addons;
using App.View;
using UnityEngine;
using System;

namespace Assets.Scripts.Controllers.Game {

    public class ScoreGui : MonoBehaviour {
        /// <summary>
        /// UpdateScore fills these from index 4 downward, so the score is right-aligned.
        /// </summary>
        private tk2dBaseSprite[] digits;
        private int _digitCount = 5;
        /// <summary>
        /// Static so the static SetNpcCount can reach it; it stays null until InitCounter finds a
        /// "count" child, and the setters check it before use.
        /// </summary>
        private static tk2dBaseSprite[] countDigits = null;

        private tk2dSprite _knifeBg;
        /// <summary>
        /// Largest start count reported by SetNpcStartCount since the last ResetCounter.
        /// </summary>
        private static int _npcStartCount;
        /// <summary>
        /// Running total raised by IncreaseTotalNpcCountAndUpdateGui and shown as the counter's
        /// total.
        /// </summary>
        private static int _totalNpcCount;

        private List<TimerCustom> _timerList = new List<TimerCustom>();

        /// <summary>
        /// Set at the end of Init; UpdateScore returns early until then, since digits is still
        /// unset.
        /// </summary>
        private bool _isinit;
        /// <summary>
        /// Rising phase of the knife pulse in FixedUpdate; the falling phase flag below is never
        /// cleared there.
        /// </summary>
        private bool _fadeKnifeRed;
        private bool _fadeKnifeGoBack;

        private static TKText scoreTitleText;
        private static TKText scoreTitleShadow;
        private static TKText scoreText;
        private static TKText scoreShadow;

        private static TKText killsTitleText;
        private static TKText killsTitleShadow;
        private static TKText killsText;
        private static TKText killsShadow;

        private static TKText maxText;
        private static TKText maxShadow;

        /// <summary>
        /// Инициализация очков.
        /// </summary>
        public void Init() {
            // Инициализация времени.
            digits = new tk2dBaseSprite[_digitCount];
            // The knife background is optional; without a "bg" child the pulse in FixedUpdate does
            // nothing.
            var knifeBg = GOManager.GetChildByName(gameObject, "bg");
            if (knifeBg != null) {
                _knifeBg = knifeBg.GetComponent<tk2dSprite>();
            }
            // Each digitN child must exist with a tk2dBaseSprite, because the lookup result is
            // dereferenced directly.
            for (var i = 0; i < _digitCount; i++) {
                digits[i] = GOManager.GetChildByName(gameObject, "digit" + i).GetComponent<tk2dBaseSprite>();
            }

            var pointsContainer = GOManager.GetChildByName(gameObject, "PointsContainer");
            // Without a PointsContainer no text wrappers are made, so SetScore, SetKills and
            // SetMax all return early; the kills block is only looked up inside this branch.
            if (pointsContainer != null) {
                var titleGo = GOManager.GetChildByName(pointsContainer, "Title");

                scoreTitleText = new TKText(GOManager.GetChildByName(titleGo, "TitleText"));
                scoreTitleShadow = new TKText(GOManager.GetChildByName(titleGo, "TitleShadow"));
                var scoreTitle = Lang.Transl("points").ToUpper();
                scoreTitleText.SetText(scoreTitle);
                scoreTitleShadow.SetText(scoreTitle);

                var scoreGo = GOManager.GetChildByName(pointsContainer, "Score");
                scoreText = new TKText(GOManager.GetChildByName(scoreGo, "ScoreText"));
                scoreShadow = new TKText(GOManager.GetChildByName(scoreGo, "ScoreShadow"));

                var killsContainer = GOManager.GetChildByName(gameObject, "KillsContainer");

                var killsTitleGo = GOManager.GetChildByName(killsContainer, "Title");
                killsTitleText = new TKText(GOManager.GetChildByName(killsTitleGo, "TitleText"));
                killsTitleShadow = new TKText(GOManager.GetChildByName(killsTitleGo, "TitleShadow"));
                var killsTitle = Lang.Transl("kills").ToUpper();
                killsTitleText.SetText(killsTitle);
                killsTitleShadow.SetText(killsTitle);

                var killsGo = GOManager.GetChildByName(killsContainer, "Score");
                killsText = new TKText(GOManager.GetChildByName(killsGo, "ScoreText"));
                killsShadow = new TKText(GOManager.GetChildByName(killsGo, "ScoreShadow"));
                maxText = new TKText(GOManager.GetChildByName(killsGo, "MaxText"));
                maxShadow = new TKText(GOManager.GetChildByName(killsGo, "MaxShadow"));
            }

            // The first UpdateScore has to follow setting _isinit, since it returns early until
            // the flag is true.
            InitCounter();
            _isinit = true;
            UpdateScore();
        }

        private void InitCounter() {
            var counterGo = GOManager.GetChildByName(gameObject, "count");
            // Layouts without a "count" child keep only the text displays, and the kills text is
            // not reset here.
            if (counterGo == null) {
                return;
            }

            countDigits = new tk2dBaseSprite[5];
            countDigits[0] = GOManager.GetChildByName(counterGo, "digit0").GetComponent<tk2dBaseSprite>();
            countDigits[1] = GOManager.GetChildByName(counterGo, "digit1").GetComponent<tk2dBaseSprite>();
            countDigits[2] = GOManager.GetChildByName(counterGo, "digit2").GetComponent<tk2dBaseSprite>();
            countDigits[3] = GOManager.GetChildByName(counterGo, "digit3").GetComponent<tk2dBaseSprite>();
            countDigits[4] = GOManager.GetChildByName(counterGo, "digit4").GetComponent<tk2dBaseSprite>();

            // Called with its default, so the kills text starts at "00".
            SetKills();
        }

        /// <summary>
        /// Сбросить счётчик.
        /// </summary>
        public static void ResetCounter() {
            // Only the counters are zeroed; the shown values stay until the next setter call.
            _npcStartCount = 0;
            _totalNpcCount = 0;
        }

        /// <summary>
        /// Установка генераторами NPC их стартового кол-ва 'modif'
        /// </summary>
        /// <param name="count">Предполагаемое кол-во заспавненных Npc.</param>
        public static void SetNpcStartCount(int count) {
            // The start count only grows: calls with 3, 2 and 5 leave it at 3, 3 and 5, and only
            // the rising calls redraw.
            if (_npcStartCount < count) {
                _npcStartCount = count;
                // Shows zero kills against the new start count as the total.
                SetNpcCount(0, _npcStartCount);
            }
        }

        /// <summary>
        /// Update информации по отображению на экран, количества NPC со времени старта уровня.
        /// </summary>
        public void UpdateNpcCount() {
        }

        /// <summary>
        /// Установить на счётчик кол-во NPC.
        /// </summary>
        /// <param name="count"> Значение.</param>
        public static void SetNpcCount(int count, int all = 0) {
            // Only one- and two-digit counts update the sprites; from 100 on the sprites keep
            // their last value while the kills text still updates. A layout without a "count"
            // child has no sprites, only the texts.
            if (count >= 0) {
                string countStr = count.ToString();
                if (countDigits != null)
                switch (countStr.Length) {
                    // A one-digit count fills slot 1 only; slot 0 keeps what it showed before.
                    case 1:
                        countDigits[1].SetSprite(countStr[0]);
                        break;
                    case 2:
                        countDigits[0].SetSprite(countStr[0]);
                        countDigits[1].SetSprite(countStr[1]);
                        break;
                }
                SetKills(countStr);
            }

            // A zero or negative total leaves the total sprites and max text as they were, so a
            // call with the default updates kills only.
            if (all > 0) {
                var s = all.ToString();
                // The total's digits go to slots 3 and 4: with all = 25, slot 3 gets '2' and slot 4
                // gets '5'; a one-digit total fills slot 4 only.
                if (countDigits != null)
                switch (s.Length) {
                    case 1:
                        countDigits[4].SetSprite(s[0]);
                        break;
                    case 2:
                        countDigits[3].SetSprite(s[0]);
                        if (s.Length >= 2)
                            countDigits[4].SetSprite(s[1]);
                        break;
                }
                SetMax(all.ToString());
            }
        }

        public void ResetKnife() {
            // Moves the knife background back to a fixed local position; relies on Init having
            // found the "bg" child.
            _knifeBg.transform.localPosition = new Vector3(-9f, 1f, 0.01f);
        }

        /// <summary>
        /// Увеличение кол-во NPC за все это время.
        /// </summary>
        /// <param name="value"></param>
        public static void IncreaseTotalNpcCountAndUpdateGui(int value) {
            _totalNpcCount += value;
            // The killed count is fetched fresh so both halves of the counter redraw together.
            SetNpcCount(GameController.Instance.GetKilled(), _totalNpcCount);
        }

        private void FixedUpdate() {
            // UP.
            if (_knifeBg != null && _fadeKnifeRed) {
                var hsbTemp = HSBColor.FromColor(_knifeBg.color);
                hsbTemp.b += 0.05f;
                // At 0.05 per step, brightness from 0 passes the 0.55 cap after about a dozen
                // physics steps; it is then clamped and the falling phase starts.
                if (hsbTemp.b > 0.55f) {
                    hsbTemp.b = 0.55f;
                    _fadeKnifeRed = false;
                    _fadeKnifeGoBack = true;
                }
                _knifeBg.color = HSBColor.ToColor(hsbTemp);
            }

            // DOWN.
            if (_knifeBg != null && !_fadeKnifeRed && _fadeKnifeGoBack) {
                var hsbTemp = HSBColor.FromColor(_knifeBg.color);
                hsbTemp.b -= 0.02f;
                // Falling by 0.02 from 0.55 reaches zero after about 28 steps; the color is then
                // set to a fixed near-black value, and since the falling flag stays true each
                // later step reapplies it.
                if (hsbTemp.b <= 0f) {
                    hsbTemp.b = 0f;
                    _knifeBg.color = new Color32(3, 0, 0, 226);
                } else {
                    _knifeBg.color = HSBColor.ToColor(hsbTemp);
                }
            }
        }

        /// <summary>
        /// Update информации по отображению на экран, очков.
        /// </summary>
        public void UpdateScore() {
            if (!_isinit) {
                return;
            }
            var scoreString = GameController.Instance.GetScore().ToString();
            SetNpcCount(GameController.Instance.GetKilled());
            // Starting from the last character at slot 4 right-aligns the score: 305 puts '5' in
            // slot 4, '0' in 3 and '3' in 2, leaving slots 0 and 1 as they were.
            var j = 4;
            for (var i = scoreString.Length - 1; i >= 0; i--) {
                digits[j].SetSprite(scoreString[i]);
                j--;
            }
            SetScore(scoreString);
        }

        /// <summary>
        /// Pads to four characters: "7" becomes "0007", "42" becomes "0042", "305" becomes "0305";
        /// longer strings pass unchanged.
        /// </summary>
        private static void SetScore(string count = "0000") {
            if (scoreText == null) {
                return;
            }
            var countS = count;
            if (count.Length < 2) {
                countS = "000" + count;
            } else if (count.Length < 3) {
                countS = "00" + count;
            } else if (count.Length < 4) {
                countS = "0" + count;
            }
            scoreText.SetText(countS);
            scoreShadow.SetText(countS);
        }

        /// <summary>
        /// Pads to two characters, so "7" shows as "07"; returns early when Init found no kills
        /// text.
        /// </summary>
        private static void SetKills(string count = "00") {
            if (killsText == null) {
                return;
            }
            var countS = count;
            if (count.Length < 2) {
                countS = "0" + count;
            }
            killsText.SetText(countS);
            killsShadow.SetText(countS);
        }

        /// <summary>
        /// Same two-digit padding as SetKills, applied to the total.
        /// </summary>
        private static void SetMax(string count = "00") {
            if (maxText == null) {
                return;
            }
            var countS = count;
            if (count.Length < 2) {
                countS = "0" + count;
            }
            maxText.SetText(countS);
            maxShadow.SetText(countS);
        }

        public static int GetTotalNpcCount() {
            return _totalNpcCount;
        }
    }
}
