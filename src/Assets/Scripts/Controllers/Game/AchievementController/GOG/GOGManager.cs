/*
 * Keeps one Unity object that holds GOG initialization state for the session. Initialized consults
 * Instance only when the game options report GOG, and Instance creates the object on first use;
 * its Awake runs Init once, keeps the object across scene loads and throws on a second successful
 * initialization.
 */
using System;
using Assets.Scripts.Controllers.Engine;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.AchievementController.GOG {
    [DisallowMultipleComponent]
    class GOGManager : MonoBehaviour {
        private static GOGManager s_instance = null;

        private static GOGManager Instance {
            get {
                // AddComponent runs Awake immediately, so s_instance is already set when this
                // returns.
                return s_instance ?? (new GameObject("GOGManager")).AddComponent<GOGManager>();
            }
        }

        private static bool s_EverInialized = false;
        private bool m_bInitialized = false;

        public static bool Initialized {
            get {
                // Non-GOG builds get false without touching Instance, so no manager object is
                // created.
                return GameOptionsController.Instance.IsGOG ? Instance.m_bInitialized : false;
            }
        }

        void Awake() {
            // A duplicate destroys its own GameObject, keeping the first as the only instance.
            if (s_instance != null) {
                Destroy(gameObject);
                return;
            }

            s_instance = this;

            if (s_EverInialized) {
                throw new Exception("Tried to Initialize the GOG twice in one session!");
            }

            DontDestroyOnLoad(gameObject);

            m_bInitialized = Init();

            if (!m_bInitialized) {
                Debug.LogError("Gog error initialization", this);
                return;
            }

            // This is set only on success, so a later manager may retry after a failed Init, but
            // one created after a success throws.
            s_EverInialized = true;
        }

        void OnEnable() {
            if (s_instance == null) {
                s_instance = this;
            }

            if (!m_bInitialized) {
                return;
            }
        }

        void OnDestroy() {
            if (s_instance != this) {
                return;
            }

            s_instance = null;

            if (!m_bInitialized) {
                return;
            }
        }

        void Update() {
            if (!m_bInitialized) {
                return;
            }
        }

        bool Init() {
            return true;
        }
    }
}
