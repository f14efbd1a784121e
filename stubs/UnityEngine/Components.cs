// Stand-in for the Unity engine's data components and assets (UnityEngine): they hold what the scripts
// set and read; nothing is simulated, drawn or heard. The host sets what physics would (wheel rpm).

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public Vector3 centerOfMass { get; set; }
		public bool isKinematic { get; set; }

		public void WakeUp() { }
	}

	public class Collider : Behaviour { }

	public class WheelCollider : Collider
	{
		public float rpm { get; set; }
		public float radius { get; set; } = 0.5f;
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
	}

	public class CharacterJoint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public class Renderer : Behaviour { }

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public int particleCount { get; private set; }

		public void Emit(int count) { particleCount += count; }
	}

	public class AudioSource : Behaviour
	{
		internal int plays;

		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			plays++;
		}

		public void Pause() { isPlaying = false; }

		public void PlayOneShot(AudioClip oneShot) { plays++; }
	}

	public class AudioClip : Object { }

	public class Font : Object { }

	public class Texture2D : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}
}
