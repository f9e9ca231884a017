/*
 * Runs the cutscene's Screenplay asset as a Behavior Designer tree on this GameObject and builds
 * the child hierarchy a cutscene object needs. StartBeh adds and starts the tree, and StopBeh
 * disables the tree that StartBeh stored, so it depends on StartBeh having run first.
 * InitComponent creates the Scene, Animations, Emmiters and FocusPoints children only where no
 * child of that name exists, so running it again does not duplicate them.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class CutsceneComponent : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector; when it is empty, StartBeh logs an error and starts nothing.
        /// </summary>
        public ExternalBehavior Screenplay;

        private BehaviorTree _sceneTree;

        public void StartBeh()
        {
            if (Screenplay == null)
            {
                Debug.LogError("Cutscene " + gameObject.name + " hasn`t SceneBeh");
                return;
            }

            // Each call adds another BehaviorTree component, and any tree added earlier stays on
            // the object.
            _sceneTree = gameObject.AddComponent<BehaviorTree>();
            // Auto-start stays off while the external behavior is assigned, then is switched back
            // on before the explicit Start call.
            _sceneTree.StartWhenEnabled = false;
            _sceneTree.ExternalBehavior = Screenplay;

            _sceneTree.StartWhenEnabled = true;

            _sceneTree.Start();
        }
        public void StopBeh()
        {
            // Before any StartBeh call _sceneTree is null, so this line throws a
            // NullReferenceException.
            _sceneTree.StartWhenEnabled = false;
            _sceneTree.ExternalBehavior = Screenplay;
            _sceneTree.PauseWhenDisabled = true;
            // Passing false asks the tree to stop rather than pause.
            _sceneTree.DisableBehavior(false);
        }

        public void InitComponent()
        {
            // Scene
            var scene = Core.GameObjectManager.GOManager.GetChildByName(gameObject, "Scene");
            // The whole Scene subtree, both backgrounds included, is built only when no Scene
            // child exists; an existing Scene is left untouched.
            if (scene == null)
            {
                var newScene = new GameObject { name = "Scene" };
                Core.GameObjectManager.GOManager.SetParent(gameObject, newScene, true);

                // The back background starts inactive and the front one active, and both use the
                // same sprite from the scDialogBg collection.
                var backBg = new GameObject { name = "_BgBack", active = false };
                var backSprite = backBg.AddComponent<tk2dSprite>();
                Core.SpriteManager.SpriteManager.SetSprite(backSprite, "scDialogBg", "blackBg");
                Core.GameObjectManager.GOManager.SetParent(newScene, backBg, true);

                var frontBg = new GameObject { name = "_BgFront", active = true };
                var frontSprite = frontBg.AddComponent<tk2dSprite>();
                Core.SpriteManager.SpriteManager.SetSprite(frontSprite, "scDialogBg", "blackBg");
                Core.GameObjectManager.GOManager.SetParent(newScene, frontBg, true);

                var shader = Shader.Find("tk2d/BlendVertexColor");
                // If the shader is not found, both sprites keep the default shader of their
                // material.
                if (shader != null)
                {
                    backBg.GetComponent<Renderer>().material.shader = shader;
                    frontBg.GetComponent<Renderer>().material.shader = shader;
                }
            }

            // Animations
            var animations = Core.GameObjectManager.GOManager.GetChildByName(gameObject, "Animations");
            if (animations == null)
            {
                var newAnimations = new GameObject { name = "Animations" };
                Core.GameObjectManager.GOManager.SetParent(gameObject, newAnimations, true);
            }

            // Emitters
            var emmiters = Core.GameObjectManager.GOManager.GetChildByName(gameObject, "Emmiters");
            if (emmiters == null)
            {
                var newEmmiters = new GameObject { name = "Emmiters" };
                Core.GameObjectManager.GOManager.SetParent(gameObject, newEmmiters, true);
            }

            // FocusPoints
            var focusPoints = Core.GameObjectManager.GOManager.GetChildByName(gameObject, "FocusPoints");
            if (focusPoints == null)
            {
                var newFocusPoints = new GameObject { name = "FocusPoints" };
                Core.GameObjectManager.GOManager.SetParent(gameObject, newFocusPoints, true);

                // A newly built FocusPoints group always gets one Start child that carries a
                // CutsceneZoomPoint.
                var startFocusPoint = new GameObject { name = "Start" };
                Core.GameObjectManager.GOManager.SetParent(newFocusPoints, startFocusPoint, true);
                startFocusPoint.AddComponent<CutsceneZoomPoint>();
            }
        }
    }
}
