/*
 * Sets up a full-map overlay plate whose look depends on a filter type, and it affects a global
 * unit shadow value. Init puts every descendant renderer on the "MAP_INFO" sorting layer and sizes
 * the "Plane" child from the map chip counts in GlobalData. It then tints the plate for the desert
 * type, sets UnitObject.shadowAlpha and shows or hides the whole object. Only TYPE_DESERT leaves
 * the object active.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapFilterObject : MonoBehaviour
{
	private int type = 0;
	public static int TYPE_NON = 0;
	public static int TYPE_DESERT = 1;


	private GameObject plateObject;
	private MeshRenderer plateMesh;


	/// <summary>
	/// Filled by setLayer with the renderers it finds, in depth-first order.
	/// </summary>
	private List<SpriteRenderer>		spriteRendererList = new List<SpriteRenderer>();
	private List<ParticleRenderer>      particleRendererList = new List<ParticleRenderer>();
	private List<MeshRenderer>			meshRendererList = new List<MeshRenderer>();
	private List<ParticleSystemRenderer>particlySystemRendererList = new List<ParticleSystemRenderer>();
	private List<TrailRenderer>			trailRendererList = new List<TrailRenderer>();

	void Start()
	{
	}

	public void Init( int _type){

		// This runs before "Plane" is looked up, so the plate's own MeshRenderer also gets
		// sortingOrder 100.
		setLayer(transform);

		// Requires a direct child named "Plane", or the .gameObject access throws.
		plateObject = transform.FindChild("Plane").gameObject;
		plateMesh = plateObject.GetComponent<MeshRenderer>();
		setMapSize();
		
		type = _type;
		bool active = false;

		if(_type == TYPE_DESERT){
			// sharedMaterial edits the material asset, so every renderer that shares it is tinted
			// too.
			plateMesh.sharedMaterial.color = new Color(0.7f,0.78f,0.31f,0.08f);
			// shadowAlpha is static, so this filter changes shadows for every unit.
			UnitObject.shadowAlpha = 0.8f;
			active = true;
		}else{
			UnitObject.shadowAlpha = UnitObject.shadowAlphaDefault;
			active = false;
		}
		gameObject.SetActive(active);
	}

	void Update()
	{
		
	}

	private void setLayer(Transform _t)
	{
		string layerName = "MAP_INFO";
		// Visits descendants only; the root's own renderers are never touched. A child's subtree
		// is handled before the child itself.
		for(int i=0;i<_t.childCount;i++){
			Transform childTransform = _t.GetChild(i);
			
			setLayer(childTransform);
			
			SpriteRenderer sprite = (SpriteRenderer)childTransform.GetComponent("SpriteRenderer"); 
			if(sprite != null){
				spriteRendererList.Add(sprite);
				sprite.sortingLayerName = layerName;
			}
			
			ParticleRenderer particle = (ParticleRenderer)childTransform.GetComponent("ParticleRenderer"); 
			if(particle != null){
				particleRendererList.Add(particle);
				particle.sortingLayerName = layerName;
			}
			
			MeshRenderer mesh = (MeshRenderer)childTransform.GetComponent("MeshRenderer"); 
			if(mesh != null){
				meshRendererList.Add(mesh);
				mesh.sortingLayerName = layerName;
				mesh.sortingOrder = 100;
			}
			
			ParticleSystemRenderer particleSystem = (ParticleSystemRenderer)childTransform.GetComponent("ParticleSystemRenderer"); 
			if(particleSystem != null){
				particlySystemRendererList.Add(particleSystem);
				particleSystem.sortingLayerName = layerName;
			}
			
			TrailRenderer trail = (TrailRenderer)childTransform.GetComponent("TrailRenderer"); 
			if(trail != null){
				trailRendererList.Add(trail);
				trail.sortingLayerName = layerName;
			}


		}

	}

	private void setMapSize(){
		// Adds two to eight units per chip; for example, 10 chips give a scale of 82.
		float mapWidht = GlobalData.Get().mapChipNumber_w*8+2f;
		float mapHeight = GlobalData.Get().mapChipNumber_h*8+2f;
		Util.set_scale(plateObject,mapWidht,1,mapHeight);
		// Uses half of scale×10 so the plate's corner lines up with the first chip, offset by half
		// a chip and the same 2-unit margin.
		Util.set_xy(plateObject,mapWidht*10f/2f-DefineData.MAP_CHIP_SIZE/2f-2f,-mapHeight*10f/2f+DefineData.MAP_CHIP_SIZE/2f+2f);
	}

	public int getType(){return type;}
		
}
