/*
 * Pushes live particles out of a list of sphere colliders every frame, in edit mode too, and
 * reuses the collision module's radius scale, bounce and dampen settings. LateUpdate first calls
 * Init to find the particle system and size a buffer to its maximum particle count. It then copies
 * the live particles into that buffer, moves any particle that overlaps a sphere out to the
 * sphere's surface, and writes them back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
[ExecuteInEditMode]
public class ParticleSystemExtended : MonoBehaviour {
	[Header("Collisions")]
	public bool useDynamicParticleSize = false;
	public List<SphereCollider> sphereColliders = new List<SphereCollider>();
	internal ParticleSystem system;
	ParticleSystem.Particle[] particles;

	void LateUpdate() {
		Init();
		if (!system || !system.isPlaying) { return; }
		var numParticlesAlive = system.GetParticles(particles);
		var collisionModule = system.collision;
		if (collisionModule.enabled && sphereColliders != null && sphereColliders.Count > 0) {

			// Change only the particles that are alive
			for (int i = 0; i < numParticlesAlive; i++) {
				ParticleSystem.Particle particle = particles[i];
				// The radius is radiusScale alone, or radiusScale times the current size with
				// useDynamicParticleSize; for example, scale 0.5 and size 2 give radius 1.
				float particleRadius = collisionModule.radiusScale;
				if (useDynamicParticleSize)
					particleRadius *= particle.GetCurrentSize(system);

				foreach (var collider in sphereColliders) {

					// The world-space centre is the collider's local center rotated by the
					// transform and added to its position; the transform's scale is not applied
					// here or to the radius.
					var sphereColliderCenter = collider.transform.position + (collider.transform.rotation * collider.center);

					if (Vector3.Distance(particle.position, sphereColliderCenter) < collider.radius + particleRadius) {

						Vector3 fromCenterToParticle = (particle.position - sphereColliderCenter).normalized;
						// Moves the particle onto the sphere's surface along the direction from
						// the centre to the particle.
						particles[i].position = sphereColliderCenter + fromCenterToParticle * (collider.radius + particleRadius);

						var bounce = collisionModule.bounce;
						if (bounce.constant != 0 || bounce.constantMax != 0 || bounce.constantMin != 0) {
							switch (bounce.mode) {
								case ParticleSystemCurveMode.Constant:
									particles[i].velocity = fromCenterToParticle * bounce.constant;
									break;
								case ParticleSystemCurveMode.TwoConstants:
									particles[i].velocity = fromCenterToParticle * UnityEngine.Random.Range(bounce.constantMin, bounce.constantMax);
									break;

								default:
									break;
							}

						}

						var dampen = collisionModule.dampen;
						if (dampen.constant != 0 || dampen.constantMax != 0 || dampen.constantMin != 0) {
							switch (dampen.mode) {
								case ParticleSystemCurveMode.Constant:
									// particle still holds the velocity from before this frame's
									// bounce, so dampening subtracts a share of the pre-bounce
									// velocity.
									particles[i].velocity -= particle.velocity * dampen.constant * Time.deltaTime;
									break;
								case ParticleSystemCurveMode.TwoConstants:
									particles[i].velocity -= particle.velocity * UnityEngine.Random.Range(dampen.constantMin, dampen.constantMax) * Time.deltaTime;
									break;

								default:
									break;
							}

						}

					}

				}
			}
		}
		system.SetParticles(particles, numParticlesAlive);
	}
	void Init() {
		if (system == null) {
			system = GetComponent<ParticleSystem>();
		}

		if (particles == null || particles.Length < system.main.maxParticles) {
			particles = new ParticleSystem.Particle[system.main.maxParticles];
		}
	}
}
