/*
 * Stores up to five skill id and learning level pairs for each unit and class pair, and answers
 * which skill is learned at a given level. The first access to Instance runs Load, which fills the
 * table from a bundled comma-separated text asset. LoadStorageData later replaces the contents
 * from the stored master file, and LoadServerData is what writes that file. Both loaders key rows
 * by "unitId_classId", and getSkillId builds the same key to look rows up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class SkillLearningMasterData
{
	private const string MST_DATA_NAME = "MstDataSkillLearning";
	private static SkillLearningMasterData instance;

	/// <summary>
	/// Keyed by unitId and classId joined with an underscore, so unit 5 and class 2 give "5_2". A
	/// second row with the same pair makes Add throw.
	/// </summary>
	private Dictionary<string, Data> dic;

    public struct skillLearningData
    {
        public int skillId;
        public int learningLevel;
    }

    public struct Data
    {
        public int id;
        public int unitId;
        public int classId;
        public string info;
        public List<skillLearningData> list;
    }

    private Data beforData;

	public SkillLearningMasterData()
	{

	}

	public static SkillLearningMasterData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SkillLearningMasterData();
				instance.Load();
			}

			return instance;
		}
	}

	private void Load()
	{
		// Created before the early returns, so Length and getSkillId see an empty table, not null,
		// when nothing is loaded.
		dic = new Dictionary<string, Data>();

        if (GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.DevelopOnly)
        {
            return;
        }

		TextAsset ta = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "skillLearningData", ".txt", true);

		if (ta == null)
		{
			return;
		}

		StringReader sr = new StringReader(ta.text);
		string line;
		while ((line = sr.ReadLine()) != null)
		{
			// A blank line ends the read, so any rows after the first empty line are ignored.
			if (line.Length == 0) 
			{
				break;
			}
			string[] values = line.Split(',');
			Data addData = CreateData(values);
			// Nothing here catches errors, so a bad number, a short row or a duplicate pair throws
			// out of the Instance getter. Because instance was assigned before Load ran, later
			// accesses then get the partly filled table.
			dic.Add(string.Empty + addData.unitId + "_" + addData.classId, addData);
		}
		sr.Close();

	}


    /// <summary>
    /// Returns false when there is no path, or when any parse, cast or duplicate key fails. dic is
    /// cleared first, so a failure leaves only the rows added before it. Rows built here leave id
    /// at 0 and info at null.
    /// </summary>
    public bool LoadStorageData()
    {
        try
        {
            string filePath = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_SKILL_LEARING);

            if (filePath == null)
            {
                return false;
            }

            Dictionary<string, object> jsonData = ConvertDictionary.GetDict(filePath, false);
		
            if(dic != null)
            {
                dic.Clear();
            }
            else
            {
                dic = new Dictionary<string,Data>();
            }
            foreach (KeyValuePair<string, object> pair in jsonData) {

            
                Dictionary<string, object> valueDic = (Dictionary<string,object>)pair.Value;
			
                Data addData =  new Data();
                addData.unitId = int.Parse((string) valueDic["_unit_id"]);
                addData.classId = int.Parse((string) valueDic["_class_id"]);
                addData.list = new List<skillLearningData>();

                skillLearningData subdata =  new skillLearningData();
                subdata.skillId = int.Parse((string) valueDic["_skill_id_1"]);
                subdata.learningLevel = int.Parse((string) valueDic["_learning_level_1"]);
                addData.list.Add(subdata);

                subdata =  new skillLearningData();
                subdata.skillId = int.Parse((string) valueDic["_skill_id_2"]);
                subdata.learningLevel = int.Parse((string) valueDic["_learning_level_2"]);
                addData.list.Add(subdata);

                subdata =  new skillLearningData();
                subdata.skillId = int.Parse((string) valueDic["_skill_id_3"]);
                subdata.learningLevel = int.Parse((string) valueDic["_learning_level_3"]);
                addData.list.Add(subdata);

                subdata =  new skillLearningData();
                subdata.skillId = int.Parse((string) valueDic["_skill_id_4"]);
                subdata.learningLevel = int.Parse((string) valueDic["_learning_level_4"]);
                addData.list.Add(subdata);

                subdata =  new skillLearningData();
                subdata.skillId = int.Parse((string) valueDic["_skill_id_5"]);
                subdata.learningLevel = int.Parse((string) valueDic["_learning_level_5"]);
                addData.list.Add(subdata);

                dic.Add(string.Empty + addData.unitId + "_" + addData.classId, addData);
            }
        }
        catch(System.Exception e)
        {
            Debug.Log("Error:" + this.GetType().FullName + ":" + e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only saves the server values to the storage file. The in-memory table stays as it is until
    /// LoadStorageData is called.
    /// </summary>
    public void LoadServerData(Dictionary<string, object> values)
    {
        MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_SKILL_LEARING,   ConvertDictionary.GetLine(values) );
    }
 
    /// <summary>
    /// Needs at least 14 columns: id, unitId, classId, info, then five skillId and learningLevel
    /// pairs. "7,5,2,x,101,1,102,10,0,0,0,0,0,0" gives key "5_2" with slots (101,1), (102,10) and
    /// three (0,0). A shorter row throws IndexOutOfRangeException, and extra columns are ignored.
    /// </summary>
    private Data CreateData(string[] values)
    {
        int i = 0;
        Data addData = new Data();
        addData.id = int.Parse(values[i++]);
        addData.unitId = int.Parse(values[i++]);
        addData.classId = int.Parse(values[i++]);
        addData.info = values[i++];
        addData.list = new List<skillLearningData>();
        for(int n = 0; n < 5; n++)
        {
            skillLearningData subdata =  new skillLearningData();
            subdata.skillId = int.Parse(values[i++]);
            subdata.learningLevel = int.Parse(values[i++]);
            addData.list.Add(subdata);
        }
        return addData;
    }

	public static int Length
	{
		get { return Instance.dic.Count; }
	}

    /// <summary>
    /// Scans the five slots in order and returns the skillId of the first slot whose learningLevel
    /// equals _level. With slots (101,1) and (102,10), level 10 gives 102. An unknown pair or an
    /// unmatched level gives 0. It reads Instance.dic, so it answers from the singleton whichever
    /// object it is called on.
    /// </summary>
    public int getSkillId(int _unitId, int _classId,int _level)
    {
        string key = string.Empty + _unitId + "_" + _classId;


        if(Instance.dic.ContainsKey(key))
        {
            Data data  = Instance.dic[key];
            for(int i = 0; i < data.list.Count; i++)
            {
                if(data.list[i].learningLevel == _level)
                {

                    return data.list[i].skillId;
                }
            }
        }
       
        return 0;
    }
}
