// Stand-in for the Unity engine: the image-effect base of the standard assets; it makes the effect's object and textures and draws nothing.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	protected enum pass { BRIGHTNESS, BLUR_VERTICAL, BLUR_HORIZONTAL, COLOR }

	protected RenderTexture mainTex;
	protected RenderTexture effectTex;
	protected Renderer effectRenderer;

	protected void CreateEffectObject(string objName, string shaderName)
	{
		if (effectRenderer == null)
		{
			GameObject effectObject = new GameObject(objName);
			effectObject.transform.parent = transform;
			effectObject.AddComponent<MeshFilter>();
			effectRenderer = effectObject.AddComponent<MeshRenderer>();
		}
		effectRenderer.sharedMaterial = new Material(Shader.Find(shaderName));
	}

	protected void CreateMainTexture(Material material, int downSample)
	{
		mainTex = new RenderTexture(Screen.width / downSample, Screen.height / downSample, 0, RenderTextureFormat.ARGB32);
	}

	public virtual void Update()
	{
	}

	protected virtual void OnDestroy()
	{
		if (effectTex != null) effectTex.Release();
		if (effectRenderer != null) Destroy(effectRenderer.gameObject);
	}
}
