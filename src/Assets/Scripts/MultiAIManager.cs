/*
 * Produces the shots and identity of a computer opponent in multiplayer. It picks the score the
 * next shot should get, turns that score into a point on the target, and supplies a random name,
 * country code and icon. GetAiTargetPosition stores the chosen score in targetNo and GetTargetNo
 * reads it, so the position must be requested first. The score follows the value in mybeforScore
 * and the current game mode. Instance finds or creates one persistent component.
 */
using UnityEngine;

public class MultiAIManager : MonoBehaviour
{
	public bool isMultiAIStart;
	
	/// <summary>
	/// Read by GetAiTargetPosition to choose targetNo; Initialize and Reset set it to 0.
	/// </summary>
	public int mybeforScore;
	
	public int multiAIWaitingTime = 15;
	
	/// <summary>
	/// The 10-point center is used for scores 8 to 10, and the 12-point center for 11 and 12.
	/// </summary>
	public float ai_10PointTargetCenter_x = 0f;
	
	public float ai_10PointTargetCenter_y = 1.6f;
	
	public float ai_12PointTargetCenter_x;
	
	public float ai_12PointTargetCenter_y = 2.14f;
	
	/// <summary>
	/// z coordinate of the aim point for each mode.
	/// </summary>
	public float ai_Multi_Easy_TargetCenter_z = 14.99f;
	
	public float ai_Multi_Normal_TargetCenter_z = 25f;
	
	public float ai_Multi_Hard_TargetCenter_z = 29.99f;
	
	/// <summary>
	/// The score chosen by the last GetAiTargetPosition call, from 8 to 12.
	/// </summary>
	public int targetNo;
	
	string[] aiPlayerNames = new string[]{"Sophia", "Aiden", "Emma", "Aiden", "Olivia", "Liam", "Ava", "Lucas", "Mia", 
										 "Noah", "Zoe", "Mason", "Lily", "Ethan", "Emily", "Caden", "Chloe", "Caden", 
										 "Logan", "Avery", "Jack", "Layla", "Luke", "Harper", "James", "Ella", "Jayce", 
										 "Amelia", "Caleb", "Riley", "Aria", "Carter", "Hailey", "Ryan", "Hannah", "Oliver",
		                                 "Evelyn", "Daniel", "Adalyn", "Henry", "Ellie", "Owen", "Nora", "Dylan", "Grace", 
		                                 "Isaac", "Anna", "Wyatt", "Sarah", "Andrew", "Leah", "Josha", "Kylie", "Eli", "Mila",
		                                 "Claire", "David", "Samuel", "Evan", "Gavin"};
	
	string[] aiPlayerCountryCodes = new string[]{"UN","US"};
	
	static MultiAIManager _instance = null;
	 
	public static MultiAIManager Instance
	{
		get
		{ 
			if (null == _instance) 
			{
				_instance = (MultiAIManager)FindObjectOfType( typeof(MultiAIManager) );
				if (!_instance) 
				{
					GameObject container  = new GameObject();  
					container.name	=	"MultiAIManager"; 
					_instance	=	container.AddComponent( typeof(MultiAIManager) ) as MultiAIManager; 
					DontDestroyOnLoad( container ); 
				}
			}
			
			return _instance;
		}
	}
	
	public void Initialize()
	{
		isMultiAIStart = false;
		
		mybeforScore = 0;
		
		targetNo = 0;
	}
	
	public void Reset()
	{
		isMultiAIStart = false;
		
		mybeforScore = 0;
	}
	
