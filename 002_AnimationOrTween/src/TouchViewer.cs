/*
 * Shows an effect where a touch is released and removes it shortly afterwards, with a single
 * instance kept across scene loads. Update detects the release, and CreateEffect replaces any
 * existing effect with a new one placed under this object. CreateEffect then schedules CheckEffect
 * by name to remove it 1.1 seconds later.
 */
using UnityEngine;

public class TouchViewer : MonoBehaviour
{
    protected static TouchViewer _instance;

    [SerializeField]
    private Camera targetCamera;

    [SerializeField]
    private GameObject prefabEffect;

    //エフェクトのインスタンス
    private GameObject createdEffect;

    private void Awake()
    {
        // The first instance survives scene loads, and any later duplicate destroys itself.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.touchCount > 0)
        {
            // Only the first touch is checked, and only on the frame it lifts.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                this.CreateEffect(targetCamera.ScreenToWorldPoint(Input.GetTouch(0).position));
            }
        }

    }

    private void CreateEffect(Vector3 position)
    {
        if (prefabEffect == null) return;

        //エフェクトの破棄
        if (createdEffect != null)
        {
            DestroyImmediate(createdEffect);
            createdEffect = null;
            // The old timer is cancelled so it cannot remove the new effect early.
            CancelInvoke("CheckEffect");
        }

        createdEffect = Instantiate(prefabEffect) as GameObject;
        // The layer is copied recursively to every descendant.
        setLayer(createdEffect.transform, gameObject.layer);
        createdEffect.transform.parent = transform;
        createdEffect.transform.localRotation = Quaternion.identity;
        createdEffect.transform.position = position;
        createdEffect.gameObject.SetActive(true);

        Invoke("CheckEffect", 1.1f);

    }

    //エフェクトの削除処理
    private void CheckEffect()
    {
        if (createdEffect != null)
        {
            DestroyImmediate(createdEffect);
            createdEffect = null;
        }
    }

    //レイヤー設定
    private void setLayer(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; i++)
        {
            setLayer(t.GetChild(i), layer);
        }
    }
}
