/*
 * Gathers asset bundle file names for reward item icons and for battle units, then asks
 * AssetBundleManager to load them. Each method builds lists of path strings and checks Contains
 * before Add, so units or rewards that share a class, character or item cause one load, not
 * several. The two battle coroutines hand their lists to AssetBundleManager one batch at a time,
 * waiting on its shared loadEndFlg between batches. They then refresh the battle icons of fellow
 * units and set assetbundleLoadFlg to mark the end of the sequence. The reward coroutine starts a
 * single batch without waiting for it and sets searchUnitRouteFlg straight away.
 */
using UnityEngine;

using System.Linq;
using System.Collections;
using System.Collections.Generic;


public partial class GameManager : MonoBehaviour
{
    //グループ挑戦報酬AssetBundle読み込み用
    public IEnumerator LoadAssetBundleRewardItem()
    {
        // Collects names only for rewards whose type is 1 or 2, from both the section and the
        // chapter reward lists; rewards of any other type are ignored.
        List<string> itemIconFileNameList = new List<string>();

        // Either list may be null and is then skipped; if both are null, an empty list is still
        // passed to the loader.
        if (null != UserLegionData.Get().sectionRewardList)
        {
            for (int i = 0; i < UserLegionData.Get().sectionRewardList.Count; ++i)
            {
                if (UserLegionData.Get().sectionRewardList[i].type == 2 ||
                    UserLegionData.Get().sectionRewardList[i].type == 1)
                {
                    // The bundle name is derived by AssetBundleManager from the reward's type and
                    // id, so two rewards with the same type and id map to one entry.
                    string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(UserLegionData.Get().sectionRewardList[i].type, UserLegionData.Get().sectionRewardList[i].id);
                    if (false == itemIconFileNameList.Contains(fileName))
                    {
                        itemIconFileNameList.Add(fileName);
                    }
                }
            }
        }

        if (null != UserLegionData.Get().chapterRewardList)
        {
            for (int i = 0; i < UserLegionData.Get().chapterRewardList.Count; ++i)
            {
                if (UserLegionData.Get().chapterRewardList[i].type == 2 ||
                    UserLegionData.Get().chapterRewardList[i].type == 1)
                {
                    // Chapter names go into the same list as section names, so a name already
                    // added from a section reward is not added again.
                    string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(UserLegionData.Get().chapterRewardList[i].type, UserLegionData.Get().chapterRewardList[i].id);
                    if (false == itemIconFileNameList.Contains(fileName))
                    {
                        itemIconFileNameList.Add(fileName);
                    }
                }
            }
        }

        // The load is started but not awaited, and the coroutine ends one frame later;
        // searchUnitRouteFlg being true therefore does not mean these icons have finished loading.
        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(itemIconFileNameList, 1));

        searchUnitRouteFlg = true;

