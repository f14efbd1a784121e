/*
 * Spins a coin and, when the player touches it, adds 50 for a Coin5 tag or 100 for Coin10 to
 * GlobalMain's in-game coin total, with particles and a sound.
 */
using UnityEngine;

public class CoinBehaviour : MonoBehaviour {
	public bool IsRotationEnabled = true;
	public float RotateSpeed = 10f / 100f;
	public Vector3 RotateVector = new Vector3(0, 1f, 0);
	
	public GlobalMain gM;
	public GameObject globalObj;
	
	public MeshRenderer CoinMeshRenderer;
	private ParticleSystem CoinTakenParticle;
	
	void Start() {
		globalObj = GameObject.Find("GlobalMain");
		if (globalObj) {
			gM = globalObj.GetComponent<GlobalMain>();
		}
		
		CoinTakenParticle = GetComponentInChildren<ParticleSystem>();
		CoinMeshRenderer = GetComponent<MeshRenderer>();
	}

	public void Update()
	{
		if (IsRotationEnabled){
			// RotateSpeed is degrees per frame, so the spin depends on frame rate: 0.1 at 60 fps
			// is 6 degrees a second.
			transform.Rotate(RotateVector, RotateSpeed, Space.Self);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag != "PlayerObjects"){
			return;
		}
		
		if(tag == "Coin5") {
			// The object stays alive for the particle burst, while the disabled collider stops a
			// second pickup.
			GetComponent<Collider>().enabled = false;
			CoinMeshRenderer.enabled = false;
			CoinTakenParticle.Emit(10);
			gM.PlayerCollectedCoinInGame += 50;
			gM.PlayCoinTakenSound();
		}
		
		if(tag == "Coin10") {
			GetComponent<Collider>().enabled = false;
			CoinMeshRenderer.enabled = false;
			CoinTakenParticle.Emit(10);
			gM.PlayerCollectedCoinInGame += 100;
			gM.PlayCoinTakenSound();
		}
	}
}
