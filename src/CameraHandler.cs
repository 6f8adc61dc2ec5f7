using UnityEngine;

public class CameraHandler : MonoBehaviour {
	public void setOverrideShadowDistance(float d) {
		QualitySettings.shadowDistance = d;
	}
}
