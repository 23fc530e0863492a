// Stand-in for Stan's Assets common code (SA.Common.Pattern, SA.Common.Models): the singleton base and results.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
					if (_instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						_instance = go.AddComponent<T>();
						DontDestroyOnLoad(go);
					}
				}
				return _instance;
			}
		}
	}
}

namespace SA.Common.Models
{
	public class Error
	{
		public int Code { get; }
		public string Message { get; }

		public Error(int code, string message)
		{
			Code = code;
			Message = message;
		}
	}

	// 에러가 없으면 성공
	public class Result
	{
		public Error Error { get; set; }
		public bool IsSucceeded => Error == null;
	}
}
