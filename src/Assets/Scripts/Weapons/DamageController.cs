using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Weapons
{
	/// <summary>
	/// Applies weapons to characters. Players strike NPCs and NPCs strike players; a strike with no
	/// attacker (a trap nobody set off) hits NPCs. Each strike first clears the weapon's record of
	/// the strike before, then records its victim and kills.
	/// </summary>
	public static class DamageController
	{
		/// <summary>
		/// An area weapon hits everyone in reach of the position; any other weapon hits the nearest
		/// victim only.
		/// </summary>
		public static void PlayDamageInPosition(Vector3 position, Weapon weapon, NpcBase attacker)
		{
			ResetStrike(weapon);
			var center = position + (Vector3)weapon.Shift;
			if (weapon.IsArea())
			{
				GetVictims(attacker).Where(e => Vector2.Distance(center, e.GetReyCastPosition()) <= weapon.Radius).ToList()
					.ForEach(e => InflictDamage(weapon, e));
				return;
			}

			var victim = AvailableVictim(weapon, center, attacker);
			if (victim != null)
			{
				InflictDamage(weapon, victim);
			}
		}

		/// <summary>
		/// The nearest character the weapon can strike from the position, whether or not the strike
		/// would kill or stun it; null when nobody is in reach.
		/// </summary>
		public static NpcBase AvailableVictim(Weapon weapon, Vector3 position, NpcBase attacker = null)
		{
			return GetVictims(attacker)
				.Where(e => Vector2.Distance(position, e.GetReyCastPosition()) <= weapon.Radius)
				.OrderBy(e => Vector2.Distance(position, e.GetReyCastPosition()))
				.FirstOrDefault();
		}

		/// <summary>
		/// A trap strikes everyone in the weapon's reach of the line from its user to the trap (of
		/// the trap alone when there is no user). True when it struck someone.
		/// </summary>
		public static bool CheckVictimBetweenPlayerAndTrapAndInflictDamage(Weapon weapon, Vector3 trapPosition, NpcBase user)
		{
			ResetStrike(weapon);
			Vector2 from = user != null ? user.GetReyCastPosition() : trapPosition;
			GetVictims(user).Where(e => DistanceToSegment(e.GetReyCastPosition(), from, trapPosition) <= weapon.Radius).ToList()
				.ForEach(e => InflictDamage(weapon, e));
			return weapon.LastVictim != null;
		}

		private static void ResetStrike(Weapon weapon)
		{
			weapon.LastVictim = null;
			weapon.KilledCount = 0;
		}

		/// <summary>
		/// Living, free characters of the other side than the attacker.
		/// </summary>
		private static List<NpcBase> GetVictims(NpcBase attacker)
		{
			var hitPlayers = attacker != null && !attacker.StatusData.IsPlayer;
			var list = hitPlayers ? NpcController.GetAllPlayersList() : NpcController.GetNpcList();
			return list.Where(e => e != null && e != attacker && e.IsInit() && e.StatusData.IsPlayer == hitPlayers &&
			                       !e.StatusData.IsDead && !e.StatusData.IsArrested && !e.StatusData.PlayerIsHidden &&
			                       e.StatusData.CarryingNpc == null)
				.Distinct().ToList();
		}

		/// <summary>
		/// The victim is recorded even when it is immune, so callers can react to the hit.
		/// </summary>
		private static void InflictDamage(Weapon weapon, NpcBase victim)
		{
			weapon.LastVictim = victim;
			if (victim.StatusData.WeaponImmuneList.Contains(weapon.WeaponType))
			{
				return;
			}

			if (weapon.IsStunning())
			{
				if (victim.CompareToStatus(NpcStatusDataController.StatusE.CanBeStunned))
				{
					victim.BaseAiComp.StoonNpc(weapon.StunTime());
				}
				return;
			}

			if (!victim.CompareToStatus(NpcStatusDataController.StatusE.CanBeKilled))
			{
				return;
			}

			// A falling object kills by accident, so witnesses look for no killer.
			if (weapon.WeaponType == Weapon.WeaponTypeE.TreeFall)
			{
				victim.StatusData.KilledWithAccident = true;
			}

			NpcController.KillNpc(victim);
			if (!victim.StatusData.IsDead)
			{
				return;
			}

			weapon.KilledCount++;
			weapon.OnKillList.ForEach(e => e.Invoke());
			if (weapon.SoundString != null)
			{
				AudioController.Instance.PlayAudio(weapon.SoundString);
				AudioController.Instance.SetSoundProps(weapon.SoundString, victim.GetReyCastPosition());
			}
		}

		private static float DistanceToSegment(Vector2 point, Vector2 a, Vector2 b)
		{
			var ab = b - a;
			var t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(point - a, ab) / ab.sqrMagnitude) : 0f;
			return Vector2.Distance(point, a + ab * t);
		}
	}
}
