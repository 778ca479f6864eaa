/*
 * Sets a renderer's sprite from a character id and fires the Animator triggers "Get" and "Out" to
 * bring the character in and out.
 */
using UnityEngine;

public class GachaAdvChara : MonoBehaviour {
    [SerializeField]
    SpriteRenderer advCharaLight;

	public void setCharaSprite(int _charaId)
    {
        advCharaLight.sprite = CharaData.getCharaSprite(_charaId);
    }

    public void frameIn()
    {
        GetComponent<Animator>().SetTrigger("Get");
    }

    public void frameOut()
    {
        GetComponent<Animator>().SetTrigger("Out");
    }
}
