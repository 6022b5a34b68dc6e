/*
 * Times a visual effect and removes it when its lifetime runs out, by either destroying the object
 * or disabling it for reuse, and recolours its particle systems. Update adds scaled or unscaled
 * frame time only in AfterTime mode. OnEnable resets the counter, so an effect that was disabled
 * gets its full lifetime again when it is re-enabled.
 */
using UnityEngine;

public class GameEffect : MonoBehaviour {
	#region Variables

	public enum DestroyType { AfterTime, Manually }
	public DestroyType destroy;
	public enum DestroyMethod { Destroy, Disable }
	public DestroyMethod destroyMethod;
	public bool useUnscaledTime = false;
	float time = 0;

	[Header("References")]
	public Renderer[] renderers;

	[Header("Particles")]
	public ParticleSystem[] particleSystems;

	public Transform floor;
	public float lifetime = 1f;
	#endregion

	#region Unity methods

	void OnEnable() {
		time = 0;
	}

	public virtual void Update() {
		if (destroy == DestroyType.AfterTime) {
			var delta = Time.deltaTime;
			if (useUnscaledTime) {
				delta = Time.unscaledDeltaTime;
			}
			time += delta;
			if (time >= lifetime) {
				Kill();
			}
		}
	}
	#endregion

	#region Methods
	public void SetParticleColor(Color col) {
		for (int i = 0; i < particleSystems.Length; i++) {
			SetParticleColor(col, i);
		}
	}

	public void SetParticleColor(Color col, int partId) {
		var main = particleSystems[partId].main;
		main.startColor = col;
	}

	public void SetParticleColor(ParticleSystem.MinMaxGradient gradient) {
		foreach (var item in particleSystems) {
			var main = item.main;
			main.startColor = gradient;
		}
	}

	public virtual void Kill() {
		// Resetting here means a manually killed effect also starts from zero if it is enabled
		// again.
		time = 0;
		switch (destroyMethod) {
			case DestroyMethod.Destroy:
				Destroy(gameObject);
				break;
			case DestroyMethod.Disable:
				gameObject.SetActive(false);
				break;
			default:
				break;
		}
	}
	#endregion
}
