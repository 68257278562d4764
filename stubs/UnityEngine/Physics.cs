// Stand-in for Unity's physics and rendering parts: no gravity, no collision detection, no drawing.
// Engine.Step moves the bodies; the host reports contacts.
namespace UnityEngine {
	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float drag;
		public float mass = 1f;
		public bool isKinematic;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			if (isKinematic) return;
			velocity = velocity + force / mass * (mode == ForceMode.Impulse ? 1f : Time.fixedDeltaTime);
		}
	}

	// Its box is the unit cube scaled by localScale around the position.
	public class BoxCollider : Component {
	}

	public static class Physics {
		// Whether the ray meets an active box on one of the mask's layers within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			foreach (var box in Object.FindObjectsOfType<BoxCollider>()) {
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				float near = 0, far = maxDistance;
				for (var axis = 0; axis < 3; axis++) {
					float offset = origin[axis] - box.transform.position[axis], half = box.transform.localScale[axis] / 2, step = direction[axis];
					if (System.Math.Abs(step) < 1e-6f) {
						if (System.Math.Abs(offset) > half) far = -1;
						continue;
					}
					float t1 = (-half - offset) / step, t2 = (half - offset) / step;
					near = System.Math.Max(near, System.Math.Min(t1, t2));
					far = System.Math.Min(far, System.Math.Max(t1, t2));
				}
				if (near <= far) return true;
			}
			return false;
		}
	}

	public class Collision {
		public GameObject gameObject;
		public Collision(GameObject other) { gameObject = other; }
	}

	public class Camera : Behaviour {
		public static Camera main => Object.FindObjectsOfType<Camera>()[0];
	}

	public struct Material {
		public Color color;
	}

	public class Renderer : Component {
		public Material material;
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}
}
