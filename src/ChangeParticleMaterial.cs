using UnityEngine;

public class ChangeParticleMaterial : MonoBehaviour 
{
	public Material[] Materials;	// one for each tile background

	public void ChangeMaterial(int index)
	{
		GetComponent<Renderer>().material = Materials[index];
	}
}
