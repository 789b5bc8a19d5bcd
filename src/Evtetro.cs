/*
 * Draws one texture over the whole screen, then after three seconds loads build scene 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Evtetro : MonoBehaviour {

	public Texture evtetro;

	// Use this for initialization
	public void Start () {
		StartCoroutine(loading());
	}

	public void OnGUI () {
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), evtetro);
	}

	public IEnumerator loading () {
		// Waiting inside a coroutine keeps OnGUI drawing each frame meanwhile.
		yield return new WaitForSeconds(3);
		Application.LoadLevel(1);
	}
}
