/*
 * Runs a player character each frame: it turns control flags into movement, animation, attacks,
 * body handling, item use and special moves. Init adds a Unity CharacterController and a
 * CharController to the NPC, then registers UpdateControll and the CharController's UpdateCode
 * with FrameCreator; Destruct removes both. Each UpdateControll call first checks status flags,
 * then fills NpcControllData through UpdateControllData (local values, or a remote cache in
 * multiplayer). It runs one action branch, then use, body pickup, the saw emitter and shotgun
 * targeting. Attack damage is applied later, from callbacks set on the animator, and
 * shotGunVictimList, _danceTimerCnt, _deltaTranslate and spotedBody carry state between frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace Assets.Scripts.Char {
	public class CharLogic: NpcBaseAi {

		#region Fields
		/// <summary>
		/// ProcessDance counts one per call while Dance is held. It looks for a nearby watcher once
		/// the count reaches this value, and UpdateControllData sets the count back to zero
		/// whenever Dance is off.
		/// </summary>
		public const int MASSACRE_TIMEOUT = 100;

		private int _uObjectUsabilityRadius = 100;
		/// <summary>
		/// Holds the clip position from the last walking frame. MovementManagement subtracts it to
		/// get the per-frame displacement, then stores the current position in it.
		/// </summary>
		private Vector3 _deltaTranslate = Vector3.zero;
		/// <summary>
		/// The Unity CharacterController on the NPC's clip; all player movement goes through its
		/// Move call, and Destruct sets it to null.
		/// </summary>
		private UnityEngine.CharacterController _pers;
		/// <summary>
		/// Set only when Init gets past the Clip check; UpdateControll does nothing while it is
		/// false.
		/// </summary>
		private bool _isInit;
		private int _danceTimerCnt;
		/// <summary>
		/// NPCs whose IsShotgunTarget flag this class has set; RemoveShotGunTarget clears the flag
		/// on each of them before emptying the list, so no mark stays behind.
		/// </summary>
		private List<NpcBase> shotGunVictimList = new List<NpcBase> ();
		private CharController _charController;
		/// <summary>
		/// Holds the latest ControllData passed to RemoteControllUpdate; in multiplayer it becomes
		/// NpcControllData for characters that belong to another player.
		/// </summary>
		private ControllData _controllDataCache = new ControllData();
		private bool remoteRecieved;
		/// <summary>
		/// The body last shown in the status bar prompt, so UpdateBodySign only touches the status
		/// bar when the body in reach changes.
		/// </summary>
		private NpcBase spotedBody;
		private bool hasHostage;
		/// <summary>
		/// Used in MovementManagement to keep the character inside the camera view in modes other
		/// than single player.
		/// </summary>
		private tk2dCamera _mainCamera;
		#endregion

		#region EventsHandlers

		/// <summary>
		/// Base setup runs first. If the NPC has no Clip, the method returns before anything is
		/// added or registered, so the character gets no per-frame updates at all.
		/// </summary>
		public override void Init(NpcBase npc) {
			base.Init(npc);

			if (Npc.GetNpcCompsData().Clip == null) {
				return;
			}
			Npc.ParamsData.IsCharController = true;
			// Reuses a CharacterController already on the clip and only adds one when GetComponent
			// finds none.
			_pers = Npc.GetNpcCompsData().Clip
			          .GetComponent<UnityEngine.CharacterController>() ??
			        Npc.GetNpcCompsData().Clip
			          .AddComponent<UnityEngine.CharacterController>();

			Npc.SetHighLight(true);
			_isInit = true;
			Npc = npc;
			_mainCamera = GameController.Instance.GetMainCamera();
			_charController = Npc.BaseAiComp.gameObject.AddComponent<CharController>();
			_charController.Init(Npc.PlayerId);
			LevelManager.InitWarFog();
			_charController.keyPressSequence = string.Empty;
			// Both per-frame callbacks are registered here and removed in Destruct.
			FrameCreator.AddNormal(UpdateControll);
			FrameCreator.AddNormal(_charController.UpdateCode);
		}

		#endregion

		#region PublicMethods

		/// <summary>
		/// If a body is in reach and the PlayerCanPickBody status holds, the player picks it up; if
		/// a body is in reach but that status fails, nothing happens. If no body is in reach,
		/// kill-and-hide objects in range are tried. When they report 0, the carried body is laid
		/// down and the body trap signs are hidden.
		/// </summary>
		public void PickBodyInRange() {
			if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanUseUObject)) {
				return;
			}
			NpcBase body = NpcController.GetBodytoPick(Npc);

			if (body != null) {
				if (NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.PlayerCanPickBody)) {
					PickBodyActByPlayer(body);
				}
			}else {
				int result = UseKillAndHideBodyInRange(Npc);
				if (result == 0) {
					LieDownBodyAndRestoreSpeed();
					UObjectsController.ShowHideBodyTraps(false);
				}
			}
		}

		/// <summary>
		/// Variant used by Hellsing characters. The character itself is removed from the candidate
		/// list, and the rest are sorted by distance between raycast positions. The nearest body is
		/// picked up directly if it is closer than 10 units; otherwise the hellhound's chains are
		/// stopped and it runs the PickBodyHellhound tree. For example, a nearest body at 7 units
		/// is picked up, while one at 25 units sends the hellhound.
		/// </summary>
		public void PickBodyInRangeHellsing() 
        {
            if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanUseUObject)) {
                return;
            }
            var bodies = NpcController.GetBodytoPickList();
            bodies.RemoveAll(e => e.GetinstId() == this.Npc.GetinstId());
            // With no candidates, or without pickup permission, this falls back to the same
            // kill-and-hide path as PickBodyInRange.
            if (bodies.Count <= 0 || !NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.PlayerCanPickBody)) {
                int result = UseKillAndHideBodyInRange(Npc);
                if (result == 0) {
                    LieDownBodyAndRestoreSpeed();
                    UObjectsController.ShowHideBodyTraps(false);
                }
                return;
            }
            bodies = bodies.OrderBy(o => Vector3.Distance(this.Npc.GetReyCastPosition(), o.GetReyCastPosition())).ToList();

            if (Vector3.Distance(this.Npc.GetReyCastPosition(), bodies[0].GetReyCastPosition()) < 10) {
                PickBodyActByPlayer(bodies[0]);
            } else {
                var hellhound = NpcController.GetHellhound();
                if (hellhound != null && hellhound.BaseAiComp != null) {
                    hellhound.BaseAiComp.StopAllChains(true);
                    BehaviourController.LoadAndRunTree(hellhound.BaseAiComp, BehaviourController.TreeBehE.PickBodyHellhound);
                }
            }
		}

		/// <summary>
		/// Returns 0 when the status check fails; otherwise it returns the UObjectsController
		/// result, and a result of 0 also hides the body trap signs.
		/// </summary>
		public int UseInRange(NpcBase npc) {
			if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanUseUObject)) {
				return 0;
			}
			int result = UObjectsController.UseAllInRange(npc);
			if (result == 0) {
				UObjectsController.ShowHideBodyTraps(false);
			}
			return result;
		}

		/// <summary>
		/// Same gating and result handling as UseInRange, but it only uses objects that kill or
		/// hide bodies.
		/// </summary>
		public int UseKillAndHideBodyInRange(NpcBase npc) {
			if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanUseUObject)) {
				return 0;
			}
			int result = UObjectsController.UseAllKillAndHideBodyInRange(npc);
			if (result == 0) {
				UObjectsController.ShowHideBodyTraps(false);
			}
			return result;
		}
		#endregion

		#region PrivateMethods
		/// <summary>
		/// Type signs are hidden every frame and shown again only in the Aiming branch. IsSprinting
		/// is reset before the gate, so it stays false on any frame where control is blocked.
		/// </summary>
		private void UpdateControll() {
			UObjectsController.HideAllTypeSign();
			if (Npc.PlayerId == GameController.GetPlayerId()) {
				UpdateBodySign();
			}
			if (!GameController.Instance.IsWinGame) {
				Npc.ActivateWinStar(false);
			}
			Npc.StatusData.IsSprinting = false;
			bool animation = false;
			// Any of these conditions skips the frame. IgnoreControllCheck is cleared on every
			// skip, so setting it suppresses exactly one call.
			if (!_isInit || Npc == null ||
				Npc.GetNpcCompsData().AnimatorComp == null ||
				!GameController.Instance.PlayerCanControll ||
				!Npc.StatusData.CanBeControlled ||
				Npc.StatusData.IsDead ||
				GameController.Instance.Paused ||
				GameController.Instance.IgnoreControllCheck ||
				GameController.Instance.IsLoosedGame ||
				Npc.StatusData.IsStuned ||
				Npc.StatusData.IsExhausted) {
				GameController.Instance.IgnoreControllCheck = false;
				// Woodman's saw flares are turned off while control is blocked, because the later
				// flare update at the end is never reached.
				if (this.Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Woodman) {
					this.Npc.StartSawFlaresEmmiter(false);
				}
				return;
			}
			StateUpdate();
			Npc.StatusData.IsSprinting = NpcControllData.Sprint;

			// A Hellsing who sprints with a sprint charge above 5 keeps invisibility: an existing
			// InvisibleHellsing effect is refreshed, otherwise one is added. A charge of exactly 5
			// does not qualify.
			if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Hellsing && Npc.StatusData.IsSprinting && Npc.ParamsData.GetSprintCharge() > 5) {
				var s = Assets.Scripts.Controllers.Npc.StatusEffectController.GetInList(Npc, Assets.Scripts.Controllers.Npc.StatusEffectData.EffectTidE.InvisibleHellsing);
				if(s != null) {
					s.RefreshDuration();
				} else {
					Assets.Scripts.Controllers.Npc.StatusEffectController.AddUnique(Npc, Assets.Scripts.Controllers.Npc.StatusEffectData.EffectTidE.InvisibleHellsing);
				}

			}

			// Picks the sprint effect. A sprinting Hellsing gets SprintRun, standing still gets
			// SprintRecover, and walking without sprint gets SprintSlowRecover. A non-Hellsing who
			// walks and sprints matches none of these and gets SprintRun in the walk branch
			// instead.
			if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Hellsing && Npc.StatusData.IsSprinting) {
				StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.SprintRun);
			} else if (!NpcControllData.Walk) {
				StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.SprintRecover);
			} else if (!NpcControllData.Sprint) {
				StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.SprintSlowRecover);
			}

			// The branches are exclusive, in priority order: attack, aiming, dance (only without a
			// carried body), item use (only when not hidden), walk, and otherwise stand.
			if (NpcControllData.Attack) {
				if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Girl) {
					GirlAttackAction();
				} else {
					RegularAttackAction();
				}
			} else if (NpcControllData.Aiming) {
				StandAction();
				UObjectsController.ShowAllTypeSign();
			} else if (NpcControllData.Dance && this.Npc.StatusData.CarriedBody == null) {
				ProcessDance();
				// The win star is shown while dancing; the check at the top of the method hides it
				// again on later frames unless the game is won.
				Npc.ActivateWinStar(true);
			} else if (NpcControllData.UseItem && !Npc.StatusData.PlayerIsHidden) {
				UseInventoryItem();
			} else if (NpcControllData.Walk) {
				if (NpcControllData.Sprint) {
					StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.SprintRun);
				}
				// Marks a walking frame, so the carried body's animator is not stopped further
				// down.
				animation = true;
				Npc.SetHighLight(false);
				if (Npc.StatusData.IsMassacreMode) {
					Npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk2);
				}else if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Hellsing && Npc.StatusData.Invisible) {
					Npc.LaunchAnimation(NpcBase.AnimationTypeE.StealthWalk);
				}else {
					Npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
				}
				this.MovementManagement();
				// A hostage walks alongside the player, while any other carried body plays its
				// carried loop.
				if (Npc.StatusData.CarriedBody != null) {
					if (Npc.StatusData.HasHostage) {
						Npc.StatusData.CarriedBody.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
					} else {
						Npc.StatusData.CarriedBody.LaunchAnimation(NpcBase.AnimationTypeE.PickedLoop);
					}
				}
			} else {
				StandAction();
			}

			// Use and body pickup run after the action branch and do not depend on which branch
			// ran.
			if (NpcControllData.Use) {
				UseInRange(Npc);
				Npc.SetHighLight(false);
			}

			if (NpcControllData.PickBody && !Npc.StatusData.PlayerIsHidden) {
				if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Hellsing) {
					PickBodyInRangeHellsing();
				}else {
					PickBodyInRange();
				}

			}

			// On every frame that is not a walking frame, the carried body's animation is stopped
			// so it does not keep looping.
			if (!animation && Npc.StatusData.CarriedBody != null) {
				Npc.StatusData.CarriedBody.GetNpcCompsData().AnimatorComp.Stop();
			}

			// The saw flares are on only for a Woodman whose current clip is the Walk clip.
			this.Npc.StartSawFlaresEmmiter(this.Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Woodman && this.Npc.GetNpcCompsData().AnimatorComp.CurrentClip != null && this.Npc.GetNpcCompsData().AnimatorComp.CurrentClip.name == NpcBase.AnimationTypeE.Walk.ToString());
			// Called without firing, so shotgun targets are only re-marked for this frame.
			ShotGunAttack();

		}

		/// <summary>
		/// First clears the previous marks. With a shotgun equipped, it marks every killable NPC
		/// whose clip lies within 80 units. When makeShot is true, the victim passed to KillNpc is
		/// the last NPC in list order that passed the distance check.
		/// </summary>
		private void ShotGunAttack(bool makeShot = false)
		{
			float minDistance = 80;
			NpcBase victim = null;
			RemoveShotGunTarget();
			if (this.Npc.CurrWeapon.WeaponType == Weapon.WeaponTypeE.Shotgun) {
				List<NpcBase> victims = NpcController.GetNearbyNpcList(this.Npc, 80, NpcStatusDataController.StatusE.CanBeKilled);
				victims.ForEach(e => {
					if (Vector3.Distance(Npc.GetNpcCompsData().Clip.transform.position, e.GetNpcCompsData().Clip.transform.position) < 80) {
						minDistance = Vector3.Distance(Npc.GetNpcCompsData().Clip.transform.position, e.GetNpcCompsData().Clip.transform.position);
						victim = e;
						e.StatusData.IsShotgunTarget = true;
						shotGunVictimList.Add(e);
					}
				});
			}
			if (makeShot) {
				NpcController.KillNpc(victim);
				Debug.Log("kill npc with shotgun");
			}
		}

		/// <summary>
		/// A target added here is cleared again by the next ShotGunAttack call, since that call
		/// starts with RemoveShotGunTarget.
		/// </summary>
		public void AddShotGunTarget (NpcBase npc)
		{
			npc.StatusData.IsShotgunTarget = true;
			shotGunVictimList.Add(npc);
		}

		public void RemoveShotGunTarget ()
		{
			shotGunVictimList.ForEach(e =>	{
				e.StatusData.IsShotgunTarget = false;
			});
			shotGunVictimList.Clear();
		}

		/// <summary>
		/// No new attack starts while any of the four attack clips is playing. When the victim from
		/// AvailableVictim cannot be stunned, the regular attack runs instead. Otherwise a LowKick
		/// plays, and its animation event raises the victim's suspicion by 35 and runs AttackAction
		/// with a temporary GirlStunAttack weapon. The original weapon is restored only after
		/// AttackAction, so the stun weapon is the one used for the damage. Both animator callbacks
		/// are cleared before that.
		/// </summary>
		private void GirlAttackAction() {
			if (this.Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack") ||
				this.Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack2") ||
				this.Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack3") ||
				this.Npc.GetNpcCompsData().AnimatorComp.IsPlaying("LowKick")) {
				return;
			}
			NpcBase victim = DamageController.AvailableVictim(this.Npc.CurrWeapon, this.Npc.GetReyCastPosition(), this.Npc);
			if (!NpcStatusDataController.CompareToStatus(victim, NpcStatusDataController.StatusE.CanBeStunned)) {
				this.RegularAttackAction();
				return;
			}
			this.Npc.LaunchAnimation(NpcBase.AnimationTypeE.LowKick);
			this.Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) => {
				Weapon lastWeapon = Npc.CurrWeapon;
				NpcController.ChangeSuspicionVal(victim, 35);
				Npc.CurrWeapon = new Weapon(Weapon.WeaponTypeE.GirlStunAttack, Vector2.zero);
				this.AttackAction();
				Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
				Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
				Npc.CurrWeapon = lastWeapon;
			};
			this.Npc.SetHighLight(false);
		}

		/// <summary>
		/// A shotgun fires at once, with no animation and no check for a clip already playing.
		/// Random.Range(0, 2) returns 0 or 1, so a Woodman uses Attack3 about half the time. The
		/// attack animation's event runs AttackAction once and then unsubscribes, and on completion
		/// IsPlayAttack is reset.
		/// </summary>
		private void RegularAttackAction() {

			if (this.Npc.CurrWeapon.WeaponType == Weapon.WeaponTypeE.Shotgun) {
				this.ShotGunAttack(true);
				return;
			}

			if (this.Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack") ||
				this.Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack2") ||
				this.Npc.GetNpcCompsData().AnimatorComp.IsPlaying("Attack3") ||
				this.Npc.GetNpcCompsData().AnimatorComp.IsPlaying("LowKick")) {
				return;
			}

			string attackState = NpcBase.AnimationTypeE.Attack.ToString();
			if (this.Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Woodman &&
				UnityEngine.Random.Range(0, 2) > 0) {
				attackState = NpcBase.AnimationTypeE.Attack3.ToString();
			}
			NpcBase.AnimationTypeE attackAnimationType = (NpcBase.AnimationTypeE)Enum.Parse(typeof(NpcBase.AnimationTypeE), attackState);
			this.Npc.LaunchAnimation(attackAnimationType);

			this.Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) => {
				AttackAction();
				this.Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
			};
			this.Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = (a, b) => {
				this.Npc.StatusData.IsPlayAttack = false;
				this.Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
			};

			this.Npc.SetHighLight(false);
		}

		/// <summary>
		/// A BossMikeyFinal victim loses one life per hit. Going from 2 lives to 1 runs BossHited
		/// and leaves a blood trace, and going from 1 to 0 runs BossDying. Any other special victim
		/// runs AggressiveWitness, with this player's AI set as its Target.
		/// </summary>
		private void SpecialReactionOnAttack() {
			NpcBase victim = this.Npc.CurrWeapon.LastVictim;
			if (victim.StatusData.NpcAiType == NpcAiController.NpcAiTypeE.BossMikeyFinal)
            {
				victim.StatusData.LifesCnt--;
				if (victim.StatusData.LifesCnt > 0) {
					BehaviourController.LoadAndRunTree(victim.BaseAiComp, BehaviourController.TreeBehE.BossHited);
                    victim.CreateBloodTrace();
				} else {
					BehaviourController.LoadAndRunTree(victim.BaseAiComp, BehaviourController.TreeBehE.BossDying);
				}
			} else {
				BehaviourController.LoadAndRunTree(victim.BaseAiComp, BehaviourController.TreeBehE.AggressiveWitness);
				List<NpcBaseAi> target = new List<NpcBaseAi>();
				target.Add(Npc.BaseAiComp);
				this.Npc.CurrWeapon.LastVictim.BaseAiComp.BehaviourTree.SetVariableValue("Target", target);
			}
		}

		/// <summary>
		/// Applies damage at the raycast position, then reacts to the weapon's LastVictim. The
		/// reactions are exclusive and checked in this order: cops retarget to this player, then a
		/// live special victim that is not a bodyguard and not stunned gets
		/// SpecialReactionOnAttack. Next, a HibernationAttack alerts nearby bystanders. Otherwise a
		/// positive KilledCount triggers the kill notifications.
		/// </summary>
		private void AttackAction() {
			this.Npc.StatusData.IsPlayAttack = true;
			DamageController.PlayDamageInPosition(Npc.GetReyCastPosition(), Npc.CurrWeapon, Npc);
			Debug.Log("SpecialReactionOnAttack: " + Npc.CurrWeapon.LastVictim);
            
			if (this.Npc.CurrWeapon.LastVictim != null) {
				Debug.Log(" !Npc.CurrWeapon.LastVictim.StatusData.IsBodyguard: " + !Npc.CurrWeapon.LastVictim.StatusData.IsBodyguard);
				Debug.Log(" !Npc.CurrWeapon.LastVictim.StatusData.IsStuned: " + !Npc.CurrWeapon.LastVictim.StatusData.IsStuned);
				if (this.Npc.CurrWeapon.LastVictim.StatusData.IsCop) {
					NpcController.Instance.ChangeCopCurrTarget(
					NpcController.GetPlayer(
					this.Npc.PlayerId));
				} else if (this.Npc.CurrWeapon.LastVictim.StatusData.IsSpecial &&
					!this.Npc.CurrWeapon.LastVictim.StatusData.IsDead && !this.Npc.CurrWeapon.LastVictim.StatusData.IsBodyguard && !this.Npc.CurrWeapon.LastVictim.StatusData.IsStuned) {
					this.SpecialReactionOnAttack();
				}else if (this.Npc.CurrWeapon.WeaponType == Weapon.WeaponTypeE.HibernationAttack) {
                   
					List<NpcBase> npcList =
					NpcController.GetNpcList();
					// Keeps only NPCs that are free to react: not arrested, asleep, stunned,
					// calling cops, the player, alerted, static, dead, special, or carrying
					// someone.
					npcList = (from npc in npcList
						where
							!npc.StatusData.IsArrested &&
							!npc.StatusData.IsDrunkSleep &&
							!npc.StatusData.IsStuned &&
							!npc.StatusData.IsCallingCops &&
							!npc.StatusData.IsPlayer &&
							!npc.StatusData.IsAlerted &&
							!npc.StatusData.IsStatic &&
							!npc.StatusData.IsDead &&
							!npc.StatusData.IsSpecial &&
							npc.StatusData.CarryingNpc == null
						select npc).ToList();
					// Then drops every NPC whose clip is more than 50 units from the attacker's
					// clip.
					npcList.RemoveAll(npc =>
					Vector3.Distance(npc.GetNpcCompsData().Clip.transform.position,
					this.Npc.GetNpcCompsData().Clip.transform.position) > 50f);
					npcList.ForEach(npc => {
						npc.BaseAiComp.ReactionOnKiller(this.Npc);
					});
				} else if (this.Npc.CurrWeapon.KilledCount > 0) {
					// Lights, the "kill" trigger, the achievement and the scream follow from
					// KilledCount alone; NotifyKillNpc also requires the last victim to be dead.
					if (this.Npc.CurrWeapon.LastVictim.StatusData.IsDead) {
						GameController.Instance.NotifyKillNpc(this.Npc.CurrWeapon.LastVictim);
					}
					AlienFXLightsController.Instance.PlayKillLight();
					TriggerController.Instance.ProcessTriggerListener("kill");
					// IsGOG selects the GOG achievement state; otherwise the Steam one is used.
					if (!GameOptionsController.Instance.IsGOG) {
						AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill);
					} else {
						AchievementController.Instance.ProcessAchievement(Assets.Scripts.Controllers.Game.AchievementController.GOG.GOGStatsAndAchievements.EClientGameState.Kill);
					}
					AudioController.Instance.PlayAudio(this.Npc.CurrWeapon.LastVictim.GetVictimScream());
					AudioController.Instance.SetSoundProps(
					this.Npc.CurrWeapon.LastVictim.GetVictimScream(),
					this.Npc.GetNpcCompsData().Clip.transform.position, 100, 50);
				}
			}
		}

		/// <summary>
		/// CheckHideNinja runs first and may set NearWall and start the Special clip. A Ninja next
		/// to a wall therefore keeps that clip instead of being switched back to Stand.
		/// </summary>
		private void StandAction() {
			CheckHideNinja();
			if (Npc.StatusData.PlayerType.Equals(NpcStatusData.PlayerTypeE.Ninja)) {
				if (!Npc.StatusData.NearWall) {
					Npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
				}
			} else if(Npc.StatusData.PlayerType.Equals(NpcStatusData.PlayerTypeE.Woodman) && Npc.StatusData.IsMassacreMode) {
				Npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand2);
			}else if(Npc.StatusData.PlayerType.Equals(NpcStatusData.PlayerTypeE.Hellsing) && Npc.StatusData.Invisible) {
				Npc.LaunchAnimation(NpcBase.AnimationTypeE.StealthStand);
			}else {
				Npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
			}
		}

		/// <summary>
		/// The counter rises once per call. On the 100th call it looks among nearby NPCs that can
		/// be summoned by dancing, within 80 units, whose current clip is Stand or Talk, and picks
		/// the one nearest by 2D raycast distance. If none qualifies, the counter stays at or above
		/// the limit, so the search repeats on every frame until a watcher is found or dancing
		/// stops.
		/// </summary>
		private void ProcessDance() {
			AlienFXLightsController.Instance.PlayDanceLight();
			Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dance);
			Npc.SetHighLight(false);
			_danceTimerCnt++;

			float distToPlayer = float.PositiveInfinity;
			NpcBase watcher = null;
			if (_danceTimerCnt >= MASSACRE_TIMEOUT) {
				List<NpcBase> nearbyNpcs =
				NpcController.GetNearbyNpcList(Npc, 80,
					NpcStatusDataController.StatusE.CanBeSummonedByDance);
				foreach (NpcBase npc in nearbyNpcs) {
					if(npc.GetNpcCompsData().AnimatorComp.CurrentClip != null) {
						if (npc.GetNpcCompsData().AnimatorComp.CurrentClip.name == NpcBase.AnimationTypeE.Stand.ToString() ||
						npc.GetNpcCompsData().AnimatorComp.CurrentClip.name ==NpcBase.AnimationTypeE.Talk.ToString()) {
							float dist = Vector2.Distance(npc.GetReyCastPosition(), Npc.GetReyCastPosition());
							if (dist < distToPlayer) {
								distToPlayer = dist;
								watcher = npc;
							}
						}
					}
				}

				// The chosen watcher runs DanceWatcherBeh and its watch count goes up. It can no
				// longer react to dancing, and the updated count is passed to its tree as SpotCnt.
				if (watcher != null) {
					_danceTimerCnt = 0;
					BehaviourController.LoadAndRunTree(watcher.BaseAiComp, BehaviourController.TreeBehE.DanceWatcherBeh);
					NpcParamsData.IncreaseDanceWatchCnt(watcher);
					watcher.StatusData.CanReactToDance = false;
					watcher.BaseAiComp.BehaviourTree.SetVariableValue("SpotCnt", watcher.ParamsData.GetDanceWatchCnt());
				}
			}
		}

		/// <summary>
		/// The local player's status bar shows the body prompt while a body is in its pick-up reach.
		/// </summary>
		private void UpdateBodySign() {
			var body = NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.PlayerCanPickBody) ? NpcController.GetBodytoPick(Npc) : null;
			// A null body that matches a null spotedBody also returns here, so the hide call
			// happens only when the body in reach has just gone.
			if (body == spotedBody) {
				return;
			}
			spotedBody = body;
			if (body != null) {
				GameController.Instance.GetStatusBarConroller().ShowIteractionBodySign(Core.Localization.Lang.Transl("pick up").ToUpper());
			} else {
				GameController.Instance.GetStatusBarConroller().HideIteractionBodySign();
			}
		}

		/// <summary>
		/// Skips the control refresh when the NPC or its animator is missing.
		/// </summary>
		private void StateUpdate() {
			if (Npc == null ||
				Npc.GetNpcCompsData().AnimatorComp == null) {
				return;
			}
			UpdateControllData();
		}

		/// <summary>
		/// Only copies into the cache; UpdateControllData applies it on the next frame for
		/// characters that belong to another player.
		/// </summary>
		public void RemoteControllUpdate(ControllData data) {
			ControllData.CopyData(data, _controllDataCache);
		}

		/// <summary>
		/// Each flag is gated here: attacking needs PlayerCanAttack, sprinting is off in massacre
		/// mode, and use needs PlayerCanUse. Item use is blocked while exhausted or carrying a
		/// body.
		/// </summary>
		private void PullDataFromController() {
			NpcControllData.Attack = _charController.Attack &&
			                         GameController.Instance.PlayerCanAttack;
			NpcControllData.Aiming = _charController.SuspDetect;
			NpcControllData.Sprint = _charController.Sprint && !Npc.StatusData.IsMassacreMode;
			NpcControllData.Dance = _charController.Dance;
			NpcControllData.Use = _charController.Use && GameController.Instance.PlayerCanUse;
			NpcControllData.PickBody = _charController.PickBody;
			NpcControllData.UseItem = _charController.UseItem && !Npc.StatusData.IsExhausted && this.Npc.StatusData.CarriedBody == null;
			NpcControllData.Walk = _charController.Walk;
			NpcControllData.Hor = _charController.Hor;
			NpcControllData.Vert = _charController.Vert;
			NpcControllData.PlayerId = Npc.PlayerId;
		}

		/// <summary>
		/// Single player and local coop read the CharController directly. In multiplayer, the local
		/// player reads it and broadcasts a copy through the messenger RPC to all clients via the
		/// server, while characters that belong to another player take the cached remote data.
		/// Other game types leave NpcControllData as it is.
		/// </summary>
		public void UpdateControllData() {
			if (GameController.Instance.GameType == GameController.GameTypeE.SinglePlayer ||
			    GameController.Instance.GameType == GameController.GameTypeE.LocalCoop) {
				PullDataFromController();
			}else if (GameController.Instance.GameType == GameController.GameTypeE.Multiplayer) {
				if (Npc.PlayerId == GameController.GetPlayerId()) {
					PullDataFromController();
					ControllData dataCopy = new ControllData();
					ControllData.CopyData(NpcControllData, dataCopy);
					if (GameController.Instance.messenger != null) {
						GameController.Instance.messenger.RPC("UpdateControllDataParse", PhotonTargets.AllViaServer, dataCopy);
					}
				} else if (_controllDataCache != null) {
					NpcControllData = _controllDataCache;
				}
			}

			if (!NpcControllData.Dance) {
				_danceTimerCnt = 0;
			}

			// When not walking, the last force becomes a unit vector in the facing direction: (-1,
			// 0) when flipped, (1, 0) otherwise.
			if (!NpcControllData.Walk) {
				if(Npc.StatusData.IsFlipped)
					Npc.ParamsData.SetLastForce(new Vector2(-1,0));
				else
					Npc.ParamsData.SetLastForce(new Vector2(1,0));
			}
		}

		public void OnJoinedRoom () {

		}

		/// <summary>
		/// Hidden players do not move. The step length is walk speed times Time.deltaTime, and a
		/// horizontal input of zero keeps the current facing.
		/// </summary>
		private void MovementManagement() {
			if (Npc.StatusData.PlayerIsHidden) {
				return;
			}
			float moveSpeed = Npc.ParamsData.GetSpeedByTid(NpcParamsData.SpeedE.Walk) *
			                  Time.deltaTime;

			if (NpcControllData.Walk) {
				float hor = NpcControllData.Hor;
				float vert = NpcControllData.Vert;

				if (hor > 0) {
					Npc.Flipped(false);
				} else if (hor < 0) {
					Npc.Flipped(true);
				}

				Npc.ParamsData.SetLastForce(new Vector2(hor, vert));

				_deltaTranslate = Npc.GetNpcCompsData().Clip.transform.position - _deltaTranslate;
				// Clip speed follows the distance moved since the last walking frame, times 20,
				// clamped to 5–10. For example, 0.4 units gives 8, 0.1 gives 2 and is raised to 5,
				// and 1.0 gives 20 and is lowered to 10.
				Npc.GetNpcCompsData().AnimatorComp.ClipFps = Mathf.Clamp (_deltaTranslate.magnitude * 20 , 5 , 10);
				_deltaTranslate = Npc.GetNpcCompsData().Clip.transform.position;

				// Outside single player, an axis is set to zero when the next position would pass
				// the camera bounds in the direction of travel. _deltaTranslate already holds the
				// current position here.
				if (GameController.Instance.GameType != GameController.GameTypeE.SinglePlayer) {
					Vector2 cameraPos = new Vector2 (_mainCamera.transform.position.x, _mainCamera.transform.position.y);
					Vector2 min = cameraPos + _mainCamera.ScreenExtents.min + new Vector2 (7, 10);
					Vector2 max = cameraPos + _mainCamera.ScreenExtents.max + new Vector2 (7, -10);
					float nextX = _deltaTranslate.x + hor;
					float nextY = _deltaTranslate.y + vert;
					if (hor > 0 && (nextX >= max.x) || (hor < 0 && (nextX <= min.x))) {
						hor = 0;
					}

					if (vert > 0 && (nextY >= max.y) || (vert < 0 && (nextY <= min.y))) {
						vert = 0;
					}
				}

				// Inputs with a magnitude below 0.2 are ignored; for example, (0.1, 0.1) has a
				// magnitude of about 0.14. The direction is normalized, so diagonal movement is no
				// faster than straight movement.
				if (new Vector3 (hor, vert, 0).magnitude >= 0.2f) {
					_pers.Move(new UnityEngine.Vector3(hor,vert,0).normalized * moveSpeed);
				}

				UpdateHostagePosition();
			}
		}

		/// <summary>
		/// A usable bullet sets IsShooting, while a bullet that exists but is not usable makes the
		/// BossMike NPC say it is low on ammo. If shooting starts with no marked shotgun targets,
		/// that boss asks for a victim and its own IsShooting is cleared. Batons and swords play
		/// BatonAttack and use the weapon on its animation event, unless that clip is already
		/// playing. Any other item is used at once, and UseItem is cleared.
		/// </summary>
		public void UseInventoryItem() {
			if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanUseUObject)) {
				return;
			}
			if (Npc.GetInventory().AvailableItem(Item.ItemTemplate.ItemTidE.Bullet)) {
				Npc.StatusData.IsShooting = true;
			} else if (Npc.GetInventory().ItemExists(Item.ItemTemplate.ItemTidE.Bullet)) {
				var boss = NpcController.GetNpcListByNamePart("BossMike").FirstOrDefault();
				if (boss != null) {
					boss.GetDialogController().ShowDialogTextAndRemoveOnTimer(Core.Localization.Lang.Transl("I'm low on ammo") , 150);
				}
			}

			if (Npc.StatusData.IsShooting && shotGunVictimList.Count <=0 ) {
				var boss = NpcController.GetNpcListByNamePart("BossMike").FirstOrDefault();
				if (boss != null) {
					boss.GetDialogController().ShowDialogTextAndRemoveOnTimer(Core.Localization.Lang.Transl("I need a victim") , 150);
					boss.StatusData.IsShooting = false;
				}
			}

			if (Npc.GetInventory().AvailableItem(Item.ItemTemplate.ItemTidE.Baton) ||
				Npc.GetInventory().AvailableItem(Item.ItemTemplate.ItemTidE.Sword)) {
				if (!Npc.GetNpcCompsData().AnimatorComp.IsPlaying(NpcBase.AnimationTypeE.BatonAttack.ToString())) {
					Npc.LaunchAnimation(NpcBase.AnimationTypeE.BatonAttack);
					Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) => {
						Npc.GetInventory().UseWeaponItem();
						Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
						Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
					};
					Npc.SetHighLight(false);
				}

			}else {
				Npc.GetInventory().UseWeaponItem();
				Npc.GetInventory().UseUserItem();
				NpcControllData.UseItem = false;
			}
		}

		/// <summary>
		/// Both frame callbacks are removed before base teardown. _charController can be null when
		/// Init returned early, hence the check.
		/// </summary>
		public override void Destruct() {
			FrameCreator.RemoveNormal(UpdateControll);
			if (_charController != null) {
				FrameCreator.RemoveNormal(_charController.UpdateCode);
			}
			base.Destruct();
			_pers = null;
		}

		/// <summary>
		/// Ninja only. NearWall is cleared on every call, then set if any collider on the given
		/// layer mask lies within 10 units. In that case the Ninja also becomes invisible, the
		/// Invisible effect is refreshed or added, and the Special clip starts.
		/// </summary>
		private void CheckHideNinja() {
			if (!Npc.StatusData.PlayerType.Equals(NpcStatusData.PlayerTypeE.Ninja)) {
				return;
			}
			Npc.StatusData.NearWall = false;
			Collider[] hitColliders =
			Physics.OverlapSphere(Npc.GetNpcCompsData().Clip.transform.position,
				10f,
				3072);
			if (hitColliders.Length > 0) {
				Npc.StatusData.NearWall = true;
				Npc.StatusData.Invisible = true;
				var s = Assets.Scripts.Controllers.Npc.StatusEffectController.GetInList(Npc, Assets.Scripts.Controllers.Npc.StatusEffectData.EffectTidE.Invisible);
				if(s != null) {
					s.RefreshDuration();
				} else {
					Assets.Scripts.Controllers.Npc.StatusEffectController.AddUnique(Npc, Assets.Scripts.Controllers.Npc.StatusEffectData.EffectTidE.Invisible);
				}
				Npc.LaunchAnimation(NpcBase.AnimationTypeE.Special);
			}
		}

		/// <summary>
		/// Woodman only. Control is switched off while the StartEngine clip plays, which makes
		/// UpdateControll skip those frames so no other clip replaces it. On completion, the
		/// MassacreMode and SawTouch effects are added, the callbacks and smoke are cleared, and
		/// control comes back.
		/// </summary>
		public void EnableMassacreMode() {
			Debug.Log("EnableMassacreMode");
			if (Npc.StatusData.PlayerType == NpcStatusData.PlayerTypeE.Woodman) {
				Debug.Log("EnableMassacreMode");
				Npc.StatusData.CanBeControlled = false;
				Npc.LaunchAnimation(NpcBase.AnimationTypeE.StartEngine);
				Npc.StartSawSmokeEmmiter(true);
				Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = (a, b) => {
					Assets.Scripts.Controllers.Npc.StatusEffectController.AddUnique(Npc , Assets.Scripts.Controllers.Npc.StatusEffectData.EffectTidE.MassacreMode);
					Assets.Scripts.Controllers.Npc.StatusEffectController.AddUnique(Npc , Assets.Scripts.Controllers.Npc.StatusEffectData.EffectTidE.SawTouch);
					Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
					Npc.StartSawSmokeEmmiter(false);
					Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
					Npc.StatusData.CanBeControlled = true;
				};
			}
		}

		/// <summary>
		/// Called from MovementManagement on walking frames. A hostage flag with no carried body is
		/// cleared. Otherwise the hostage is placed 5 units to the side the player faces and 3
		/// units down, with a small negative z offset, and flipped to match.
		/// </summary>
		public void UpdateHostagePosition() {

            if (!Npc.StatusData.HasHostage) {
                return;
            }
           

            if (Npc.StatusData.CarriedBody == null) {
                Npc.StatusData.HasHostage = false;
                return;
            }
			if (Npc.StatusData.IsFlipped) {
				Npc.StatusData.CarriedBody.SetLocalPosition(new Vector3(-5,-3, -0.001f));
				Npc.StatusData.CarriedBody.Flipped(true);
			}
			else {
				Npc.StatusData.CarriedBody.SetLocalPosition(new Vector3(5, -3, -0.001f));
				Npc.StatusData.CarriedBody.Flipped(false);
			}

		}
		#endregion
	}
}
