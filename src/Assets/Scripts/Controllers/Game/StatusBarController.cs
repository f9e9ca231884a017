/*
 * Shows button prompts with text in three status bar slots: interaction, body interaction and
 * item. Awake loads one sign container prefab under each named bar object, hides it and
 * initializes its sign controller. Show methods set the button icon and text and raise a flag,
 * Hide methods lower it, and Update turns the flags into active states every frame, so a change
 * becomes visible on the next Update.
 */
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game {
    public class StatusBarController : MonoBehaviour {
        private GameObject statusBarInteraction;
        private GameObject statusBarBodyInteraction;
        private GameObject statusBarItem;

        private GameObject iteractionSignContainer;
        private UObjectSignController iteractionSignController;

        private GameObject iteractionBodySignContainer;
        private UObjectSignController iteractionBodySignController;

        private GameObject itemSignContainer;
        private UObjectSignController itemSignController;

        private bool showIteractionSignContainer;
        private bool showIteractionBodySignContainer;
        private bool showItemSignContainer;

        // Use this for initialization; on Awake, as the level's first items show their prompt
        // in the frame that adds this controller.
        private void Awake() {
            // GameObject.Find returns only active objects, so the three bars must be active when
            // Awake runs.
            statusBarInteraction = GameObject.Find("StatusBarInteraction");
            statusBarBodyInteraction = GameObject.Find("StatusBarBodyInteraction");
            statusBarItem = GameObject.Find("StatusBarItem");

            iteractionSignContainer = GOManager.LoadFromResources("Stuff/UObjSignContainer", statusBarInteraction);
            // Hidden until a Show call raises its flag.
            iteractionSignContainer.SetActive(false);
            iteractionSignController = iteractionSignContainer.GetComponent<UObjectSignController>();
            // Each controller is initialized with its own container.
            iteractionSignController.Init(iteractionSignContainer);

            iteractionBodySignContainer = GOManager.LoadFromResources("Stuff/UObjSignContainer", statusBarBodyInteraction);
            iteractionBodySignContainer.SetActive(false);
            iteractionBodySignController = iteractionBodySignContainer.GetComponent<UObjectSignController>();
            iteractionBodySignController.Init(iteractionBodySignContainer);

            itemSignContainer = GOManager.LoadFromResources("Stuff/UObjSignContainer", statusBarItem);
            itemSignContainer.SetActive(false);
            itemSignController = itemSignContainer.GetComponent<UObjectSignController>();
            itemSignController.Init(itemSignContainer);

        }

        private void Update() {
            // The flag alone decides visibility, so a Show followed by a Hide in the same frame
            // leaves the sign hidden.
            if (showIteractionSignContainer) {
                iteractionSignContainer.SetActive(true);
            } else {
                iteractionSignContainer.SetActive(false);
            }
            if (showIteractionBodySignContainer) {
                iteractionBodySignContainer.SetActive(true);
            } else {
                iteractionBodySignContainer.SetActive(false);
            }
            if (showItemSignContainer) {
                itemSignContainer.SetActive(true);
            } else {
                itemSignContainer.SetActive(false);
            }

        }

        public void ShowIteractionSign(string text) {
            // The button sign is passed as its string form, and the icon is set before the text.
            iteractionSignController.Play(InputButtonSignController.Instance.GetUseGoButtonSign().ToString());
            iteractionSignController.SetText(text);
            showIteractionSignContainer = true;
        }

        public void ShowReloadLevelSign(string text) {
            // Shares the interaction slot, so it replaces an interaction sign, and
            // HideIteractionSign or HideReloadLevelSign hides whichever is showing.
            iteractionSignController.Play(InputButtonSignController.Instance.GetAdvanceButton().ToString());
            iteractionSignController.SetText(text);
            showIteractionSignContainer = true;
        }

        public void HideReloadLevelSign() {
            showIteractionSignContainer = false;
        }

        public void ShowIteractionBodySign(string text) {
            iteractionBodySignController.Play(InputButtonSignController.Instance.GetPickButtonSign().ToString());
            iteractionBodySignController.SetText(text);
            showIteractionBodySignContainer = true;
        }

        public void ShowItemSign(string text) {
            itemSignController.Play(InputButtonSignController.Instance.GetUseItemButtonSign().ToString());
            itemSignController.SetText(text);
            showItemSignContainer = true;
        }
        
        public void ShowPickBodySign(string text) {
            // Uses the item slot and the use-item button rather than the body slot, so it replaces
            // an item sign and HideItemSign hides it.
            itemSignController.Play(InputButtonSignController.Instance.GetUseItemButtonSign().ToString());
            itemSignController.SetText(text);
            showItemSignContainer = true;
        }

        public void HideIteractionSign() {
            showIteractionSignContainer = false;
        }

        public void HideIteractionBodySign() {
            showIteractionBodySignContainer = false;
        }

        public void HideItemSign() {
            showItemSignContainer = false;
        }

    }
}