	public Vector3 GetAiTargetPosition()
	{
		Vector3 targetPos = Vector3.zero;
		
		float targetPos_x = 0f;
		
		float targetPos_y = 0f;
		
		// Random signs for the x and y offsets; Range(0,2) on ints gives 0 or 1.
		bool isPlus_y = Random.Range(0,2) != 0;
		
		bool isPlus_x = Random.Range(0,2) != 0;
		
		int scor_plus = 0;

		// Death match always aims into the 12-point zone with the narrow spread.
		if(NetworkManager.Instance.isDeathMatch)
		{
			targetPos_x = Random.Range(ai_12PointTargetCenter_x - 0.04f, ai_12PointTargetCenter_x + 0.04f);
			
			targetPos_y = Random.Range(ai_12PointTargetCenter_y - 0.07f, ai_12PointTargetCenter_y + 0.07f);
			
			targetNo = 12;
		}
		else
		{
			//이지모드
			if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1)
			{
				// Int Range excludes the top, so with mybeforScore 10 the choice is 8, 9 or 10.
				// Below 8, it is 8 to 10.
				if(mybeforScore >= 8)
				{
					targetNo = UnityEngine.Random.Range(8, mybeforScore+1);
				}
				else
				{
					targetNo = UnityEngine.Random.Range(8, 11);
				}
			}
			else
			{
				// Other modes: above 10 always gives 12, exactly 10 gives 10, 11 or 12, and
				// anything lower gives 8 to 10.
				if(mybeforScore > 10)
				{
					targetNo = 12;
				}
				else if(mybeforScore == 10)
				{
					targetNo = UnityEngine.Random.Range(10, 13);
				}
				else
				{
					targetNo = UnityEngine.Random.Range(8, 11);
				}
			}

			// Both 11 and 12 aim into the 12-point zone; modes other than Multi_1 use a wider
			// spread.
			if(targetNo > 10)
			{
				//이지모드
				if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1)
				{
					targetPos_x = Random.Range(ai_12PointTargetCenter_x - 0.04f, ai_12PointTargetCenter_x + 0.04f);
					
					targetPos_y = Random.Range(ai_12PointTargetCenter_y - 0.07f, ai_12PointTargetCenter_y + 0.07f);
				}
				//노말 하드모드는 좀더 멀리 보낸다
				else
				{
					targetPos_x = Random.Range(ai_12PointTargetCenter_x - 0.06f, ai_12PointTargetCenter_x + 0.06f);
					
					targetPos_y = Random.Range(ai_12PointTargetCenter_y - 0.09f, ai_12PointTargetCenter_y + 0.09f);
				}
			}
			else
			{
				// Ring scores sit away from the 10-point center in steps of 0.04 in x and 0.07 in
				// y: 8 is two steps out, 9 is one, and 10 is none. For example, 8 with +x and -y
				// gives (0.08, 1.46).
				if(targetNo == 8)
				{
					scor_plus = 2;
				}
				else if(targetNo == 9)
				{
					scor_plus = 1;
				}
				else
				{
					scor_plus = 0;
				}
				
				if(isPlus_x)
				{
					targetPos_x = ai_10PointTargetCenter_x + 0.04f * scor_plus;
				}
				else
				{
					targetPos_x = ai_10PointTargetCenter_x - 0.04f * scor_plus;
				}
				
				if(isPlus_y)
				{
					targetPos_y = ai_10PointTargetCenter_y + 0.07f * scor_plus;
				}
				else
				{
					targetPos_y = ai_10PointTargetCenter_y - 0.07f * scor_plus;
				}
			}
		}
		
		// Both coordinates are rounded to three decimals.
		targetPos.x = (float)System.Math.Round(targetPos_x, 3);
		
		targetPos.y = (float)System.Math.Round(targetPos_y, 3);
	
		// z depends only on the mode, even in death match. Any mode other than Multi_1 or Multi_2
		// uses the hard value.
		if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_1)
		{
			targetPos.z = ai_Multi_Easy_TargetCenter_z;
		}
		else if(GameManager.Instance.gamePlayMode == GamePlayMode.Multi_2)
		{
			targetPos.z = ai_Multi_Normal_TargetCenter_z;
		}
		else
		{
			targetPos.z = ai_Multi_Hard_TargetCenter_z;
		}
		
		return targetPos;
	}
	
	public int GetTargetNo()
	{
		// 11 is reported as 12, because its shot was aimed into the 12-point zone.
		if(targetNo == 11)
		{
			return 12;
		}
		
		return targetNo;
	}
	
	public string GetAIPlaterName()
	{
		string aiName = "";
		
		// Int Range excludes the length, so every index can be picked.
		aiName = aiPlayerNames[UnityEngine.Random.Range(0, aiPlayerNames.Length)];

		return aiName;
	}
	
	public string GetAIPlaterCountryCode()
	{
		string countryCode = "";
		
		countryCode = aiPlayerCountryCodes[UnityEngine.Random.Range(0, aiPlayerCountryCodes.Length)];
		
		return countryCode;
	}
	
	public Texture2D GetAIPlaterIcon()
	{
		Texture2D playerIcon = null;
		
		playerIcon = Common.ResourceLoad("Graphics/Texture/man_icon_red", FileType.prefab, true) as Texture2D;
		
		// Returns one of icon_0 to icon_9, chosen at random.
		playerIcon = Common.ResourceLoad("Graphics/Texture/GooglePlayerIcon/icon_" + UnityEngine.Random.Range(0, 10), FileType.prefab, true) as Texture2D;
		
		return playerIcon;
	}
}
