/*
 * Draws a test panel with Unity's immediate-mode GUI on every OnGUI call: a title, nine unlabeled
 * buttons in two rows, and a tooltip line at the bottom. A click on a button instantiates its
 * assigned prefab at the origin with no rotation. The first two prefabs spawn at height 0.1 and
 * the rest at 1.5.
 */
using UnityEngine;
using System.Collections.Generic; // Required to use List

[System.Serializable]
public class SampleSceneGUI : MonoBehaviour
{
	public GUISkin mySkin;

	public GameObject effect01;
	public GameObject effect02;
	public GameObject effect03;
	public GameObject effect04;
	public GameObject effect05;
	public GameObject effect06;
	public GameObject effect07;
	public GameObject effect08;
	public GameObject effect09;

	public SampleSceneGUI () {}

	//이펙트 생성
	//OnGUI
	public void OnGUI()
	{
		// Set before any control is drawn so that the title, the buttons and the tooltip all use
		// this skin.
		GUI.skin = mySkin;
		//Label
		GUI.Label(new Rect( 70, 10, 200, 30), "FT_Pluse_Vol01");

		// Buttons are 20 px squares spaced 30 px apart, at x = 10, 40, 70 up to 190 in the first
		// row.
		if(GUI.Button( new Rect( 10, 40, 20, 20), new GUIContent(string.Empty, "GroundHit01" ) ) ) 
		{
			Object.Instantiate (effect01, new Vector3(0, 0.1f, 0), Quaternion.Euler(0,0,0));	
		}

		if(GUI.Button( new Rect( 40, 40, 20, 20), new GUIContent(string.Empty, "GroundHit02" ) ) ) 
		{
			Object.Instantiate (effect02, new Vector3(0, 0.1f, 0), Quaternion.Euler(0,0,0));	
		}

		if(GUI.Button( new Rect( 70, 40, 20, 20), new GUIContent(string.Empty, "GroundHit03" ) ) ) 
		{
			Object.Instantiate (effect03, new Vector3(0, 1.5f, 0), Quaternion.Euler(0,0,0));	
		}

		if(GUI.Button( new Rect( 100, 40, 20, 20), new GUIContent(string.Empty, "GuardEffect01" ) ) ) 
		{
			Object.Instantiate (effect04, new Vector3(0, 1.5f, 0), Quaternion.Euler(0,0,0));	
		}

		if(GUI.Button( new Rect( 130, 40, 20, 20), new GUIContent(string.Empty, "GuardEffect02" ) ) ) 
		{
			Object.Instantiate (effect05, new Vector3(0, 1.5f, 0), Quaternion.Euler(0,0,0));	
		}

		if(GUI.Button( new Rect( 160, 40, 20, 20), new GUIContent(string.Empty, "GuardEffect03" ) ) ) 
		{
			Object.Instantiate (effect06, new Vector3(0, 1.5f, 0), Quaternion.Euler(0,0,0));	
		}

		if(GUI.Button( new Rect( 190, 40, 20, 20), new GUIContent(string.Empty, "HitEffect01" ) ) ) 
		{
			Object.Instantiate (effect07, new Vector3(0, 1.5f, 0), Quaternion.Euler(0,0,0));	
		}

		if(GUI.Button( new Rect( 10, 70, 20, 20), new GUIContent(string.Empty, "HitEffect02" ) ) ) 
		{
			Object.Instantiate (effect08, new Vector3(0, 1.5f, 0), Quaternion.Euler(0,0,0));	
		}

		if(GUI.Button( new Rect( 40, 70, 20, 20), new GUIContent(string.Empty, "HitEffect03" ) ) ) 
		{
			Object.Instantiate (effect09, new Vector3(0, 1.5f, 0), Quaternion.Euler(0,0,0));	
		}

		// Must stay after the buttons, because GUI.tooltip only holds a hovered control's tooltip
		// once that control has been drawn in this pass.
		GUI.Label( new Rect( 10, Screen.height-30, 200, 30), GUI.tooltip );

	}

	public void Main () {}
}
