using UnityEngine;
using System.Collections.Generic; // Required to use List

[System.Serializable]
public class DeadTime : MonoBehaviour
{
	/// <summary>
	/// Lifetime in seconds, read once in Awake, so it must be set on the prefab before
	/// instantiation; changing it afterwards has no effect.
	/// </summary>
	public float deadTime;

	public DeadTime () {}
	//Awake
	public void Awake () 
	{
		// 파티클 오브젝트가 생성된 후 지정한 시간(초)후에 파티클을 파괴
		Object.Destroy (gameObject, deadTime);
	}
	
	public void Main () {}
}
