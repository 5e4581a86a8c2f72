/*
 * Gives each AI matching body and leg materials picked by a shared counter, plus the head
 * material.
 */
using UnityEngine;

public class AIRandomMaterial : MonoBehaviour {
	public Material headMaterial;
	public Material[] bodyMaterials;
	public Material[] legMaterials;

	public SkinnedMeshRenderer renderer;
	public Material[] toAssign = new Material[3];

	private void Start () {
		int id = UniqueNumberCounter.GetAnotherNumber ();

		// legMaterials is read at the same index; id 7 with 3 body materials gives index 1.
		int materialIndex = id % bodyMaterials.Length;
		print ("AI id is " + id+ " so assigning " + bodyMaterials [materialIndex].name);
		toAssign [0] = bodyMaterials [materialIndex];
		toAssign [1] = legMaterials [materialIndex];
		toAssign [2] = headMaterial;
		renderer.materials = toAssign;
	}
}
