/*
 * Holds one user record that AppData.UpdateUserList fills from server data.
 */
namespace App.Data
{
	public class FriendData
	{
		public string Uid = string.Empty;
		public int Points;
		public int Badge;
		public string Color = string.Empty;


	}
}
