/*
 * Maps trigger kinds to static handlers that stage in-level events, and also holds handlers that
 * other code calls directly. Most handlers drive in an NPC vehicle through
 * NpcVehicleController.DriveInNpcVehicleSub. They pass a one-element list of NPC AI types and a
 * spawner name, then usually give the returned vehicle a drive-out condition. Other handlers
 * launch a named custom spawner, use a scene object looked up by its AI type, show a yacht sinking
 * stage, or run behaviour trees. The level-completion and boss-fight handlers combine WinGame,
 * music changes, player-control toggling and behaviour trees on the player or the boss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.AchievementController.GOG;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Objects.YachtSinking;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using NpcVehicleBaseAi = Assets.Scripts.SceneObjects.NpcVehicleBaseAi;

public class TriggerActions : MonoBehaviour {
	#region Delegates

	private static Action _runSWAT;
	private static Action<NpcBase> _runFireTruck;
	private static Action _tutorialFirstKill;

	#endregion

	/// <summary>
	/// Each value has its own case in GetActionByType. A new value needs a case there, or it
	/// quietly maps to the no-op action.
	/// </summary>
	public enum TrigerActionType
	{
		RunSWAT,
		TutorialFirstKill,
		TutorialUseTrap,
		FireTruckPassBy,
		RunSpecialAgent,
		RunPestControl,
		RunPlayerBodyguard,
		RunGoGoGirls,
		RunRacer,
		RunDealerSwat,
		RunSecurity,
		RunBikersRiot,
		RunSimpleGirls,
		RunBodyBilders,
		RunBear,
		RunBearKiller,
		RunMerchant,
		RunKillerSoldier,
		RunPizzaMan,
		RunCarnaval,
		RunKonga,
		RunZombie,
		RunTornado,
		RunButcher,
		RunAliens,
		RunThief,
		RunHotFloor,
		RunRoomFire,
		YachtSinkingStageFirst,
		YachtSinkingStageSecond,
		YachtSinking,
		PrisonEscape
	}

	/// <summary>
	/// Returns the handler without running it; the caller decides when to invoke it. Every enum
	/// value is listed below, so only integers cast outside the enum reach the default.
	/// </summary>
	public static Action GetActionByType(TrigerActionType actionType)
	{
		// A no-op default means the result is never null, so callers can invoke it without a check
		// even for an unmapped value.
		var action = new Action(() => { return; });
		switch (actionType)
		{
			case TrigerActionType.RunSWAT:
				action = RunSWATAction;
				break;
			case TrigerActionType.TutorialFirstKill:
				action = TutorialFirstKill;
				break;
			case TrigerActionType.TutorialUseTrap:
				action = TutorialUseTrap;
				break;
			case TrigerActionType.FireTruckPassBy:
				action = FireTruckPassBy;
				break;
            case TrigerActionType.RunSpecialAgent:
                action = RunSpecialAgentAction;
                break;
			case TrigerActionType.RunPestControl:
				action = RunPestControlAction;
				break;
            case TrigerActionType.RunPlayerBodyguard:
                action = RunPlayerBodyguardAction;
                break;
            case TrigerActionType.RunGoGoGirls:
                action = RunGoGoGirlsAction;
                break;
            case TrigerActionType.RunRacer:
                action = RunRacerAction;
                break;
            case TrigerActionType.RunDealerSwat:
                action = RunDealerSwatAction;
                break;
            case TrigerActionType.RunSecurity:
                action = RunSecurityAction;
                break;
            case TrigerActionType.RunBikersRiot:
                action = RunBikersRiotAction;
                break;
            case TrigerActionType.RunSimpleGirls:
                action = RunSimpleGirlsAction;
                break;
            case TrigerActionType.RunBodyBilders:
                action = RunBodyBildersAction;
                break;
            case TrigerActionType.RunBear:
                action = RunBearAction;
                break;
            case TrigerActionType.RunBearKiller:
                action = RunBearKillerAction;
                break;
            case TrigerActionType.RunMerchant:
                action = RunMerchantAction;
                break;
            case TrigerActionType.RunKillerSoldier:
                action = RunKillerSoldierAction;
                break;
            case TrigerActionType.RunPizzaMan:
                action = RunPizzaManAction;
                break;
            case TrigerActionType.RunCarnaval:
                action = RunCarnavalAction;
                break;
        	case TrigerActionType.RunKonga:
           	 action = RunKongaAction;
				break;
            case TrigerActionType.RunZombie:
                action = RunZombieAction;
                break;
            case TrigerActionType.RunTornado:
                action = RunTornadoAction;
                break;
            case TrigerActionType.RunButcher:
                action = RunButcherAction;
                break;
            case TrigerActionType.RunAliens:
                action = RunAliensAction;
                break;
            case TrigerActionType.RunThief:
                action = RunThiefAction;
                break;
	        case TrigerActionType.RunHotFloor:
		        action = RunHotFloorAction;
		        break;
	        case TrigerActionType.RunRoomFire:
		        action = RunRoomFireAction;
		        break;
            case TrigerActionType.YachtSinkingStageFirst:
		        action = YachtSinkingStageFirstAction;
		        break;
	        case TrigerActionType.YachtSinkingStageSecond:
		        action = YachtSinkingStageSecondAction;
		        break;
	        case TrigerActionType.YachtSinking:
		        action = YachtSinkingAction;
		        break;
	        case TrigerActionType.PrisonEscape:
		        action = PrisonEscapeAction;
		        break;
        }
		return action;

	}

	/// <summary>
	/// Sends the SWAT vehicle carrying SWAT NPCs. No spawner name is given and no drive-out
	/// condition is set, unlike most timed handlers further down.
	/// </summary>
	static void RunSWATAction()
	{
		var spawners = new List<NpcAiController.NpcAiTypeE>();
		spawners.Add(NpcAiController.NpcAiTypeE.SWAT);
		NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.SWAT, spawners, string.Empty);
	}

    /// <summary>
    /// Same pattern as the SWAT handler, with the fireman vehicle and fireman NPCs. The returned
    /// vehicle is ignored.
    /// </summary>
    static void FireTruckPassBy()
    {
        var spawners = new List<NpcAiController.NpcAiTypeE>();
        spawners.Add(NpcAiController.NpcAiTypeE.Fireman);
        NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Fireman, spawners, string.Empty);
    }

	public static void RunSpecialAgentAction()
	{
		var spawners = new List<NpcAiController.NpcAiTypeE>{NpcAiController.NpcAiTypeE.SpecialAgent};
		NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.SpecialAgent, spawners, string.Empty);
	    // The same achievement is reported through the GOG or Steam enum, depending on the store
	    // flag. It is reported as soon as the vehicle is requested, whether or not one was
	    // returned.
	    if (!GameOptionsController.Instance.IsGOG)
	    {
	        AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelWithFBI);
        }
	    else
	    {
            AchievementController.Instance.ProcessAchievement(GOGStatsAndAchievements.EClientGameState.CompleteLevelWithFBI);
        }
	}

	/// <summary>
	/// Sends pest control NPCs and leaves the vehicle's drive-out behaviour as the vehicle
	/// controller sets it.
	/// </summary>
	public static void RunPestControlAction()
	{
		var spawners = new List<NpcAiController.NpcAiTypeE> {NpcAiController.NpcAiTypeE.PestControl};
		NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.PestControl,
			spawners, string.Empty);
	}

    public static void RunPlayerBodyguardAction()
    {
        // Bodyguards for the player arrive with no drive-out condition set here.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.PlayerBodyguard };
        NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.PlayerBodyguard,
            spawners, string.Empty);
    }

    public static void RunGoGoGirlsAction()
    {
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.GoGoGirl };
        // DriveInNpcVehicleSub can return null, so the drive-out condition is set only when a
        // vehicle actually arrived.
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.GoGoGirls,
            spawners, string.Empty);
        if(veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150); 
    }

    public static void RunRacerAction()
    {
        // Racer arrival with no drive-out condition, like the other untimed handlers.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Racer };
        NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Racer,
            spawners, string.Empty);
    }

    public static void RunDealerSwatAction()
    {
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.DealerSwat };
        // DealerSwat NPCs reuse the SWAT vehicle subtype. The NPC AI type, not the vehicle, is
        // what distinguishes this from RunSWATAction.
        NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.SWAT,
            spawners, string.Empty);
    }

    public static void RunSecurityAction()
    {
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Security };
        // Security NPCs ride the PlayerBodyguard vehicle subtype, but unlike
        // RunPlayerBodyguardAction the vehicle leaves on a timer.
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.PlayerBodyguard,
            spawners, string.Empty);
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunBikersRiotAction()
    {
        // Biker vehicle carrying bikers, with a timed drive-out.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Biker };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Biker,
            spawners, string.Empty);
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunSimpleGirlsAction()
    {
        // Same timed pattern with the SimpleGirls vehicle and NPC type.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.SimpleGirls };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.SimpleGirls,
            spawners, string.Empty);
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunBodyBildersAction()
    {
        // Same timed pattern with the BodyBilders vehicle and NPC type.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.BodyBilders };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.BodyBilders,
            spawners, string.Empty);
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunBearAction()
    {
        // Bear and bear-killer arrivals share the vehicle subtype and the Creature AI type. They
        // differ only in the spawner name passed, "Bear" here and "BearKill" in the next handler.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Creature };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Bear,
            spawners, "Bear");
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunBearKillerAction()
    {
        // Only the spawner name separates this from RunBearAction.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Creature };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Bear,
            spawners, "BearKill");
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunMerchantAction()
    {
        // Merchant NPCs with their own vehicle subtype and spawner name, leaving on the timer.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Merchant };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Merchant,
            spawners, "Merchant");
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunKillerSoldierAction()
    {
        // Killer soldier, pizza man, carnaval and thief all pass the Normal AI type. Each differs
        // from the others only by vehicle subtype and spawner name.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Normal };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.KillerSoldier,
            spawners, "KillerSoldier");
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunPizzaManAction()
    {
        // Normal NPCs through the "PizzaSpawner" spawner in the PizzaMan vehicle.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Normal };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.PizzaMan,
            spawners, "PizzaSpawner");
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunCarnavalAction()
    {
        // Normal NPCs through the "Carnaval" spawner in the Carnaval vehicle.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Normal };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Carnaval,
            spawners, "Carnaval");
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunZombieAction()
    {
        // No vehicle is involved: the custom spawner registered under this name is started
        // directly.
        SpawnerController.Instance.LaunchCustomSpawner("Zombie");
    }

    public static void RunTornadoAction()
    {
        // Same as RunZombieAction, but for the "Tornado" custom spawner.
        SpawnerController.Instance.LaunchCustomSpawner("Tornado");
    }

    public static void RunButcherAction()
    {
        // Butcher NPCs ride the Biker vehicle subtype, with their own spawner name.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Butcher };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Biker,
            spawners, "Butcher");
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

    public static void RunThiefAction()
    {
        // Normal NPCs through the "ThiefSuicide" spawner in the Thief vehicle.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Normal };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Thief,
            spawners, "ThiefSuicide");
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnTimer, 150);
    }

	public static void RunKongaAction()
	{
		// The lookup result is used directly, so the level must contain an object of this type
		// when the action fires.
		var runRoofKonga = UObjectsController.GetUObjFromListByType(UObjectBase.ObjectAiTypeE.RunRoofKonga);
		runRoofKonga.Use();
	}

	public static void RunHotFloorAction()
	{
		// Same lookup-and-use pattern. The level needs a NeonFloor object.
		var neonFloor = UObjectsController.GetUObjFromListByType(UObjectBase.ObjectAiTypeE.NeonFloor);
		neonFloor.Use();
	}

	public static void RunRoomFireAction()
	{
		// Same pattern, for the RoomFire object.
		var roomFire = UObjectsController.GetUObjFromListByType(UObjectBase.ObjectAiTypeE.RoomFire);
		roomFire.Use();
	}

    public static void RunAliensAction()
    {
        // Aliens spawn through the "Aliens" spawner.
        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Alien };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Aliens,
            spawners, "Aliens");
        if (veh != null)
            veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnAllSpawnedNpcNull, 150);
    }

    public static void YachtSinkingStageFirstAction()
    {
        // The three yacht actions differ only in the stage passed: First, Second or Both.
        SinkingController.Instance.ShowStage(SinkingController.YachtStage.First);
    }

    public static void YachtSinkingStageSecondAction()
    {
        // Shows only the second stage.
        SinkingController.Instance.ShowStage(SinkingController.YachtStage.Second);
    }

    public static void YachtSinkingAction()
    {
        // Both passes the combined stage in one call rather than calling the two stage actions in
        // turn.
        SinkingController.Instance.ShowStage(SinkingController.YachtStage.Both);
    }

    public static void PrisonEscapeAction()
    {
	    Debug.Log("PrisonEscapeAction");
        // Collects the NPCs currently in the police cell area. An empty list makes the escape do
        // nothing.
        var list = NpcController.GetNpcListFromLocation(AreaManager.Areas.Police_Cell);

        // Each NPC in the cell gets the PrisonerEscape tree loaded and started on its base AI
        // component.
        list.ForEach(e =>
        {
            BehaviourController.LoadAndRunTree(e.BaseAiComp, BehaviourController.TreeBehE.PrisonerEscape);
        });
    }

	/// <summary>
	/// Called directly when the player enters the boss trigger. The game is marked won first, then
	/// the psycho track plays, and the player is put into the hostage behaviour.
	/// </summary>
	public static void PlayerEnterTriggerBossMike()
	{
		GameController.Instance.WinGame();

		// The music goes on the Effects channel and is then positioned at the player's clip
		// transform with properties 100 and 50. The sound therefore comes from where the player
		// stands.
		AudioController.Instance.PlayAudio(AudioController.Instance.M_PSYCHO, AudioController.ChannelTypeE.Effects, false,
			false);
		AudioController.Instance.SetSoundProps(AudioController.Instance.M_PSYCHO,
			NpcController.GetPlayer(GameController.GetPlayerId()).GetNpcCompsData().Clip.transform.position, 100, 50);

		// The player's AI switches to the TakeHostageBossMike tree, which takes over from
		// player-driven behaviour.
		BehaviourController.LoadAndRunTree(NpcController.GetPlayer(GameController.GetPlayerId()).BaseAiComp,
			BehaviourController.TreeBehE.TakeHostageBossMike);
	}

	/// <summary>
	/// Runs only while the player holds a hostage; otherwise the parking trigger is ignored.
	/// </summary>
	public static void PlayerEnterPDParking()
	{
		if (!NpcController.GetPlayer(GameController.GetPlayerId()).StatusData.HasHostage)
			return;
		// The door and engine sound is placed at the player's position, just like the boss
		// trigger's music.
		AudioController.Instance.PlayAudio(AudioController.Instance.S_CAR_DOOR_ENGINE_START,
			AudioController.ChannelTypeE.Volume1, false,
			false);
		AudioController.Instance.SetSoundProps(AudioController.Instance.S_CAR_DOOR_ENGINE_START,
			NpcController.GetPlayer(GameController.GetPlayerId()).GetNpcCompsData().Clip.transform.position, 100, 50);

		// The car is found once, at trigger time, and captured by the timer callback. The null
		// check inside the callback covers a level without a "CarPolice" object.
		var car= GameObject.Find("CarPolice");
		// After a player timer of 100, the car moves off. The trailing true is passed through to
		// AddTimer.
		NpcController.GetPlayer(GameController.GetPlayerId()).AddTimer(100, () =>
		{
			if (car != null)
			{	
				// The target is taken from the car's position when the timer fires, 200 units
				// along negative X. For example, a car at (500, 0, 10) heads to (300, 0, 10).
				var targetpos = car.transform.position +new Vector3(-200f,0f,0f);

				// HOTween moves the position over 2 seconds with linear easing. The false marks
				// the target as an absolute position rather than an offset, and the completion
				// callback is empty.
				HOTween.To(car.transform, 2, new TweenParms().Prop("position", targetpos, false).Ease(EaseType.Linear).
						 OnComplete(new TweenDelegate.TweenCallback(() =>
						 {
						 })));

			}
		}, true);
	}

	/// <summary>
	/// Leaving the trigger fades out the track started by PlayerEnterTriggerBossMike, with a fade
	/// step of 0.04.
	/// </summary>
	public static void PlayerExitTriggerBossMike()
	{
		AudioController.Instance.FadeOutChannel(AudioController.Instance.M_PSYCHO, false, 0.04f);
	}
    
	public static void HighScrapperOpenLift()
	{
		// A missing lift object is skipped silently. If the object exists, it must carry
		// UObjHighScrapperRoofLift, since the component is used without a check.
		var roofLiftGo = GameObject.Find("HighScrapperRoofLift");
		if (roofLiftGo != null)
		{
			var roofLift = roofLiftGo.GetComponent<UObjHighScrapperRoofLift>();
			roofLift.OpenLiftDoor();
		}
	}

	/// <summary>
	/// Tutorial step one: the first arrow is hidden and the third arrow's Active and InfoSign
	/// children are shown. The analytics event is sent only if the third arrow exists.
	/// </summary>
	static void TutorialFirstKill()
	{
		var t1 = GameObject.Find("TutorialArrow1");
		if (t1 != null)
		{
			t1.SetActive(false);
		}

		var t3 = GameObject.Find("TutorialArrow3");
		if (t3 != null)
		{
			// GetChildByName results are used directly, so TutorialArrow3 must have children named
			// "Active" and "InfoSign".
			var active = GOManager.GetChildByName(t3, "Active");
			active.SetActive(true);
			var infoSign = GOManager.GetChildByName(t3, "InfoSign");
			infoSign.SetActive(true);
			
			GameAnalyticsController.PlayTutorialEvent(1);
		}
	}

	/// <summary>
	/// Tutorial step two hides the arrow that step one revealed and activates the fourth arrow.
	/// Analytics event 2 is sent only when that arrow exists.
	/// </summary>
	static void TutorialUseTrap()
	{
		var t3 = GameObject.Find("TutorialArrow3");
		if (t3 != null)
		{
			t3.SetActive(false);
		}
		var t4 = GameObject.Find("TutorialArrow4");
		if (t4 != null)
		{
			var active = GOManager.GetChildByName(t4, "Active");
			active.SetActive(true);
			
			GameAnalyticsController.PlayTutorialEvent(2);
		}
	}

	/// <summary>
	/// Ends the ghetto level. The win is recorded, the lights overlay shown and player control
	/// removed before the police arrive to arrest a player.
	/// </summary>
	public static void CompleteGettoLevel()
	{
		GameController.Instance.WinGame();

		GameController.Instance.ShowLightsOverlay();

		NpcController.CanPlayerControll(false);

        // Only the first living player found is handed to the police and made unkillable; the
        // break stops any other player being arrested.
        foreach (var player in NpcController.GetAllPlayersList())
        {
            if (player.CompareToStatus(NpcStatusDataController.StatusE.IsPlayerAndAlive))
            {
                GameController.Instance.SetPoliceArrestNpc(player);
                player.StatusData.IsKillable = false;
                Debug.Log("SetPoliceArrestNpc: " + player.NameCache);
                break;
            }
        }

        var spawners = new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.GettoPolice };
        var veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Police,
            spawners, "GettoPoliceSpawner");

	    // If no police vehicle is returned, the same NPCs and spawner name are tried in the
	    // SpecialAgent vehicle instead.
	    if (veh == null)
	        veh = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.SpecialAgent,
	            spawners, "GettoPoliceSpawner");

	    // The vehicle leaves only after all of its spawned police NPCs are gone. If both requests
	    // returned null, nothing further happens.
	    if (veh != null)
	        veh.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnAllSpawnedNpcNull, 150);

	}

	/// <summary>
	/// Removes player control and walks the first arrestable player out with the PlayerEndBossWalk
	/// tree. No win is recorded here.
	/// </summary>
	public static void CompleteBossFightLevel()
	{
		NpcController.CanPlayerControll(false);

		foreach (var player in NpcController.GetAllPlayersList())
		{
			if (player.CompareToStatus(NpcStatusDataController.StatusE.CanBeArrested))
			{

				BehaviourController.LoadAndRunTree(player.BaseAiComp, BehaviourController.TreeBehE.PlayerEndBossWalk);

				break;
			}
		}
	}

	/// <summary>
	/// The other level tracks, including the intro music, are stopped before the fight music starts
	/// on the Music channel.
	/// </summary>
	public static void StartBossFight()
	{
		Debug.Log("StartBossFightLevel");
		AudioController.Instance.StopAudio(AudioController.Instance.A_RAIN);
		AudioController.Instance.StopAudio(AudioController.Instance.M_BACK_IN_FASHION);
		AudioController.Instance.StopAudio(AudioController.Instance.M_HEX_FILES);
		AudioController.Instance.PlayAudio(AudioController.Instance.M_KICK_ASS, AudioController.ChannelTypeE.Music, true,
			false);

		// Control is handed back to the player before the boss is activated.
		NpcController.CanPlayerControll(true);

		foreach (var npc in NpcController.GetNpcList())
		{
			// Only the first NPC with the BossMikeyFinal AI type is set up.
			if (npc.StatusData.NpcAiType == NpcAiController.NpcAiTypeE.BossMikeyFinal)
			{
				// BossSearchAndShoot is loaded for both behaviour slots, so either slot falls back
				// to the same search-and-shoot tree. LaunchDefaultBeh then starts it.
				npc.BaseAiComp.SetupBehaviours(BehaviourController.LoadTree(BehaviourController.TreeBehE.BossSearchAndShoot),
								BehaviourController.LoadTree(BehaviourController.TreeBehE.BossSearchAndShoot));

				npc.BaseAiComp.LaunchDefaultBeh();
				break;
			}
		}

		NpcController.CanPlayerControll(true);
		
	}

	/// <summary>
	/// The intro stops the fight track that StartBossFight plays and starts its own. Whichever runs
	/// last leaves exactly one of the two tracks playing.
	/// </summary>
	public static void StartBossFightIntro()
	{
		Debug.Log("StartBossFightLevel");
		AudioController.Instance.StopAudio(AudioController.Instance.A_RAIN);
		AudioController.Instance.StopAudio(AudioController.Instance.M_BACK_IN_FASHION);
		AudioController.Instance.StopAudio(AudioController.Instance.M_KICK_ASS);
		AudioController.Instance.PlayAudio(AudioController.Instance.M_HEX_FILES, AudioController.ChannelTypeE.Music,
			true,
			false);

		NpcController.CanPlayerControll(false);

		// The first arrestable player is un-highlighted and walked in with PlayerStartBossWalk.
		// Player control stays off until StartBossFight restores it.
		foreach (var player in NpcController.GetAllPlayersList())
		{
			if (player.CompareToStatus(NpcStatusDataController.StatusE.CanBeArrested))
			{
				player.SetHighLight(false);

				BehaviourController.LoadAndRunTree(player.BaseAiComp,
					BehaviourController.TreeBehE.PlayerStartBossWalk);
				
				break;
			}
		}
	}

	public static void CompletePornStudioLevel()
	{
		// Takes the first NPC whose name contains "BossMike", or null if none does.
		var bossMike = NpcController.GetNpcListByNamePart("BossMike").FirstOrDefault();
		// The win is recorded whether or not the boss was found.
		GameController.Instance.WinGame();
		if (bossMike != null)
		{
			// The boss attacks the player. After a player timer of 360, the score message appears.
			// Without a boss, no score message is scheduled here.
			BehaviourController.LoadAndRunTree(bossMike.BaseAiComp,
				BehaviourController.TreeBehE.BossMikeAttacksPlayer);
			
			NpcController.GetPlayer(GameController.GetPlayerId()).AddTimer(360, () =>
			{
				GameController.Instance.ShowMessage(GameController.ShowMessageE.Score);
			});

		}
	}
}
