/*
 * Bakes a bloom image into a render texture and hands it to the effect renderer's material. Awake
 * builds it once, and later rebuilds redo the whole chain: the main texture goes through the
 * FastBloom shader's brightness pass, a number of vertical-then-horizontal blur passes and a color
 * pass. Update compares the four inspector values with private snapshots and rebuilds only when
 * one of them differs.
 */
using UnityEngine;



public class FastBloomObject : ImageEffectBase {
    private const string OBJ_NAME = "bloom";
    
    private const string SHADER_NAME = "Particles/~Additive-Multiply";
    private const string AID_SHADER_NAME = "Zensatra/FastBloom";
    
    
    [Range(0.0f, 1.5f)]
    public float threshhold = 0.25f;
    /// <summary>
    /// Snapshot of threshhold taken at the last rebuild; each m-prefixed field plays the same role
    /// for its public counterpart in the Update checks.
    /// </summary>
    private float mThreshhold = 0.25f;
    
    [Range(0.0f, 2.5f)]
    public float intensity = 0.75f;
    private float mIntensity = 0.75f;
    
    [Range(0.25f,5.5f)]
    public float blurSize = 1f;
    private float mBlurSize = 1f;
    
    [Range(0f,4f)]
    public int blurIterations = 1;
    private int mBlurIterations = 1;
    
    
    public enum Accuracy{
        LOW = 4,
        MIDDLE = 2,
        HIGH = 1,
    }
    
    void Awake(){
        if(!enabled){
            return;
        }
        CreateBloomTexture();
    }
    
    void CreateBloomTexture(){
        if(!enabled){
            return;
        }

        // All four snapshots are refreshed together, so after one rebuild the remaining checks in
        // the same Update find no difference and no second rebuild follows.
        mThreshhold = this.threshhold;
        mIntensity = this.intensity;
        mBlurSize = this.blurSize;
        mBlurIterations = this.blurIterations;
        
        CreateEffectObject(OBJ_NAME,SHADER_NAME);
        
        Material aidMat = new Material(Shader.Find(AID_SHADER_NAME));
        // _Parameter packs half the blur size in x, the threshold in z and the intensity in w; y
        // stays zero.
        aidMat.SetVector("_Parameter", new Vector4(mBlurSize*0.5f,0f, mThreshhold, mIntensity));
        CreateMainTexture(aidMat,8);
        
        int width = mainTex.width;
        int height = mainTex.height;
        RenderTexture buffer = RenderTexture.GetTemporary(width,height,0,RenderTextureFormat.ARGB32);
        buffer.filterMode = FilterMode.Bilinear;
        Graphics.Blit(mainTex,buffer,aidMat,(int)pass.BRIGHTNESS);
        
        // Each iteration widens x by one: blurSize 1 with two iterations gives 0.5, then 1.5.
        // Every blit releases its source temporary and keeps the target, so one temporary is held
        // between passes; with zero iterations the brightness result feeds the color pass
        // directly.
        for(int i = 0; i < mBlurIterations; i ++){
            aidMat.SetVector("_Parameter", new Vector4(mBlurSize*0.5f + i*1f,0f, mThreshhold, mIntensity));
            
            RenderTexture buffer2 = RenderTexture.GetTemporary(width,height,0,RenderTextureFormat.ARGB32);
            buffer2.filterMode = FilterMode.Bilinear;
            Graphics.Blit(buffer,buffer2,aidMat,(int)pass.BLUR_VERTICAL);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer2;
            
            buffer2 = RenderTexture.GetTemporary(width,height,0,RenderTextureFormat.ARGB32);
            buffer2.filterMode = FilterMode.Bilinear;
            
            Graphics.Blit(buffer,buffer2,aidMat,(int)pass.BLUR_HORIZONTAL);
            RenderTexture.ReleaseTemporary(buffer);
            buffer = buffer2;
        }
        
        aidMat.SetTexture("_Bloom", buffer);
        
        
        // Releases the texture from the previous rebuild before allocating a new one at the main
        // texture's size.
        if(effectTex != null && effectTex.IsCreated() ){
            effectTex.Release();
            effectTex = null;
        }
        
        effectTex = new RenderTexture(width, height,0,RenderTextureFormat.ARGB32);
        effectTex.wrapMode = TextureWrapMode.Clamp;
        
        // The color pass reads the blurred result through _Bloom, which is set above, so that call
        // must come before this blit.
        Graphics.Blit (buffer, effectTex, aidMat, (int)pass.COLOR);
        
        effectRenderer.sharedMaterial.SetTexture("_MainTex",effectTex);
        
        RenderTexture.ReleaseTemporary(buffer);
        DestroyObject(aidMat);
        aidMat = null;
    }
    
    public override void Update(){
        if(!enabled){
            return;
        }
        
        base.Update();
        UpdateThreshhold();
        UpdateIntensity();
        UpdateBlurSize();
        UpdateBlurIterations();
    }
    protected override void OnDestroy(){
        base.OnDestroy();
    }
    
    void UpdateThreshhold(){
        if(threshhold != mThreshhold){
            CreateBloomTexture();
        }
    }

    void UpdateIntensity(){
        if(intensity != mIntensity){
            CreateBloomTexture();
        }
    }
    void UpdateBlurSize(){
        if(blurSize != mBlurSize){
            CreateBloomTexture();
        }
    }
    void UpdateBlurIterations(){
        if(blurIterations != mBlurIterations){
            CreateBloomTexture();
        }
    }
}
