/*
 * Rotates this object about the world-space up axis each frame, at speed degrees per second,
 * whatever the frame rate.
 */
using UnityEngine;

namespace CodeStage.AntiCheat.Examples
{
	[AddComponentMenu("")]
	public class ActRotatorExample : MonoBehaviour {

		[Range(1, 100)]
		public float speed = 5.0f;

		void Update() {	
			transform.Rotate (Vector3.up * speed * Time.deltaTime);
		}
	}
}
