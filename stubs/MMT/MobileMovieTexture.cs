// Stand-in for MobileMovieTexture (MMT): a movie finishes as soon as it plays.
using UnityEngine;

namespace MMT
{
	public class MobileMovieTexture : MonoBehaviour
	{
		public delegate void OnFinished(MobileMovieTexture sender);

		public event OnFinished onFinished;

		public string Path { get; set; }
		public bool AbsolutePath { get; set; }

		public void Play()
		{
			onFinished?.Invoke(this);
		}
	}
}
