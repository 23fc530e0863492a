/*
 * Fetches a remote promotion config, decides whether to use it, and loads the images it lists into
 * textures. Initialize is a coroutine, so it must be started with StartCoroutine. It downloads the
 * JSON, fills the URL fields and moreGamePackages, then loads each image in turn. Each image comes
 * from the disk cache if the file is there, and otherwise from the network, with the download
 * written back to the cache. isDownloadComplete is set only after every image step has run. The
 * one component is reached through Instance, which creates a persistent one on first use if the
 * scene has none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using Util = Assets.Scripts.Util;

public class MoreGameManager : MonoBehaviour
{
	static MoreGameManager _instance = null;

	/// <summary>
	/// Looks up the scene's component once, or creates a GameObject holding one that survives scene
	/// loads; later calls return the cached reference.
	/// </summary>
	public static MoreGameManager Instance
	{
		get
		{ 
			if (null == _instance) 
			{
				_instance = (MoreGameManager)FindObjectOfType( typeof(MoreGameManager) );
				if (!_instance) 
				{
					GameObject container  = new GameObject();  
					container.name	=	"MoreGameManager"; 
					_instance	=	container.AddComponent( typeof(MoreGameManager) ) as MoreGameManager; 
					DontDestroyOnLoad( container ); 
				}
			}
			
			
			return _instance;
		}
	}

	/// <summary>
	/// Each texture is filled by Initialize from its matching _URL field. It keeps its previous
	/// value if that URL is empty or if both the cache read and the download fail.
	/// </summary>
	public Texture2D mainBGTexture;
	
	public Texture2D closeBGTexture;
	
	public Texture2D moreBGTexture;
	
	public Texture2D startBGTexture;
	
	public Texture2D itemBackBGTexture;

	public Texture2D gotItTexture;

	/// <summary>
	/// These URLs carry no extension: ".png" is appended for the download, and the text after the
	/// last '/' names the cache file. They are written only when the rate check passes, so
	/// otherwise they keep the values from an earlier call.
	/// </summary>
	public string mainBG_URL;
	
	public string gotIt_URL;

	public string itemBackBG_URL;
	
	public string moreBG_URL;
	
	public string startBG_URL;
	
	public string closeBG_URL;
	
	/// <summary>
	/// Holds the games that passed the identifier and country filters; each entry's itemBGTexture
	/// is filled by the final loop of Initialize.
	/// </summary>
	public List<MoreGamePackage> moreGamePackages = new List<MoreGamePackage>();
	
	/// <summary>
	/// Set to true only at the end of Initialize and never set back to false here; the deny-list
	/// exit returns before reaching it.
	/// </summary>
	public bool isDownloadComplete;
	
	public IEnumerator Initialize()
	{
		// Clearing before replacing also empties the previous list object for any code still
		// holding a reference to it.
		moreGamePackages.Clear();
		
		moreGamePackages = new List<MoreGamePackage>();
		
		//-JSON 가져오기
		WWW downloadWWW = new WWW (GameDataBase.GetInstance().moreGameURL);
		yield return downloadWWW;
		
		// If the request fails, parsing is skipped and the list stays empty, but the image steps
		// below still run with whatever URLs the fields already hold.
		if (string.IsNullOrEmpty(downloadWWW.error) && downloadWWW.text != null)
		{
			JsonData jsonData = JsonMapper.ToObject(downloadWWW.text);
			
			//만약 데니아이디라면 그냥 나감
			string deny_Appid = (string)jsonData["DENY_APPID"];
			
			// DENY_APPID is a '|'-separated list of app identifiers. If this app's identifier is
			// among them, the coroutine stops here without loading images or setting
			// isDownloadComplete.
			string[] denyAppID = deny_Appid.Split('|');
			
			for(int idx = 0; idx < denyAppID.Length; idx++)
			{
				if(denyAppID[idx] == Application.identifier)
				{
					downloadWWW.Dispose();
					downloadWWW = null;
					yield break;
				}
			}
			
			int rate = (int)jsonData["RATE"];
			int rand = 1;
			
			// Random.Range on ints excludes the upper bound, so rand is 1 to 99. With RATE 30, the
			// config is applied for 30 of the 99 values. A first showing forces rand to 0, which
			// passes whenever RATE is 0 or more.
			rand = UnityEngine.Random.Range(1, 100);
			
			if(GameManager.Instance.isFirstShowMoreGame == true)
			{
				rand = 0;
			}
			
			if(rand <= rate)
			{
				mainBG_URL = (string)jsonData["BG_IMG_URL_COL"];
				gotIt_URL = (string)jsonData["GOTIT_IMG_URL"];
				itemBackBG_URL = (string)jsonData["ICONBACK_IMG_URL"];
				moreBG_URL = (string)jsonData["MORE_IMG_URL"];
				startBG_URL = (string)jsonData["START_IMG_URL"];
				closeBG_URL = (string)jsonData["X_IMG_URL"];
				
				for(int idx = 0; idx < jsonData["PACKAGE"].Count; idx++)
				{
					//만약 이미 센후팅 게밍거나 센후팅 iOS/AOS이면 건너 뜀
					if((string)jsonData["PACKAGE"][idx]["AOS_PACKAGE"] == "com.velrovo.slingshot" || (string)jsonData["PACKAGE"][idx]["iOS_APPID"] == "YOUR_IOS_APP_ID" )
					{
						continue;
					}
					
					bool allow = false;
					
					bool deny = false;
					
					// Country lists are '|'-separated. An empty field splits into a single empty
					// string, which the string.Empty checks below ignore.
					string[] allow_contry_code = ((string)jsonData["PACKAGE"][idx]["AOS_ALLOW_CONTRY_CODE"]).Split('|');
					
					string[] deny_contry_code = ((string)jsonData["PACKAGE"][idx]["AOS_DENY_CONTRY_CODE"]).Split('|');
					
					for(int countryIdx = 0; countryIdx < allow_contry_code.Length; countryIdx++)
					{
						// A match in the allow list keeps the package, and the deny list is then
						// not consulted.
						if(allow_contry_code[countryIdx] != string.Empty && (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)allow_contry_code[countryIdx] == Common.mainUserInfo.countryCode)
						{
							allow = true;
							break;
						}
					}
					
					// A package is dropped only when the player's country is in its deny list and
					// not in its allow list. With allow "KR|JP" and deny "KR|US", KR and FR are
					// kept and US is dropped.
					if(allow == false)
					{
						for(int countryIdx = 0; countryIdx < deny_contry_code.Length; countryIdx++)
						{
							if(deny_contry_code[countryIdx] != string.Empty && (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)deny_contry_code[countryIdx] == Common.mainUserInfo.countryCode)
							{
								deny = true;
								break;
							}
						}
					}
					
					if(deny == true)
					{
						continue;
					}
					
					MoreGamePackage moreGamePackage = new MoreGamePackage();
					
					moreGamePackage.aosPackage = (string)jsonData["PACKAGE"][idx]["AOS_PACKAGE"];
					
					moreGamePackage.iosAppID = (string)jsonData["PACKAGE"][idx]["iOS_APPID"];
					
					moreGamePackage.imageURL = (string)jsonData["PACKAGE"][idx]["IMG_URL"];
					
					moreGamePackages.Add(moreGamePackage);
				}
			}
		}
		
		downloadWWW.Dispose();
		
		downloadWWW = null;

		// MainTexture
		if(mainBG_URL != null && mainBG_URL != string.Empty)
		{
			// The cache name is the text after the last '/', so ".../img/main_bg" gives "main_bg".
			// With no '/', LastIndexOf returns -1 and the whole URL becomes the name.
			string fileName = mainBG_URL.Substring(mainBG_URL.LastIndexOf('/') + 1, mainBG_URL.Length - mainBG_URL.LastIndexOf('/') - 1);
			
			string diskFullPath = Common.PatchFileFullPathFromDisk + "/" + fileName;
			
			byte[] textureBuffer;
			
			// A null buffer counts as a cache miss and leads to the download branch.
			Util.FMUtil.ReadFile(diskFullPath, out textureBuffer);
			
			if(textureBuffer != null) 
			{ 
				Debug.Log("Load to" + diskFullPath);
				
				// The size given here is only the starting size; LoadImage resizes the texture to
				// match the decoded image.
				mainBGTexture = new Texture2D(720, 1280); 
				
				mainBGTexture.LoadImage(textureBuffer); 
			} 
			else 
			{ 
				// The server file is fetched with ".png" appended, but its bytes are cached under
				// the name without it, which is the name the read above looks for.
				string url = mainBG_URL + ".png";
				
				WWW imageDownloadWWW = new WWW (url);
				
				// Each download is awaited before the next step starts, so the images load one
				// after another, never in parallel.
				yield return imageDownloadWWW;
				
				if(string.IsNullOrEmpty(imageDownloadWWW.error) && imageDownloadWWW.texture != null)
				{
					mainBGTexture = imageDownloadWWW.texture;
					
					// Only a successful download is cached. On failure the texture is left
					// unchanged, and the next Initialize tries the network again.
					Util.FMUtil.WriteFile(imageDownloadWWW.bytes, diskFullPath);
				}
				
				imageDownloadWWW.Dispose();
				
				imageDownloadWWW = null;
			} 
		}
		
		//botton img
		if(gotIt_URL != null && gotIt_URL != string.Empty)
		{
			// Same cache-then-download steps as the main background, with this button image's own
			// starting texture size.
			string fileName = gotIt_URL.Substring(gotIt_URL.LastIndexOf('/') + 1, gotIt_URL.Length - gotIt_URL.LastIndexOf('/') - 1);
			
			string diskFullPath = Common.PatchFileFullPathFromDisk + "/" + fileName;
			
			byte[] textureBuffer;
			
			Util.FMUtil.ReadFile(diskFullPath, out textureBuffer);
			
			if(textureBuffer != null) 
			{ 
				Debug.Log("Load to" + diskFullPath);
				
				gotItTexture = new Texture2D(168, 44); 
				
				gotItTexture.LoadImage(textureBuffer); 
			} 
			else 
			{ 
				string url = gotIt_URL + ".png";
				
				WWW imageDownloadWWW = new WWW (url);
				
				yield return imageDownloadWWW;
				
				if(string.IsNullOrEmpty(imageDownloadWWW.error) && imageDownloadWWW.texture != null)
				{
					gotItTexture = imageDownloadWWW.texture;
					
					Util.FMUtil.WriteFile(imageDownloadWWW.bytes, diskFullPath);
				}
				
				imageDownloadWWW.Dispose();
				
				imageDownloadWWW = null;
			} 	
		}
		
		//back img
		if(itemBackBG_URL != null && itemBackBG_URL != string.Empty)
		{
			// Same steps again for the icon backing image.
			string fileName = itemBackBG_URL.Substring(itemBackBG_URL.LastIndexOf('/') + 1, itemBackBG_URL.Length - itemBackBG_URL.LastIndexOf('/') - 1);
			
			string diskFullPath = Common.PatchFileFullPathFromDisk + "/" + fileName;
			
			byte[] textureBuffer;
			
			Util.FMUtil.ReadFile(diskFullPath, out textureBuffer);
			
			if(textureBuffer != null) 
			{ 
				Debug.Log("Load to" + diskFullPath);
				
				itemBackBGTexture = new Texture2D(180, 180); 
				
				itemBackBGTexture.LoadImage(textureBuffer); 
			} 
			else 
			{ 
				string url = itemBackBG_URL + ".png";
				
				WWW imageDownloadWWW = new WWW (url);
				
				yield return imageDownloadWWW;
				
				if(string.IsNullOrEmpty(imageDownloadWWW.error) && imageDownloadWWW.texture != null)
				{
					itemBackBGTexture = imageDownloadWWW.texture;
					
					Util.FMUtil.WriteFile(imageDownloadWWW.bytes, diskFullPath);
				}
				
				imageDownloadWWW.Dispose();
				
				imageDownloadWWW = null;
			} 	
		}
		
		// MoreLogoTexture
		if(moreBG_URL != null && moreBG_URL != string.Empty)
		{
			// Same steps for the "more" image.
			string fileName = moreBG_URL.Substring(moreBG_URL.LastIndexOf('/') + 1, moreBG_URL.Length - moreBG_URL.LastIndexOf('/') - 1);
			
			string diskFullPath = Common.PatchFileFullPathFromDisk + "/" + fileName;
			
			byte[] textureBuffer;
			
			Util.FMUtil.ReadFile(diskFullPath, out textureBuffer);
			
			if(textureBuffer != null) 
			{ 
				Debug.Log("Load to" + diskFullPath);
				
				moreBGTexture = new Texture2D(172, 133); 
				
				moreBGTexture.LoadImage(textureBuffer); 
			} 
			else 
			{ 
				string url = moreBG_URL + ".png";
				
				WWW imageDownloadWWW = new WWW (url);
				
				yield return imageDownloadWWW;
				
				if(string.IsNullOrEmpty(imageDownloadWWW.error) && imageDownloadWWW.texture != null)
				{
					moreBGTexture = imageDownloadWWW.texture;
					
					Util.FMUtil.WriteFile(imageDownloadWWW.bytes, diskFullPath);
				}
				
				imageDownloadWWW.Dispose();
				
				imageDownloadWWW = null;
			} 
		}
		
		//start img
		if(startBG_URL != null && startBG_URL != string.Empty)
		{
			// Same steps for the start image.
			string fileName = startBG_URL.Substring(startBG_URL.LastIndexOf('/') + 1, startBG_URL.Length - startBG_URL.LastIndexOf('/') - 1);
			
			string diskFullPath = Common.PatchFileFullPathFromDisk + "/" + fileName;
			
			byte[] textureBuffer;
			
			Util.FMUtil.ReadFile(diskFullPath, out textureBuffer);
			
			if(textureBuffer != null) 
			{ 
				Debug.Log("Load to" + diskFullPath);
				
				startBGTexture = new Texture2D(412, 133); 
				
				startBGTexture.LoadImage(textureBuffer); 
			} 
			else 
			{ 
				string url = startBG_URL + ".png";
				
				WWW imageDownloadWWW = new WWW (url);
				
				yield return imageDownloadWWW;
				
				if(string.IsNullOrEmpty(imageDownloadWWW.error) && imageDownloadWWW.texture != null)
				{
					startBGTexture = imageDownloadWWW.texture;
					
					Util.FMUtil.WriteFile(imageDownloadWWW.bytes, diskFullPath);
				}
				
				imageDownloadWWW.Dispose();
				
				imageDownloadWWW = null;
			} 
		}
		
		//close img
		if(closeBG_URL != null && closeBG_URL != string.Empty)
		{
			// Same steps for the close image.
			string fileName = closeBG_URL.Substring(closeBG_URL.LastIndexOf('/') + 1, closeBG_URL.Length - closeBG_URL.LastIndexOf('/') - 1);
			
			string diskFullPath = Common.PatchFileFullPathFromDisk + "/" + fileName;
			
			byte[] textureBuffer;
			
			Util.FMUtil.ReadFile(diskFullPath, out textureBuffer);
			
			if(textureBuffer != null) 
			{ 
				Debug.Log("Load to" + diskFullPath);
				
				closeBGTexture = new Texture2D(75, 75); 
				
				closeBGTexture.LoadImage(textureBuffer); 
			} 
			else 
			{ 
				string url = closeBG_URL + ".png";
				
				WWW imageDownloadWWW = new WWW (url);
				
				yield return imageDownloadWWW;
				
				if(string.IsNullOrEmpty(imageDownloadWWW.error) && imageDownloadWWW.texture != null)
				{
					closeBGTexture = imageDownloadWWW.texture;
					
					Util.FMUtil.WriteFile(imageDownloadWWW.bytes, diskFullPath);
				}
				
				imageDownloadWWW.Dispose();
				
				imageDownloadWWW = null;
			} 
		}
		
		// Each kept package gets one icon load with the same cache-or-download steps, using its
		// imageURL for both the cache name and the download.
		for(int idx = 0; idx < moreGamePackages.Count; idx++)
		{
			// itemBGTexture
			string fileName = moreGamePackages[idx].imageURL.Substring(moreGamePackages[idx].imageURL.LastIndexOf('/') + 1, moreGamePackages[idx].imageURL.Length - moreGamePackages[idx].imageURL.LastIndexOf('/') - 1);
			
			string diskFullPath = Common.PatchFileFullPathFromDisk + "/" + fileName;
			
			byte[] textureBuffer;
			
			Util.FMUtil.ReadFile(diskFullPath, out textureBuffer);
			
			if(textureBuffer != null) 
			{ 
				Debug.Log("Load to" + diskFullPath);
				
				moreGamePackages[idx].itemBGTexture = new Texture2D(128, 128); 
				
				moreGamePackages[idx].itemBGTexture.LoadImage(textureBuffer); 
			} 
			else 
			{ 
				string url = moreGamePackages[idx].imageURL + ".png";
				
				WWW imageDownloadWWW = new WWW (url);
				
				yield return imageDownloadWWW;
				
				if(string.IsNullOrEmpty(imageDownloadWWW.error) && imageDownloadWWW.texture != null)
				{
					moreGamePackages[idx].itemBGTexture = imageDownloadWWW.texture;
					
					//페이버릿 아이콘 캐시
					Util.FMUtil.WriteFile(imageDownloadWWW.bytes, diskFullPath);
					
					Debug.Log("Load to" + url);
				}
				
				imageDownloadWWW.Dispose();
				
				imageDownloadWWW = null;
			} 
		}
		
		// Reached after every image step, whether or not each one succeeded.
		isDownloadComplete = true;
		
		yield return null;
	}
}
