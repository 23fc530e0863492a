/*
 * Decides, when the player's level equals an unlock level, which lobby menu to move to.
 * CheckOpenMenu and CheckOpenItem each store a pending target in a private field. That target
 * becomes moveMainLobbyMenu only when OnMoveMenu or OnMoveItemOpenMenu runs, which then calls
 * Common.InGmaeManager.OnResultConfirm. Initialize must run first, because CheckOpenMenu reads the
 * multiplayer limit data it loads. MainLobbyMenu.Size serves as the no-target value throughout.
 */
using UnityEngine;

public class MoveOpenMenuManager : MonoBehaviour
{
	static MoveOpenMenuManager _instance = null;
	
	public static MoveOpenMenuManager Instance
	{
		get
		{ 
			if (null == _instance) 
			{
				_instance = (MoveOpenMenuManager)FindObjectOfType( typeof(MoveOpenMenuManager) );
				if (!_instance) 
				{
					GameObject container  = new GameObject();  
					container.name	=	"MoveOpenMenuManager"; 
					_instance	=	container.AddComponent( typeof(MoveOpenMenuManager) ) as MoveOpenMenuManager; 
					DontDestroyOnLoad( container ); 
				}
			}
			
			
			return _instance;
		}
	}
	
	/// <summary>
	/// The committed target. It stays Size until one of the On... methods copies a pending choice
	/// into it.
	/// </summary>
	public MainLobbyMenu moveMainLobbyMenu;
	
	/// <summary>
	/// Pending target from CheckOpenMenu.
	/// </summary>
	MainLobbyMenu mainLobbyMenu;
	
	/// <summary>
	/// Pending target from CheckOpenItem.
	/// </summary>
	MainLobbyMenu itemOpenMainLobbyMenu;
	
	public MenuLimitedData rushModeLimitedData;
	
	public MenuLimitedData crazyModeLimitedData;
	
	public MenuLimitedData multi_1_LimitedData;
	
	public MenuLimitedData multi_2_LimitedData;
	
	public MenuLimitedData multi_3_LimitedData;

	public void Initialize()
	{
		moveMainLobbyMenu = MainLobbyMenu.Size;
		
		mainLobbyMenu = MainLobbyMenu.Size;
		
		itemOpenMainLobbyMenu = MainLobbyMenu.Size;
		
		multi_1_LimitedData = GameDataBase.GetInstance().GetMenuLimitedData(GamePlayMode.Multi_1);
		
		multi_2_LimitedData = GameDataBase.GetInstance().GetMenuLimitedData(GamePlayMode.Multi_2);
		
		multi_3_LimitedData = GameDataBase.GetInstance().GetMenuLimitedData(GamePlayMode.Multi_3);
	}
	
	//하우스에서 메뉴열기 확인
	public bool CheckOpenMenu()
	{
		bool openMenu = false;
		
		moveMainLobbyMenu = MainLobbyMenu.Size;
		
		mainLobbyMenu = MainLobbyMenu.Size;
		
		// Levels are compared for equality, so the popup appears only at the exact unlock level,
		// and the first matching mode wins. The prize is formatted with "#,###", so 15000 shows as
		// 15,000.
		if(multi_1_LimitedData.level == Common.mainUserInfo.level)
		{
			openMenu = true;
			
			mainLobbyMenu = MainLobbyMenu.Multi;
			
			// The popup receives this object and the method name OnMoveMenu as its callback; that
			// method commits the Multi target.
			PopupDialogController.Create(multi_1_LimitedData.title, string.Format(multi_1_LimitedData.message, Common.multiPrize[0].ToString("#,###")),
			                             PopupType.MB_OKCancle, this.gameObject, "OnMoveMenu", string.Empty, string.Empty, false, string.Empty);
		}
		else if(multi_2_LimitedData.level == Common.mainUserInfo.level)
		{
			openMenu = true;
			
			mainLobbyMenu = MainLobbyMenu.Multi;
			
			PopupDialogController.Create(multi_2_LimitedData.title, string.Format(multi_2_LimitedData.message, Common.multiPrize[1].ToString("#,###")),
			                             PopupType.MB_OKCancle, this.gameObject, "OnMoveMenu", string.Empty, string.Empty, false, string.Empty);
		}
		else if(multi_3_LimitedData.level == Common.mainUserInfo.level)
		{
			openMenu = true;
			
			mainLobbyMenu = MainLobbyMenu.Multi;
			
			PopupDialogController.Create(multi_3_LimitedData.title, string.Format(multi_3_LimitedData.message, Common.multiPrize[2].ToString("#,###")),
			                             PopupType.MB_OKCancle, this.gameObject, "OnMoveMenu", string.Empty, string.Empty, false, string.Empty);
		}
		
		// True means a popup was opened; the move itself waits for the callback.
		return openMenu;
	}
	
	//하우스에서 메뉴열기 확인 아이템등
	public bool CheckOpenItem()
	{
		// Checks rifles, bullets, arms and help items in that order, and stops at the first item
		// whose limitLevel equals the player's level. No popup is opened here; the ItemShop target
		// is committed only by OnMoveItemOpenMenu.
		moveMainLobbyMenu = MainLobbyMenu.Size;
		
		itemOpenMainLobbyMenu = MainLobbyMenu.Size;
		
		for(int idx = 0; idx < GameDataBase.GetInstance().rifleDatase.Count; idx++)
		{
			if(GameDataBase.GetInstance().rifleDatase[idx].limitLevel == Common.mainUserInfo.level)
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				
				return true;
			}
		}
		
		for(int idx = 0; idx < GameDataBase.GetInstance().bulletDatase.Count; idx++)
		{
			if(GameDataBase.GetInstance().bulletDatase[idx].limitLevel == Common.mainUserInfo.level)
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				
				return true;
			}
		}
		
		for(int idx = 0; idx < GameDataBase.GetInstance().armDatase.Count; idx++)
		{
			if(GameDataBase.GetInstance().armDatase[idx].limitLevel == Common.mainUserInfo.level)
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				
				return true;
			}
		}
		
		for(int idx = 0; idx < GameDataBase.GetInstance().helpItemDatase.Count; idx++)
		{
			if(GameDataBase.GetInstance().helpItemDatase[idx].limitLevel == Common.mainUserInfo.level)
			{
				itemOpenMainLobbyMenu = MainLobbyMenu.ItemShop;
				
				return true;
			}
		}
		
		return false;
	}
	
	public void OnMoveMenu()
	{
		// If CheckOpenMenu found no match, this copies Size, which means no move.
		moveMainLobbyMenu = mainLobbyMenu;
		
		Common.InGmaeManager.OnResultConfirm();
	}
	
	public void OnMoveItemOpenMenu()
	{
		moveMainLobbyMenu = itemOpenMainLobbyMenu;
		
		Common.InGmaeManager.OnResultConfirm();
	}
}
