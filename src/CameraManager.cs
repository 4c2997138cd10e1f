using UnityEngine;

/// <summary>
/// On the main camera's parent: the Hawkeye skills pull the camera back for a wider view, and
/// each match start puts it back where the scene placed it.
/// </summary>
public class CameraManager : MonoBehaviour {

	// The larger of the two Hawkeye range factors in the skill table.
	public float sniperScale = 1.2f;
	private Vector3 startPosition;
	private bool isInit;

	public void resetCamera () {
		Transform cam = Singleton<GameValues>.Instance.camera.transform;
		if (!isInit) {
			startPosition = cam.localPosition;
			isInit = true;
		}
		cam.localPosition = startPosition;
	}

	public void setSniper () {
		resetCamera();
		Singleton<GameValues>.Instance.camera.transform.localPosition = startPosition * sniperScale;
	}
}
