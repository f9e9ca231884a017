/*
 * Receives messages from the server side as untyped objects and routes them to game controllers.
 * Each handler expects a Dictionary<string, object>. Most handlers walk its entries, treat each
 * value as a nested dictionary, read named fields such as "user", and pass them to NpcController,
 * GameController or ServerInteractionController. UserList is the shared state: UpdateUserList
 * replaces it, SayPhrase reads colour and badge from it, and TwitchUsersScrn is refreshed after
 * the list or the point coins change. The To* helpers unbox field values, and they differ in how
 * they treat a value of the wrong type.
 */
using System;
using System.Collections.Generic;
using App.View.Gui;
using UnityEngine;

namespace App.Data
{
	public static class AppData
	{
		/// <summary>
		/// bribeCount and bribeRequired are written only by UpdateBribeData in this class. Both
		/// stay 0 until the first bribe message arrives.
		/// </summary>
		public static int bribeCount;
        public static int bribeRequired;

		/// <summary>
		/// Within this class the list is only ever rebuilt by UpdateUserList. A speaker not yet in
		/// it gets a null colour in SayPhrase.
		/// </summary>
		public static List<FriendData> UserList = new List<FriendData> ();

		public static void UpdateUserList(object obj)
		{
			// A new list is assigned instead of clearing the old one, so code that kept a
			// reference to the previous list still sees the old users.
			UserList = new List<FriendData> ();
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
            
			if (dictionary != null) {
				// The outer keys are ignored, and entries whose value is not a nested dictionary
				// are skipped.
				foreach (KeyValuePair<string, object> item in dictionary) {

					FriendData temp_user = new FriendData ();
					Dictionary<string,object> userData =  item.Value as Dictionary<string, object>;

					if (userData != null) {
						// Each of the four keys must be present, or the indexer throws
						// KeyNotFoundException and the update stops part-way with UserList only
						// partly filled. ToInt yields 0 for anything not boxed as long: points
						// sent as 42L become 42, but as (int)42 they become 0.
						temp_user.Uid = App.Data.AppData.ToString(userData ["uid"]);
						temp_user.Points = App.Data.AppData.ToInt(userData ["points"]);
						temp_user.Badge = App.Data.AppData.ToInt(userData ["badge"]);
						temp_user.Color = App.Data.AppData.ToString(userData ["color"]);

						UserList.Add (temp_user);

					}
				}
			}

			// This refresh also runs when obj was not a dictionary, leaving the screen with an
			// empty list.
			TwitchUsersScrn.RefreshActiveUsers ();
		}

