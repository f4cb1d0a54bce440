// Stand-in for Stan's Android Native realtime multiplayer (GooglePlayRTM): FindMatch opens an active
// room with one opponent; what we send is logged; what the opponent sends, or that it left, comes from
// the host (the player's `peer` and `peerleft` commands) through Receive and Leave.
using System;
using System.Text;
using UnityEngine;

public enum GP_RTM_RoomStatus { DELETED, BROADCASTING_INVINATION, ACTIVE }

public enum GP_RTM_PackageType { RELIABLE }

public enum GP_GamesStatusCodes { STATUS_OK }

public class GP_RTM_Result { }

public class GP_RTM_Room
{
	public GP_RTM_RoomStatus status = GP_RTM_RoomStatus.DELETED;
}

public class GP_RTM_Network_Package
{
	public byte[] buffer;

	public GP_RTM_Network_Package(byte[] buffer) { this.buffer = buffer; }
}

public class GooglePlayRTM : SA.Common.Pattern.Singleton<GooglePlayRTM>
{
	public static Action<GP_RTM_Result> ActionLeftRoom = delegate { };
	public static Action<GP_GamesStatusCodes> ActionRoomCreated = delegate { };
	public static Action<GP_RTM_Network_Package> ActionDataRecieved = delegate { };
	public static Action<GP_RTM_Room> ActionRoomUpdated = delegate { };
	public static Action<string[]> ActionPeerLeft = delegate { };
	public static Action<string[]> ActionPeersDisconnected = delegate { };
	public GP_RTM_Room currentRoom = new GP_RTM_Room();

	internal static void ResetState()
	{
		ActionLeftRoom = delegate { };
		ActionRoomCreated = delegate { };
		ActionDataRecieved = delegate { };
		ActionRoomUpdated = delegate { };
		ActionPeerLeft = delegate { };
		ActionPeersDisconnected = delegate { };
	}

	public void FindMatch(int minPlayers, int maxPlayers)
	{
		currentRoom = new GP_RTM_Room { status = GP_RTM_RoomStatus.ACTIVE };
		Debug.Log("[Realtime] room found with one opponent");
		ActionRoomCreated(GP_GamesStatusCodes.STATUS_OK);
		ActionRoomUpdated(currentRoom);
	}

	public void SendDataToAll(byte[] data, GP_RTM_PackageType sendType)
	{
		Debug.Log("[Realtime] sent " + Encoding.UTF8.GetString(data));
	}

	public void LeaveRoom()
	{
		currentRoom.status = GP_RTM_RoomStatus.DELETED;
		ActionLeftRoom(new GP_RTM_Result());
	}

	// Host side: the opponent's message, and the opponent leaving.
	public static void Receive(string text) { ActionDataRecieved(new GP_RTM_Network_Package(Encoding.UTF8.GetBytes(text))); }

	public static void Leave() { ActionPeerLeft(new[] { "opponent" }); }
}