        yield return null;

    }


    /// <summary>
    /// Loads assets for fellow units only (fellowFlag true) in six batches: character portraits,
    /// active icons, map sprites, map prefabs, battle sprites and battle prefabs, in that order.
    /// </summary>
    IEnumerator LoadAssetBundleBattleAllyUnit()
    {

        List<string> mapUnitFileNameList = new List<string>();
        List<string> mapUnitPrefabFileNameList = new List<string>();
        List<string> battleUnitFileNameList = new List<string>();
        List<string> advFileNameList = new List<string>();
        List<string> weaponIconList = new List<string>();
        List<string> battleWeaponList = new List<string>();
        List<string> activeIconList = new List<string>();
        List<string> battleUnitPrefabFileNameList = new List<string>();


        foreach (UnitObject unitObject in unitList)
        {
            // A unit object without unit data contributes nothing.
            UnitData unit = unitObject.getUnitData();
            if (null != unit)
            {
                if (true == unitObject.fellowFlag)
                {
                    // D4 pads the id to four digits, so classId 12 becomes "0012" and gives
                    // Sprites/MapUnit/MapUnit_0012; an id with more than four digits keeps all of
                    // them.
                    string classIdFormat = string.Format("{0:D4}", unit.classId.Value);
                    // Prefab paths use the class returned by GetClassPrefab, while sprite paths
                    // use the unit's own classId, so two classes sharing a prefab class load one
                    // prefab but separate sprites.
                    int baseClassId = ClassChangeMasterData.Instance.GetClassPrefab(unit.classId.Value);
                    int charaId = unit.charaId;

                    string baseClassIdFormat = string.Format("{0:D4}", baseClassId);

                    string mapUnitFileName = "Sprites/MapUnit/MapUnit_" + classIdFormat;
                    string battleUnitFileName = "Sprites/BattleUnit/BattleUnit_" + classIdFormat;
                    string advCharaFileName = "Sprites/advChara/advChara_" + string.Format("{0:D4}", charaId) + ".png";
                    string activeIconFileName = UnitMasterData.GetCharaIconAssetBundleFileName(charaId);

                    string mapUnitPrefabFileName = "Prefabs/MapUnit/mapUnit_" + baseClassIdFormat + ".prefab";
                    string battleUnitPrefabFileName = "Prefabs/BattleUnit/battleUnit_" + baseClassIdFormat + ".prefab";

                    // The portrait and both prefabs are queued for every fellow unit, before the
                    // baseClassId check below can skip the rest.
                    if (false == advFileNameList.Contains(advCharaFileName))
                    {
                        advFileNameList.Add(advCharaFileName);
                    }
                    if (false == mapUnitPrefabFileNameList.Contains(mapUnitPrefabFileName))
                    {
                        mapUnitPrefabFileNameList.Add(mapUnitPrefabFileName);
                    }
                    if (false == battleUnitPrefabFileNameList.Contains(battleUnitPrefabFileName))
                    {
                        battleUnitPrefabFileNameList.Add(battleUnitPrefabFileName);
                    }

                    // With baseClassId 3000 or more the unit gets no map sprite, active icon,
                    // battle sprite or 1040/1050 pair prefab; for example 3001 stops here while
                    // 2999 continues.
                    if (3000 <= baseClassId)
                    {
                        continue;
                    }
                    if (false == mapUnitFileNameList.Contains(mapUnitFileName))
                    {
                        mapUnitFileNameList.Add(mapUnitFileName);
                    }

                    if (false == activeIconList.Contains(activeIconFileName))
                    {
                        activeIconList.Add(activeIconFileName);
                    }
                    if (false == battleUnitFileNameList.Contains(battleUnitFileName))
                    {
                        battleUnitFileNameList.Add(battleUnitFileName);
                    }

                    // Classes 1050 and 1040 each also queue the other's battle prefab, so either
                    // class loads both battleUnit_1040 and battleUnit_1050; Contains keeps each
                    // from being added twice when both classes are present.
                    if (unit.classId.Value == 1050)
                    {
                        string battleUnitPrefabFileNameTmp = "Prefabs/BattleUnit/battleUnit_" + string.Format("{0:D4}", 1040) + ".prefab";
                        if (false == battleUnitPrefabFileNameList.Contains(battleUnitPrefabFileNameTmp))
                        {
                            battleUnitPrefabFileNameList.Add(battleUnitPrefabFileNameTmp);
                        }
                    }
                    if (unit.classId.Value == 1040)
                    {
                        string battleUnitPrefabFileNameTmp = "Prefabs/BattleUnit/battleUnit_" + string.Format("{0:D4}", 1050) + ".prefab";
                        if (false == battleUnitPrefabFileNameList.Contains(battleUnitPrefabFileNameTmp))
                        {
                            battleUnitPrefabFileNameList.Add(battleUnitPrefabFileNameTmp);
                        }
                    }
                }
            }
        }

        // Each batch is started, given one frame, then polled on loadEndFlg every frame; because
        // all batches share that one flag, the next list is started only after the previous one
        // reports done, and the coroutine keeps waiting as long as the flag stays false.
        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(advFileNameList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }



        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(activeIconList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }

        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(mapUnitFileNameList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }
        // Map prefabs are requested only after the map sprites have finished, and battle assets
        // only after both map batches.
        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(mapUnitPrefabFileNameList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }

        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleUnitFileNameList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }

        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleUnitPrefabFileNameList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }

        // Once every batch is done, fellow units' battle icons are refreshed so they can use the
        // sprites just loaded; units without such an icon are skipped.
        foreach (UnitObject unitObject in unitList)
        {
            if (null != unitObject)
            {
                if (true == unitObject.fellowFlag)
                {
                    if (null != unitObject.getUiActiveBattleIcon())
                    {
                        unitObject.getUiActiveBattleIcon().rsetIconSprite();
                    }
                }
            }
        }

        // Set only after all six batches and the icon refresh, so it marks the end of the whole
        // sequence.
        assetbundleLoadFlg = true;
    }


    /// <summary>
    /// Unlike the ally version, every unit in unitList is processed regardless of fellowFlag, no
    /// map sprites or map prefabs are loaded, and equipped weapon images are loaded as a fifth
    /// batch.
    /// </summary>
    IEnumerator LoadAssetBundleBattleVsUnit()
    {
        List<string> battleUnitFileNameList = new List<string>();
        List<string> advFileNameList = new List<string>();
        List<string> battleUnitPrefabFileNameList = new List<string>();
        List<string> activeIconList = new List<string>();

        foreach (UnitObject unitObject in unitList)
        {
            UnitData unit = unitObject.getUnitData();
            if (null != unit)
            {
                string classIdFormat = string.Format("{0:D4}", unit.classId.Value);
                int baseClassId = ClassChangeMasterData.Instance.GetClassPrefab(unit.classId.Value);
                int charaId = unit.charaId;

                string baseClassIdFormat = string.Format("{0:D4}", baseClassId);

                string battleUnitFileName = "Sprites/BattleUnit/BattleUnit_" + classIdFormat;
                string advCharaFileName = "Sprites/advChara/advChara_" + string.Format("{0:D4}", charaId) + ".png";
                string activeIconFileName = UnitMasterData.GetCharaIconAssetBundleFileName(charaId);

                string battleUnitPrefabFileName = "Prefabs/BattleUnit/battleUnit_" + baseClassIdFormat + ".prefab";

                if (false == advFileNameList.Contains(advCharaFileName))
                {
                    advFileNameList.Add(advCharaFileName);
                }
                if (false == battleUnitPrefabFileNameList.Contains(battleUnitPrefabFileName))
                {
                    battleUnitPrefabFileNameList.Add(battleUnitPrefabFileName);
                }

                // Same cut-off as for allies: from 3000 upward only the portrait and battle prefab
                // are queued for the unit.
                if (3000 <= baseClassId)
                {
                    continue;
                }
                if (false == activeIconList.Contains(activeIconFileName))
                {
                    activeIconList.Add(activeIconFileName);
                }
                if (false == battleUnitFileNameList.Contains(battleUnitFileName))
                {
                    battleUnitFileNameList.Add(battleUnitFileName);
                }


                // The 1040/1050 pairing works here as in the ally loader, adding the partner
                // prefab once.
                if (unit.classId.Value == 1050)
                {
                    string battleUnitPrefabFileNameTmp = "Prefabs/BattleUnit/battleUnit_" + string.Format("{0:D4}", 1040) + ".prefab";
                    if (false == battleUnitPrefabFileNameList.Contains(battleUnitPrefabFileNameTmp))
                    {
                        battleUnitPrefabFileNameList.Add(battleUnitPrefabFileNameTmp);
                    }
                }
                if (unit.classId.Value == 1040)
                {
                    string battleUnitPrefabFileNameTmp = "Prefabs/BattleUnit/battleUnit_" + string.Format("{0:D4}", 1050) + ".prefab";
                    if (false == battleUnitPrefabFileNameList.Contains(battleUnitPrefabFileNameTmp))
                    {
                        battleUnitPrefabFileNameList.Add(battleUnitPrefabFileNameTmp);
                    }
                }
            }
        }

        // Portraits, active icons, battle sprites and battle prefabs load in that order, each
        // waiting on loadEndFlg before the next starts.
        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(advFileNameList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }
        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(activeIconList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }
        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleUnitFileNameList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }
        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleUnitPrefabFileNameList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }

        // Weapon image names are gathered only after the four unit batches have finished.
        List<string> battleWeaponList = new List<string>();
        for (int i = 0; i < unitList.Count; ++i)
        {
            UnitData unit = unitList[i].getUnitData();
            if (null != unit)
            {
                List<ItemData> equipItemList = unit.equipItem;
                foreach (ItemData item in equipItemList)
                {
                    // Only equipped items of type 1 are looked up in the weapon master data; other
                    // equipment is not loaded here.
                    if (item.type == 1) //武器
                    {
                        WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get(item.id);

                        //戦闘武器画像
                        if (mstWeaponData.imageId.CompareTo("0") != 0)
                        {
                            // A weapon whose imageId is "0" is skipped, as is one whose file name
                            // comes back null, so only named images are queued, each once.
                            string battleWeaponFileName = WeaponData.getLoadAssetBundleFileName(mstWeaponData.weaponType, mstWeaponData.imageId);
                            if (null != battleWeaponFileName)
                            {
                                if (false == battleWeaponList.Contains(battleWeaponFileName))
                                {
                                    battleWeaponList.Add(battleWeaponFileName);
                                }
                            }
                        }
                    }
                }
            }
        }

        StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleWeaponList, 1));
        yield return null;
        while (false == AssetBundleManager.instance.loadEndFlg)
        {
            yield return null;
        }

        // Although every unit's assets were loaded, only fellow units have their battle icons
        // refreshed.
        foreach (UnitObject unitObject in unitList)
        {
            if (null != unitObject)
            {
                if (true == unitObject.fellowFlag)
                {
                    if (null != unitObject.getUiActiveBattleIcon())
                    {
                        unitObject.getUiActiveBattleIcon().rsetIconSprite();
                    }
                }
            }
        }

        // Set only after the weapon batch and the icon refresh, marking the end of the whole
        // sequence.
        assetbundleLoadFlg = true;
    }
}
