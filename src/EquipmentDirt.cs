/*
 * Drives two smell particle systems from the gym's cleanliness. Emission rises as cleanliness
 * drops below 0.5, and both systems stop at or above it.
 */
using UniRx;
using UnityEngine;

public class EquipmentDirt : MonoBehaviour
{
	[SerializeField] private ParticleSystem _stinkyCloud;
	[SerializeField] private ParticleSystem _stinkyParticles;

	private const float CLOUD_MAX_EMISSION = 30f;
	private const float PARTICLES_MAX_EMISSION = 6f;

	/// <summary>
	/// Follows the gym's cleanliness while the dirt-day feature runs (its service is there).
	/// </summary>
	private void Start()
	{
		var renneTro = Singleton<ServiceLocator>.Instance.GetService<RenneTro.IRenneTroService>();
		if (renneTro != null)
			renneTro.GymCleanliness.Subscribe(OnCleanlinessChanged).AddTo(this);
	}

	private void OnCleanlinessChanged(float cleanliness)
	{
		// Example: cleanliness 0.25 gives 0.5, that is, a cloud rate of 15 and a particle rate of
		// 3; cleanliness 0 gives the full 30 and 6.
		float emissionLevel = Mathf.Max(0f, 2f * (0.5f - cleanliness));
		_stinkyCloud.emissionRate = emissionLevel * CLOUD_MAX_EMISSION;
		_stinkyParticles.emissionRate = emissionLevel * PARTICLES_MAX_EMISSION;

		if (emissionLevel > 0f)
		{
			_stinkyCloud.Play();
			_stinkyParticles.Play();
		}
		else
		{
			_stinkyCloud.Stop();
			_stinkyParticles.Stop();
		}
	}
}
