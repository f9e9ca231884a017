using System;
using System.Collections.Generic;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Weapons
{
	/// <summary>
	/// What a strike does: its type decides the reach, whether it kills or stuns, and whether it
	/// hits one victim or everyone in reach. DamageController applies it and records the outcome
	/// of the last strike here.
	/// </summary>
	public class Weapon
	{
		public enum WeaponTypeE
		{
			Fist,
			StunBaton,
			Sword,
			GirlStunAttack,
			HibernationAttack,
			Shotgun,
			ThrowGrenadeSmokeNinja,
			HollyWaterBottle,
			BossGrenadeThrow,
			TreeFall
		}

		public WeaponTypeE WeaponType;
		/// <summary>
		/// Offset of the strike point from the position the strike is played at.
		/// </summary>
		public Vector2 Shift;
		public float Radius;
		/// <summary>
		/// Audio played when the weapon kills; null keeps the strike silent.
		/// </summary>
		public string[] SoundString;
		/// <summary>
		/// Run once for every kill the weapon makes.
		/// </summary>
		public List<Action> OnKillList = new List<Action>();
		/// <summary>
		/// The victim of the last strike, killed or not; null when it hit nobody.
		/// </summary>
		public NpcBase LastVictim;
		/// <summary>
		/// Kills made by the last strike.
		/// </summary>
		public int KilledCount;

		public Weapon(WeaponTypeE weaponType, Vector2 shift)
		{
			WeaponType = weaponType;
			Shift = shift;
			switch (weaponType)
			{
				case WeaponTypeE.Shotgun:
					Radius = 80f;
					break;
				case WeaponTypeE.ThrowGrenadeSmokeNinja:
				case WeaponTypeE.BossGrenadeThrow:
					Radius = 40f;
					break;
				case WeaponTypeE.TreeFall:
					Radius = 30f;
					break;
				default:
					Radius = 20f;
					break;
			}
		}

		/// <summary>
		/// Stunning weapons put the victim down for StunTime fixed frames instead of killing it.
		/// </summary>
		public bool IsStunning()
		{
			return WeaponType == WeaponTypeE.StunBaton || WeaponType == WeaponTypeE.GirlStunAttack ||
			       WeaponType == WeaponTypeE.HibernationAttack || WeaponType == WeaponTypeE.ThrowGrenadeSmokeNinja ||
			       WeaponType == WeaponTypeE.HollyWaterBottle;
		}

		/// <summary>
		/// Area weapons hit everyone in reach; the others hit the nearest victim only.
		/// </summary>
		public bool IsArea()
		{
			return WeaponType == WeaponTypeE.ThrowGrenadeSmokeNinja || WeaponType == WeaponTypeE.BossGrenadeThrow ||
			       WeaponType == WeaponTypeE.TreeFall;
		}

		/// <summary>
		/// Hand-to-hand weapons, the ones the MeleeWeaponsImmune effect protects from.
		/// </summary>
		public static bool IsMelee(WeaponTypeE weaponType)
		{
			return weaponType == WeaponTypeE.Fist || weaponType == WeaponTypeE.StunBaton || weaponType == WeaponTypeE.Sword ||
			       weaponType == WeaponTypeE.GirlStunAttack || weaponType == WeaponTypeE.HibernationAttack;
		}

		public int StunTime()
		{
			return WeaponType == WeaponTypeE.HibernationAttack ? 400 : 250;
		}
	}
}
