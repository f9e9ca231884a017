/*
 * Plays the animated combo plates. Init loads the Gui/ComboTable prefab under the given parent and
 * finds the five plate animators by name. ShowComboTableAnimation schedules one of them on a
 * TaskExecutor, and ShowComboAnimation plays that plate, then fades it out and deactivates it.
 * Destruct destroys the loaded prefab.
 */
using System.ComponentModel.Design;
using App.View;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.SpriteManager;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class ComboTableController:MonoBehaviour
    {
	    public enum ComboTableE
	    {
		    No,Combo, Danger, Destructor, FireShow, SecretAgent
	    }

		private GameObject guiParent;
		private GameObject clip;
	    private TaskExecutor taskManager = new TaskExecutor();

		private tk2dSpriteAnimator comboAnimation;
		private tk2dSpriteAnimator dangerAnimation;
		private tk2dSpriteAnimator destructorAnimation;
		private tk2dSpriteAnimator fireShowAnimation;
		private tk2dSpriteAnimator secretAgentAnimation;

		public void Init(GameObject parent)
		{
			guiParent = parent;
			clip = GOManager.LoadFromResources("Gui/ComboTable", null);
			GOManager.SetParent(guiParent, clip);
			comboAnimation = GOManager.GetChildByName(clip, "Combo").GetComponent<tk2dSpriteAnimator>();
			dangerAnimation = GOManager.GetChildByName(clip, "Danger").GetComponent<tk2dSpriteAnimator>();
			destructorAnimation = GOManager.GetChildByName(clip, "Destructor").GetComponent<tk2dSpriteAnimator>();
			fireShowAnimation = GOManager.GetChildByName(clip, "FireShow").GetComponent<tk2dSpriteAnimator>();
			secretAgentAnimation = GOManager.GetChildByName(clip, "SecretAgent").GetComponent<tk2dSpriteAnimator>();
		}
		
	    public void Destruct()
	    {
			GOManager.Destroy(clip);
	    }
		
	    public void ShowComboTableAnimation(ComboTableE type)
	    {
		    // Each case adds the show action and then Pause(10) to taskManager, so every plate is
		    // followed by a pause in its task sequence. ComboTableE.No matches no case and does
		    // nothing.
		    switch (type)
		    {
				case ComboTableE.Combo:
					taskManager.AddInstantTask(new TaskAction(() =>
						{
							ShowComboAnimation(comboAnimation);
						}));
				taskManager.Pause(10);
				break;
				case ComboTableE.Danger:
					taskManager.AddInstantTask(new TaskAction(() =>
					{
						ShowComboAnimation(dangerAnimation);
					}));
				taskManager.Pause(10);
				break;
				case ComboTableE.Destructor:
					taskManager.AddInstantTask(new TaskAction(() =>
					{
						ShowComboAnimation(destructorAnimation);
					}));
				taskManager.Pause(10);
				break;
				case ComboTableE.FireShow:
					taskManager.AddInstantTask(new TaskAction(() =>
					{
						ShowComboAnimation(fireShowAnimation);
					}));
				taskManager.Pause(10);
				break;
		        case ComboTableE.SecretAgent:
					taskManager.AddInstantTask(new TaskAction(() =>
					{
						ShowComboAnimation(secretAgentAnimation);
					}));
				taskManager.Pause(10);
				break;
		    }
	    }

		private void ShowComboAnimation(tk2dSpriteAnimator animation)
		{
			// A fresh Alpha helper is made for each play and destroyed once its fade ends.
			Alpha animationAlpha = new Alpha(animation.gameObject);
			// Activated here because the previous play left the plate inactive after its fade.
			animation.gameObject.SetActive(true);
			animation.Play();
			// Assigned with =, so each play replaces any earlier completion handler on the same
			// animator.
			animation.AnimationCompleted = (a, b) =>
			{
				animationAlpha.FadeOut(0, 10, 100);
				animationAlpha.OnFadeOut = () =>
				{
					animation.gameObject.SetActive(false);
					animationAlpha.Destruct();
				};
			};
		}
    }
}
