/*
 * Shows a number with a counter suffix in the child named Label; Init must run before SetGetNum.
 */
using UnityEngine;

public class ShopSellItemSumWindow : MonoBehaviour
{
    UILabel label;

    public void Init()
    {
        this.label = this.transform.FindChild("Label").GetComponent<UILabel>();
        SetGetNum(0);
    }

    public void SetGetNum(int num)
    {
        this.label.text = num.ToString() + "枚";
    }
}
