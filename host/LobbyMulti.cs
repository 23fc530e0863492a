// Lobby: the multiplayer view (Multi tab).
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the Multi tab as a LobbyMultiViewContainer under the UI Root and hands it back to
	/// Lobby, which stores it on the controller.
	/// </summary>
	static LobbyMultiViewContainer LobbyMulti(GameObject ui, MainLobbyController main)
	{
		// The container is created with the false flag, as is the wait room further down.
		LobbyMultiViewContainer m = Add<LobbyMultiViewContainer>(ui, "LobbyMultiViewContainer", false);
		GameObject go = m.gameObject;
		// the modes Multi_1..Multi_5, named by index; each with its prize, fees and level lock
		m.multiTypeButtons = new GameObject[5];
		UILabel[] locks = new UILabel[5];
		for (int i = 0; i < 5; i++)
		{
			// The button's object name is its index, "0" to "4", and each one calls
			// OnStartMultiPlay.
			UIButton b = Button(go, i.ToString(), m, "OnStartMultiPlay");
			// The first parameter of the click delegate is set to the button's own object, so the
			// shared OnStartMultiPlay can tell which of the five modes was pressed.
			b.onClick[0].parameters[0].obj = b.gameObject;
			m.multiTypeButtons[i] = b.gameObject;
			Label(b.gameObject, "PrizeLabel");
			GameObject overseas = Node(b.gameObject, "OverseasGroup");
			Label(overseas, "EntryFeeLabel");
			Label(overseas, "RentalFeeLabel");
			// The loop collects the lock labels so they can be assigned to the five separate
			// fields afterwards: index i goes to multi_(i+1), so locks[0] goes to multi_1.
			locks[i] = Label(b.gameObject, "LimitedLabel");
		}
		m.multi_1_LimitedLabel = locks[0];
		m.multi_2_LimitedLabel = locks[1];
		m.multi_3_LimitedLabel = locks[2];
		m.multi_4_LimitedLabel = locks[3];
		m.multi_5_LimitedLabel = locks[4];
		Button(go, "OfflineBattleButton", m, "OnOfflineBattle");
		// the wait room: the player, the rival (or the search for one) and the prize
		m.waitRoomContainer = Node(go, "WaitRoomContainer", false);
		m.roomStatusLabel = Label(m.waitRoomContainer, "RoomStatusLabel");
		m.leaveRoomButton = Button(m.waitRoomContainer, "LeaveRoomButton", m, "OnLeaveRoom").gameObject;
		GameObject p1 = Node(m.waitRoomContainer, "Player1");
		m.player1_Icon = Add<UITexture>(p1, "Icon");
		m.player1_NameLabel = Label(p1, "NameLabel");
		m.player1_flag = Add<UISprite>(p1, "Flag");
		GameObject p2 = Node(m.waitRoomContainer, "Player2");
		m.player2_Icon = Add<UITexture>(p2, "Icon");
		m.player2_NameLabel = Label(p2, "NameLabel");
		m.player2_flag = Add<UISprite>(p2, "Flag");
		m.player2_waitObjects = Node(p2, "WaitObjects");
		// RollingSprite is a direct child of Player2, a sibling of WaitObjects, and is stored as
		// its GameObject.
		m.player2_RollingSprite = Add<UISprite>(p2, "RollingSprite").gameObject;
		m.prizeLabel = Label(m.waitRoomContainer, "PrizeLabel");
		// IncreaseCountLabel goes on the same object as the prize label it animates.
		m.prizeLabel.gameObject.AddComponent<IncreaseCountLabel>();
		m.coinEffect = Node(m.waitRoomContainer, "CoinEffect");
		return m;
	}
}
