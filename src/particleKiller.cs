/*
 * Sets the renderer's sorting layer and order and keeps the object across scene loads. It destroys
 * the object once its particle system has emitted particles and then has none left, and the flag
 * stops destruction before the first emission.
 */
using UnityEngine;

public class particleKiller : MonoBehaviour {

	public string Layer;

	bool particleSystemHasStarted;

	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().sortingLayerName = Layer;
		GetComponent<Renderer>().sortingOrder = 2;
        DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {

		if(!particleSystemHasStarted)
		{
			particleSystemHasStarted = GetComponent<ParticleSystem>().particleCount > 0;
		}
		if(GetComponent<ParticleSystem>().particleCount == 0 && particleSystemHasStarted)
		{
			Destroy (this.gameObject);
		}
	}
}
