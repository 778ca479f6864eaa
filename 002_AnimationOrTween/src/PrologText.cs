/*
 * Drives a text reveal through shader properties on the renderer's shared material. In ramps the
 * reveal over effectInTime, Out fades the alpha over effectOutTime, and Stop switches an active
 * effect into the fade-out.
 */
using UnityEngine;
using System.Collections;

public class PrologText : MonoBehaviour {

	public enum EffectType {
		ET_L2R,
		ET_FADE
	};

	public EffectType effectType;

	float startTime;
	float currentTime;

	/// <summary>
	/// Phase marker: 0 idle, 1 fading in, 2 fading out, 3 finished.
	/// </summary>
	byte isProgress = 0;

	public float effectInTime = 1.8f;

	public float effectOutTime = 0.4f;

	public IEnumerator In () {

		isProgress = 1;

		startTime = Time.time;
		currentTime = Time.time;


		// The loop ends once the elapsed time reaches effectInTime, or once the fade-out starts.
		// The final Progress value can slightly exceed 1.
		while (isProgress == 1 && (effectInTime > currentTime - startTime) == true ) {

			currentTime = Time.time;

			Progress ( (currentTime - startTime) / effectInTime);

			yield return null;

		}

	}

	public IEnumerator Out (object [] times = null) {

		isProgress = 2;

		if (times != null) {
			currentTime = Time.time;
			// Backdates startTime by the elapsed time passed in, so a restarted fade-out resumes
			// instead of returning to full alpha.
			startTime = currentTime - ((float)times[1] - (float)times[0]);
		}
		else {
			startTime = Time.time;
			currentTime = Time.time;
		}

		while ((effectOutTime > currentTime - startTime) == true ) {
			currentTime = Time.time;
			// Alpha runs from 1 toward 0; for example, 0.2 s into a 0.4 s fade gives 0.5.
			float progress = 1.0f - (currentTime - startTime) / effectOutTime;
			this.renderer.sharedMaterial.SetVector("_Color", new Vector4(1,1,1, progress));
			yield return null;
		}

		isProgress = 3;
	}

	public void Progress ( float progress ) {

		switch (effectType) {
		case EffectType.ET_L2R:
			// The 1.2 factor pushes the sweep past 1, so progress 1 gives 1.2.
			this.renderer.sharedMaterial.SetFloat("_Progress", progress*1.2f);
			this.renderer.sharedMaterial.SetVector("_Color", new Vector4(1,1,1, 1));
			break;
		case EffectType.ET_FADE:
			this.renderer.sharedMaterial.SetFloat("_Progress", 1.2f);
			this.renderer.sharedMaterial.SetVector("_Color", new Vector4(1,1,1, progress));
			break;
		}

	}

	void OnDestroy () {
		// The material is shared, so these values stay on it after this object is gone.
		this.renderer.sharedMaterial.SetFloat("_Progress", 1.2f);
		this.renderer.sharedMaterial.SetVector("_Color", new Vector4(1,1,1, 0));

	}

	public void Stop () {

		if (isProgress == 1) {
			// Mid fade-in, the fade-out starts from full alpha, and the In loop exits because
			// isProgress is no longer 1.
			StartCoroutine (Out());
		}
		else if (isProgress == 2) {
			StartCoroutine ("Out", new object [2] { startTime, currentTime});
		}

	}

}
