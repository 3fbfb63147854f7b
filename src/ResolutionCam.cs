using UnityEngine;

public class ResolutionCam : MonoBehaviour {
	
	public Camera m_camera;
	
	/// <summary>
	/// Fixes the camera aspect at 2:3, the same ratio set by DataManager.
	/// </summary>
	void Awake(){
		//Adjust the camera's aspect ratio to acheive intended resolution 
		//regardless of the device's resolution.
		m_camera.aspect = 2.0f/3.0f;
	}
}
