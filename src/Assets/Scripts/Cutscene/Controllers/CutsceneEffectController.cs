using System;
using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
    /// <summary>
    /// Holds the scene's effect emitters by object name and reports through IsActed when the last
    /// requested act has run.
    /// </summary>
    public class CutsceneEffectController
    {
        /// <summary>
        /// Play turns the emitter on (restarting it if it was already on); Stop turns it off.
        /// </summary>
        public enum CutsceneEffectAct
        {
            Play,
            Stop
        }

        public static bool IsActed;

        private static GameObject _emmiters;

        private static readonly Dictionary<string, GameObject> Emmiters = new Dictionary<string, GameObject>();

        /// <summary>
        /// Expects a child named "Emmiters" under the cutscene root; its direct children are the
        /// emitters, and every one starts off.
        /// </summary>
        public static void Init(GameObject cut)
        {
            IsActed = false;
            Emmiters.Clear();
            _emmiters = GOManager.GetChildByName(cut, "Emmiters");

            foreach (Transform chi in _emmiters.transform)
            {
                chi.gameObject.SetActive(false);
                if (!Emmiters.ContainsKey(chi.name))
                    Emmiters.Add(chi.name, chi.gameObject);
            }
        }

        /// <summary>
        /// Names may be separated by newlines, commas or spaces. An unknown name is logged and
        /// skipped, so the act still completes.
        /// </summary>
        public static void EmmiterAct(string name, CutsceneEffectAct act)
        {
            IsActed = false;

            foreach (var emmiterName in name.Split(new[] { '\n', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                GameObject emmiter;
                if (!Emmiters.TryGetValue(emmiterName, out emmiter) || emmiter == null)
                {
                    Debug.Log("<color=red>Emmiter not found: </color>" + emmiterName);
                    continue;
                }

                switch (act)
                {
                    case CutsceneEffectAct.Play:
                        // Off and on again, so an emitter that is already running starts anew.
                        emmiter.SetActive(false);
                        emmiter.SetActive(true);
                        break;
                    case CutsceneEffectAct.Stop:
                        emmiter.SetActive(false);
                        break;
                }
            }

            IsActed = true;
        }

        public static void Destruct()
        {
            IsActed = false;
            _emmiters = null;
            Emmiters.Clear();
        }
    }
}
