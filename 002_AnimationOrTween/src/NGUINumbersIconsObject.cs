/*
 * Drives a badge made of a NEW icon and number icons 1 to 10 over a background. Init caches the
 * child sprites by SpriteIndex. SetButtonNewActive shows the background and toggles NEW, and
 * SetButtonNumber shows at most one number icon unless NEW is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUINumbersIconsObject : MonoBehaviour
{
    enum SpriteIndex
    {
        NEW,
        ICON_1,
        ICON_2,
        ICON_3,
        ICON_4,
        ICON_5,
        ICON_6,
        ICON_7,
        ICON_8,
        ICON_9,
        ICON_10,
        BG,
    }

    // 各UI2DSpriteコンポーネント
    Dictionary<SpriteIndex, UI2DSprite> spNumRenderers = new Dictionary<SpriteIndex, UI2DSprite>();

    /// <summary>
    /// Must be called once before the setters; a second call throws because Dictionary.Add rejects
    /// duplicate keys.
    /// </summary>
    public void Init()
    {
        spNumRenderers.Add(SpriteIndex.BG,        transform.FindChild("NumBgSp").gameObject.GetComponent<UI2DSprite>());
        spNumRenderers.Add(SpriteIndex.NEW,       transform.FindChild("NewIcon").gameObject.GetComponent<UI2DSprite>());

        for (int i = 1; i <= 10; i++)
        {
            // ICON_1 to ICON_10 are consecutive, so i = 3 gives ICON_3 and the child NumbersIcon3.
            SpriteIndex index = (SpriteIndex.ICON_1 + (i - 1));
            spNumRenderers.Add(index, transform.FindChild("NumbersIcon" + i).gameObject.GetComponent<UI2DSprite>());
        }
    }

    /// <summary>
    /// The badge is always shown; the NEW icon follows the active argument.
    /// </summary>
    public void SetButtonNewActive(bool active)
    {
        spNumRenderers[SpriteIndex.BG].gameObject.SetActive(true);

        spNumRenderers[SpriteIndex.NEW].gameObject.SetActive(active);
    }

    public void SetButtonNumber(int sum)
    {
        // NEW takes priority: while it is active, the number icons and background are left as they
        // are.
        if (spNumRenderers[SpriteIndex.NEW].gameObject.activeSelf) return;

        // Counts over 10 show the 10 icon, e.g. 12 shows only ICON_10. A count of 0 or less hides
        // every number and, below, the background too.
        if (sum > 10) sum = 10;

        for (int i = 1; i <= 10; i++)
        {
            SpriteIndex index = (SpriteIndex.ICON_1 + (i - 1));

            spNumRenderers[index].gameObject.SetActive(i == sum);
        }

        bool bgVisible = (sum >= 1);
        spNumRenderers[SpriteIndex.BG].gameObject.SetActive(bgVisible);
    }
}