		public static void GiveChar(object obj)
		{
            Debug.Log("Give Char " + obj);

			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string, object> data = item.Value as Dictionary<string, object>;
					if (data != null) {
						// A missing "user" key throws KeyNotFoundException, and a null value
						// throws on ToString.
						string userName = data ["user"].ToString ();
                        Debug.Log("GiveChar name=" + userName);
                        Assets.Scripts.Controllers.Npc.NpcController.GiveName(userName);
					}
				}
			}
		}

		/// <summary>
		/// Looks up the speaker's colour and badge in UserList; a speaker not there has no colour
		/// and badge 0.
		/// </summary>
		public static void SayPhrase(object obj)
		{

            Debug.Log("SayPhrase " + obj);
			
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string, object> data = item.Value as Dictionary<string, object>;
					if (data != null) {
						string name = data ["user"].ToString ();
						string phrase = data ["phrase"].ToString ();

						// Find returns null for an unknown name, so ?. gives a null colour. In the
						// next lookup ?? turns the missing badge into 0. The name comparison is
						// exact and case-sensitive.
						string user_color = App.Data.AppData.UserList.Find (delegate (FriendData p) {
							return p.Uid == name;
						})?.Color;

						int user_badge = App.Data.AppData.UserList.Find(delegate (FriendData p) {
							return p.Uid == name;
						})?.Badge ?? 0;

						Assets.Scripts.Controllers.Game.GameController.GetTwitchPhraseController().AddPhrase(name, phrase, user_color, user_badge);
					}
				}
			}

		}

		public static void MoveNpc(object obj)
		{
			
            Debug.Log("SayPhrase " + obj);
			
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string, object> data = item.Value as Dictionary<string, object>;
					if (data != null) {
						string name = data ["user"].ToString ();
						// target is forwarded as text; NpcController decides what it names.
						string target = data ["target"].ToString ();
                        Assets.Scripts.Controllers.Npc.NpcController.MoveNpcTwitch(name, target);
					}
				}
			}
			
		}

		public static void Follow(object obj)
		{
			
            Debug.Log("Follow " + obj);

			
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string, object> data = item.Value as Dictionary<string, object>;
					if (data != null) {
						string name = data ["user"].ToString ();

                        // Each entry triggers one follow attempt for that user's name. The same
                        // shape is used by Dance, TryKill, TryKick and KillRandom below.
                        Assets.Scripts.Controllers.Npc.NpcController.TryFollowTwitchUserControllNpc(name);
					}
				}
			}
			
		}

		public static void Dance(object obj)
		{
			
            Debug.Log("Dance " + obj);

			
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string, object> data = item.Value as Dictionary<string, object>;
					if (data != null)
                    {
						string name = data ["user"].ToString ();
                        Assets.Scripts.Controllers.Npc.NpcController.TryDanceTwitchUserControllNpc(name);
					}
				}
			}
			
		}


		public static void TryKill(object obj)
		{
			
            Debug.Log("TryKill " + obj);

			
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string, object> data = item.Value as Dictionary<string, object>;
					if (data != null) {
						string name = data ["user"].ToString ();

                        Assets.Scripts.Controllers.Npc.NpcController.TryKillTwitchUserControllNpc(name);
					}
				}
			}
			
		}

		public static void TryKick(object obj)
        {
			
            Debug.Log("TryKill " + obj);

			
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string, object> data = item.Value as Dictionary<string, object>;
					if (data != null) {
						string name = data ["user"].ToString ();

                        Assets.Scripts.Controllers.Npc.NpcController.TryKickTwitchUserControllNpc(name);
					}
				}
			}
			
		}



		public static void KillRandom(object obj)
		{
			
            Debug.Log("KillRandom " + obj);

			
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string, object> data = item.Value as Dictionary<string, object>;
					if (data != null) {
						string name = data ["user"].ToString ();
						
						Assets.Scripts.Controllers.Npc.NpcController.KillRandomTwitchUserControllNpc(name);
					}
				}
			}
			
		}

		/// <summary>
		/// Unlike the other handlers, this one reads "count" and "required" from the top-level
		/// dictionary, not from nested entries. A value not boxed as long becomes 0.
		/// </summary>
		public static void UpdateBribeData(object obj)
		{
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null)
            {
				bribeCount = ToInt(dictionary["count"]);
				bribeRequired = ToInt(dictionary["required"]);
			}
		}

		/// <summary>
		/// Only a boxed long converts; a boxed int, double or string yields 0. For example,
		/// (object)5L gives 5 but (object)5 gives 0. In the default unchecked context, larger
		/// values wrap: 4294967297L gives 1.
		/// </summary>
		public static int ToInt(object obj)
		{
			if (obj != null && obj is long)
            {
                return (int)((long)obj);
            }
            return 0;
        }

		/// <summary>
		/// This is an unboxing cast, so the object must be a boxed double exactly. A boxed long or
		/// float throws InvalidCastException, and null throws NullReferenceException.
		/// </summary>
		public static double ToDouble(object obj)
		{
            return (double)obj;
        }

		/// <summary>
		/// The value is unboxed as double first and then narrowed, so a boxed float throws instead
		/// of converting.
		/// </summary>
		public static float ToFloat(object obj)
		{
            return (float)((double)obj);
        }

		public static string ToString(object obj)
		{
            // A reference cast: null stays null, and any non-string throws InvalidCastException.
            return (string)obj;
        }

		public static bool ToBool(object obj)
		{
            // The value must be a boxed bool; null or any other type throws.
            return (bool)obj;
        }

		public static void HandleErrors(object obj)
		{

            Debug.Log("HandleErrors " + obj);

			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
                // Key "0" is indexed directly, so an error dictionary without that key throws here
                // before the loop runs.
                Debug.Log("HandleErrors not null " + dictionary["0"]);
				foreach (KeyValuePair<string, object> item in dictionary) {
                    Debug.Log("pair " + item.Key + " " + item.Value);

					// Every entry triggers a connection action: 1 (as long) asks for a reconnect,
					// and anything else disconnects. That includes 1 sent as a non-long type,
					// which ToInt maps to 0.
					if (ToInt(item.Value) == 1)
                    {
						ServerInteractionController.ChangeConnectionAction(ServerInteractionController.ServerConnectionActionE.Reconnect);
					}
                    else
                    {
						ServerInteractionController.ChangeConnectionAction(ServerInteractionController.ServerConnectionActionE.Disconect);
					}
				}
			}
		}

		public static void HandleConnectionStatus(object obj)
        {
            Debug.Log("HandleConnectionStatus=");

			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string,object> userData =  item.Value as Dictionary<string, object>;

					if (userData != null) {
                        string connectionStatus = userData ["connectionStatus"].ToString ();

                        Debug.Log("connectionStatus=" + connectionStatus);

                        // The comparison is exact and case-sensitive. Any status other than
                        // "connected" or "disconnected" leaves the connection state unchanged.
                        if (connectionStatus.Equals("connected"))
                        {
							ServerInteractionController.ChangeConnectionState(ServerInteractionController.ServerConnectionStateE.Connected);
                        }


                        if (connectionStatus.Equals("disconnected"))
                        {
							ServerInteractionController.ChangeConnectionState(ServerInteractionController.ServerConnectionStateE.Disconected);

                        }
					}
				}
			}
		}

		public static void UpdatePointCoinListData(object obj)
		{
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string,object> pointCoinData =  item.Value as Dictionary<string, object>;
					if (pointCoinData != null) {
                        Debug.Log("!!!!!!!!!!!!UpdatePointCoinListData" + pointCoinData["id"] + " " + (pointCoinData.ContainsKey("code") ? pointCoinData["code"] : "") + " " + pointCoinData["new"]);
                        // Parsing goes through the value's text, so a number boxed as long, int or
                        // string all work, unlike ToInt. Every entry needs "id", "new" and
                        // "delete", or the indexer throws.
                        int id = (int.Parse(pointCoinData["id"].ToString()));
                        int isNew = (int.Parse(pointCoinData["new"].ToString()));
                        int isDelete = (int.Parse(pointCoinData["delete"].ToString()));


                        // The "new" and "delete" flags are checked independently, so an entry with
                        // both set to 1 is first updated and then removed. "code" is read only
                        // when "new" is 1.
                        if (isNew == 1)
                        {
                            string code = pointCoinData["code"].ToString();
                            Assets.Scripts.Controllers.Game.GameController.Instance.twitchPointCoinController.UpdatePointCoin(id, code);
                        }

                        if (isDelete == 1)
                        {
                            Assets.Scripts.Controllers.Game.GameController.Instance.twitchPointCoinController.RemovePointCoin(id);
                        }
                    }
				}
			}

            // The users screen is refreshed here even though only point coins changed.
            TwitchUsersScrn.RefreshActiveUsers();

            Debug.Log("FriendList: " + UserList.Count);
		}

		public static void ChangeNpcSkin(object obj)
		{
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			
			if (dictionary != null) {
				foreach (KeyValuePair<string, object> item in dictionary) {
					Dictionary<string, object> data = item.Value as Dictionary<string, object>;
					if (data != null) {
						string userName = data ["user"].ToString ();
						// The skin type is forwarded as text; NpcController interprets it.
						string npcSkinType = data ["skin"].ToString ();
                        Assets.Scripts.Controllers.Npc.NpcController.TryChangeSkinTwitchUser(userName, npcSkinType);
					}
				}
			}
		}

        
    }
}
