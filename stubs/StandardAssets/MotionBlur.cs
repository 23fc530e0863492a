// Stand-in for Unity Standard Assets' image effect MotionBlur (UnityStandardAssets.ImageEffects): a plain component.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : MonoBehaviour { }
}
