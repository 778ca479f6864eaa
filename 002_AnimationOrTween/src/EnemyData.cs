/*
 * Supplies a fixed table of three enemy stat rows, built in code on first use, plus a parallel
 * array of display names.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyData
{
    private static EnemyData instance;

    public struct Data
    {
        public int id;
        public int movePower;
        public int hpMax;
        public int attack;
        public int hitAttack;
        public int spAttack;
        public int spHit;
        public int spped;
        public int avoid;
        public int skillId;
        public int skillValue;
        public int imageId;
    }

    /// <summary>
    /// Each row's Data.id equals its list index, and Get reads by index, not by id.
    /// </summary>
    private List<EnemyData.Data> list;

    private static EnemyData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EnemyData();
                instance.Load();
            }
            return instance;
        }
    }

    private void Load()
    {
        list = new List<EnemyData.Data>();
        EnemyData.Data data;

        // The three rows differ only in id.
        data = new EnemyData.Data();
        data.id = 0;
        data.movePower = 5;
        data.hpMax = 300;
        data.attack = 10;
        data.hitAttack = 0;
        data.spAttack = 0;
        data.spHit = 0;
        data.spped = 100;
        data.avoid = 0;
        data.skillId = 0;
        data.skillValue = 0;
        data.imageId = 0;

        list.Add(data);

        data = new EnemyData.Data();
        data.id = 1;
        data.movePower = 5;
        data.hpMax = 300;
        data.attack = 10;
        data.hitAttack = 0;
        data.spAttack = 0;
        data.spHit = 0;
        data.spped = 100;
        data.avoid = 0;
        data.skillId = 0;
        data.skillValue = 0;
        data.imageId = 0;

        list.Add(data);

        data = new EnemyData.Data();
        data.id = 2;
        data.movePower = 5;
        data.hpMax = 300;
        data.attack = 10;
        data.hitAttack = 0;
        data.spAttack = 0;
        data.spHit = 0;
        data.spped = 100;
        data.avoid = 0;
        data.skillId = 0;
        data.skillValue = 0;
        data.imageId = 0;

        list.Add(data);
    }

    /// <summary>
    /// An index outside 0..Length-1 throws ArgumentOutOfRangeException. The first call builds the
    /// table.
    /// </summary>
    public static EnemyData.Data Get(int i)
    {
        return Instance.list[i];
    }


    public static int Length
    {
        get
        {
            return Instance.list.Count;
        }
    }

    /// <summary>
    /// Indexed in step with list, so name[i] belongs to Get(i), and adding a row needs a matching
    /// name entry.
    /// </summary>
    private static string[] name = new string[] { "アン", "ゴブリン", "ドラゴン" };

    public static string getName(int i)
    {
        // An out-of-range index throws IndexOutOfRangeException.
        return name[i];
    }
}
