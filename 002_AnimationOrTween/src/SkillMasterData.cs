/*
 * Stores skill rows by skill id: name, display text, type and an integer parameter list. The first
 * access to Instance runs Load, which fills the table from a bundled comma-separated text asset.
 * For each row it reads as many parameters as SkillTypeDefine.paramNumber gives for that row's
 * type. LoadStorageData later replaces the contents from the stored master file, which
 * LoadServerData writes, and Get looks rows up by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class SkillMasterData
{
    private const string MST_DATA_NAME = "MstDataSkill";
    private static SkillMasterData instance;
	
    private Dictionary<int, Data> dic;

    public struct Data
    {
		public int id;
		public string name;
		public string info;
		public int type;
		public List<int> param;
    }
	
    /// <summary>
    /// Holds the last row Get found, and Get returns it again when a lookup misses. Before any hit
    /// it is the default Data, with id 0 and a null name and param.
    /// </summary>
    private Data beforData;

    public SkillMasterData()
    {

    }

    public static SkillMasterData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SkillMasterData();
                instance.Load();
            }

            return instance;
        }
    }

    private void Load()
    {
        dic = new Dictionary<int, Data>();

        if (GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.DevelopOnly)
        {
            return;
        }

        TextAsset ta = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "skillData", ".txt", true);

        if (ta == null)
        {
            return;
        }

        StringReader sr = new StringReader(ta.text);
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0) 
            {
                break;
            }
            string[] values = line.Split(',');
            Data addData = CreateData(values);
            // A duplicate id or a malformed row throws out of Load uncaught. instance is already
            // set by then, so later accesses return the partly filled table.
            dic.Add(addData.id, addData);
        }
        sr.Close();
    }

    /// <summary>
    /// Returns false on a missing path or on any parse, cast or duplicate failure. dic is cleared
    /// first, so a failure keeps only the rows added before it.
    /// </summary>
    public bool LoadStorageData()
    {
        try
        {
            string filePath = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_SKILL);

            if (filePath == null)
            {
                return false;
            }

            Dictionary<string, object> jsonData = ConvertDictionary.GetDict(filePath, false);

            if (dic != null)
            {
                dic.Clear();
            }
            else
            {
                dic = new Dictionary<int, Data>();
            }

            foreach (KeyValuePair<string, object> pair in jsonData)
            {
                Dictionary<string, object> valueDic = (Dictionary<string, object>)pair.Value;

                // skillMstが順不同なので数合わせをしない
                Data addData = new Data();
                addData.id = int.Parse((string)valueDic["id"]);
                addData.name = (string)valueDic["_name"];
                addData.info = ((string)valueDic["_info"]).Replace("@", "\n");
                addData.type = int.Parse((string)valueDic["_skillType"]);
                // Here param always gets five values, from _arg_1 to _arg_5. CreateData reads only
                // paramNumber[type] values, so the length of param depends on which loader built
                // the row.
                addData.param = new List<int>();
                addData.param.Add(int.Parse((string)valueDic["_arg_1"]));
                addData.param.Add(int.Parse((string)valueDic["_arg_2"]));
                addData.param.Add(int.Parse((string)valueDic["_arg_3"]));
                addData.param.Add(int.Parse((string)valueDic["_arg_4"]));
                addData.param.Add(int.Parse((string)valueDic["_arg_5"]));
                dic.Add(addData.id, addData);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("Error:" + this.GetType().FullName + ":" + e);
            return false;
        }
        return true;
    }

    public void LoadServerData(Dictionary<string, object> values)
    {
        MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_SKILL,   ConvertDictionary.GetLine(values) );
    }
 
    /// <summary>
    /// Columns are id, name, info, type, then the parameters. For "12,Name,A@B,3,50", info becomes
    /// "A", a line break and "B", and since paramNumber[3] = 1, param becomes [50]. A type of 172
    /// or more returns an empty param without reading further columns. Too few columns throws
    /// IndexOutOfRangeException.
    /// </summary>
    private Data CreateData(string[] values)
    {
        int i = 0;
        Data addData = new Data();
        addData.id = int.Parse(values[i++]);
        addData.name = values[i++];
        addData.info = values[i++].Replace("@", "\n");
        addData.type = int.Parse(values[i++]);
        addData.param = new List<int>();
        if (SkillTypeDefine.paramNumber.Length <= addData.type)
        {
            return addData;
        }
        
        for (int n = 0; n < SkillTypeDefine.paramNumber[addData.type]; n++)
        {
            
            addData.param.Add(int.Parse(values[i++]));
        }

        return addData;
    }
	
	public static Data Get(int id)
	{
		if (Instance.dic.ContainsKey(id))
		{
			Instance.beforData = Instance.dic[id];
		}
		else
		{
			Debug.Log("SkillMasterData Error:id=" + id + "がみつかりませんでした");
		}
		return Instance.beforData;
	}
    
    public static int Length
    {
        get { return Instance.dic.Count; }
    }
}
