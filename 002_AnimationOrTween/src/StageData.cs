/*
 * Loads one stage, or a standalone ADV script, from a text asset of strings and a binary asset
 * read in sequence, then works out which characters, classes, sounds, items, weapons and
 * backgrounds the content uses. Load reads its sections in a fixed order: header, map events, unit
 * sets, unit AI, ADV scripts, treasures. The data version picks each record's layout. getShort and
 * getInt share the b_data buffer and the index cursor, so every read depends on the reads before
 * it. The later passes only scan the parsed lists and append ids, which the get methods then hand
 * out by count and index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageData
{
	
	
	/// <summary>
	/// Read first from the binary; it picks the record width and parameter table used by every
	/// later section and by getGroupEnemy and getUnitAttibuteId.
	/// </summary>
	public int	dataVersion;
	public int	stageId;
	public string	mapDataId;
	public string	mapChipImageId;
	public int	stageAdvBefor;
	public int	stageAdvAfter;
	public int	battleBgId;
	public int  continueStageFlag;
	public int	waterObjectId;

	/// <summary>
	/// Each inner list is [event type, parameters...]; how many parameters follow depends on the
	/// type and on the version's MapEventDefine table.
	/// </summary>
	public List<List<int>>	mapEventData;		// [num][num]
	/// <summary>
	/// One fixed-width row per unit set: 38 ints from version 25, 36 from 16, 35 from 12 and 34
	/// before that.
	/// </summary>
	public List<List<int>>	unitListData;		// [num][num]
	/// <summary>
	/// Each inner list is [AI type, parameters...], with the parameter count taken from
	/// UnitAiDefine.paramNumber.
	/// </summary>
	public List<List<int>>	unitAiData;		// [num][num]
	
	/// <summary>
	/// Command count for each ADV script, read before any script body and used as the inner loop
	/// bound in LoadAdv.
	/// </summary>
	public List<int>	advNumber;		// [num]
	/// <summary>
	/// Indexed [script][command]; each command list is [command type, parameters...].
	/// </summary>
	public List<List<List<int>>>	advData;	// [num][num][num]

	/// <summary>
	/// Column 1 holds the reward kind (2 item, 1 weapon) and column 2 its id.
	/// </summary>
	public List<List<int>>	treasureListData;		// [num][num]

	/// <summary>
	/// Text segments split on "@" lines; header shorts in the binary index into this list.
	/// </summary>
	public List<string>	strList;
	
	private List<int>	useCharaIdList;		// ユーティティ使うキャラクターのID
	private List<int>	useClassIdList;		// ユーティティ使うキャラクターのクラスID
	private List<int>	useSoundBgmList;		// ユーティティ使うBGMのList
	private List<int>	useSoundSeList;		// ユーティティ使うSEのList

	private List<string>	advBgIdList;		// ユーティティ使うADV
	/// <summary>
	/// Parallel to advBgIdList: each sprite name is added together with its entry's loadUrl, so
	/// both lists share one index.
	/// </summary>
	private List<int>	advBgLoadUrlList;		// ユーティティ使うADV
	private List<int>	advCharaIdList;		// ユーティティ使うADV

	private List<int>	itemIdList;
	private List<int>	weaponIdList;
    public Dictionary<int, SubRoutineData> subRoutineDataList;


    /// <summary>
    /// Set from the first parameter of a type 8 map event, and only for version 26 and later;
    /// otherwise stays 0.
    /// </summary>
    public int sortieNumber = 0;
	
	/// <summary>
	/// Buffer and read cursor shared by getShort and getInt; each call reads at index and moves it
	/// forward.
	/// </summary>
	private byte[]	b_data;
	private int	index;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public StageData()
	{
	}

	/// <summary>
	/// ステージデータのロード.
	/// </summary>
	public void Load( string _stageId )
	{
		// Collections filled during parsing are recreated first, so a second Load starts empty
		// instead of appending to the old stage.
		mapEventData = new List<List<int>>();
		unitListData = new List<List<int>>();
		unitAiData = new List<List<int>>();
		advNumber = new List<int>();
		advData = new List<List<List<int>>>();
		strList = new List<string>();
        subRoutineDataList = new Dictionary<int, SubRoutineData>();

		//テキストデータのロード.
		TextAsset	textAsset = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "stageDataText_"+_stageId, ".txt");
		// The text must be loaded before the binary header, because mapDataId and mapChipImageId
		// are looked up in strList by index.
		LoadText(textAsset.text);
		
		TextAsset	byteAsset = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "stageData_"+_stageId, ".bytes");
		b_data = byteAsset.bytes;
		
		dataVersion		= (int)getShort();
		
		stageId			= (int)getShort();
		mapDataId		= strList[getShort()];
		mapChipImageId	= strList[getShort()];
		stageAdvBefor	= (int)getShort();
		stageAdvAfter	= (int)getShort();
		battleBgId		= (int)getShort();
		continueStageFlag = 0;
		waterObjectId = 0;
		
		// Each section opens with two shorts; this first one is only read to move the cursor, and
		// the loop count comes from the second.
		int	mapEventDataNumber = getShort();
		int	mapEventDataListLength = getShort();

        if (26 <= dataVersion)
        {
            for (int i = 0; i < mapEventDataListLength; i++)
            {

                // From version 12, event types and parameters are 4-byte ints; the last branch
                // below reads 2-byte shorts for older data.
                int mapEventType = getInt();

                List<int> _list = new List<int>();
                _list.Add(mapEventType);

                int _index;
                for (_index = 0; _index < MapEventDefine.paramNumber[mapEventType]; _index++)
                {
                    _list.Add(getInt());
                }
                mapEventData.Add(_list);

                // Type 8 carries the sortie count as its first parameter.
                if (mapEventType == 8)
                {
                    sortieNumber = _list[1];
                }


                // Only this newest layout also records the water object and subroutine markers;
                // continueStageFlag is also set by versions 22 to 25.
                if (mapEventType == 80)
                {
                    //継続ボタン挿入で二択誕生
                    continueStageFlag = 1;
                }
                else if (mapEventType == 176)
                {
                    //水を変色させるときに必要
                    waterObjectId = _list[1];
                }
                else if (mapEventType == 166)
                {
                    //サブルーチン開始
                    if (subRoutineDataList.ContainsKey(_list[1]))
                    {
                        SubRoutineData _sub = subRoutineDataList[_list[1]];
                        _sub.startIndex = i;
                    }
                    else
                    {
                        SubRoutineData _sub = new SubRoutineData();
                        _sub.startIndex = i;
                        subRoutineDataList.Add(_list[1], _sub);
                    }
                }
                else if (mapEventType == 167)
                {
                    //サブルーチン終了
                    if (subRoutineDataList.ContainsKey(_list[1]))
                    {
                        SubRoutineData _sub = subRoutineDataList[_list[1]];
                        _sub.endIndex = i;
                    }
                    else
                    {
                        SubRoutineData _sub = new SubRoutineData();
                        _sub.endIndex = i;
                        subRoutineDataList.Add(_list[1], _sub);
                    }
                }

            }
        }
        else if (25 <= dataVersion)
        {
            for (int i = 0; i < mapEventDataListLength; i++)
            {

                int mapEventType = getInt();

                List<int> _list = new List<int>();
                _list.Add(mapEventType);

                int _index;
                for (_index = 0; _index < MapEventDefine_ver25.paramNumber[mapEventType]; _index++)
                {
                    _list.Add(getInt());
                }
                mapEventData.Add(_list);

                if (mapEventType == 80)
                {
                    //継続ボタン挿入で二択誕生
                    continueStageFlag = 1;
                }

            }
        }
        else if (22 <= dataVersion)
        {
            for (int i = 0; i < mapEventDataListLength; i++)
            {

                int mapEventType = getInt();

                List<int> _list = new List<int>();
                _list.Add(mapEventType);

                int _index;
                for (_index = 0; _index < MapEventDefine_ver22.paramNumber[mapEventType]; _index++)
                {
                    _list.Add(getInt());
                }
                mapEventData.Add(_list);

                if (mapEventType == 80)
                {
                    //継続ボタン挿入で二択誕生
                    continueStageFlag = 1;
                }

            }

        }
        else if (21 <= dataVersion)
        {
            for (int i = 0; i < mapEventDataListLength; i++)
            {

                int mapEventType = getInt();

                List<int> _list = new List<int>();
                _list.Add(mapEventType);

                int _index;
                for (_index = 0; _index < MapEventDefine_ver21.paramNumber[mapEventType]; _index++)
                {
                    _list.Add(getInt());
                }
                mapEventData.Add(_list);

            }

        }
        else if (20 <= dataVersion)
        {
            for (int i = 0; i < mapEventDataListLength; i++)
            {
				
				int	mapEventType = getInt();
				
				List<int>	_list = new List<int>();
                _list.Add(mapEventType);
				
				int	_index;
				for (_index=0; _index<MapEventDefine_ver20.paramNumber[mapEventType]; _index++) {
					_list.Add(getInt());
				}
                mapEventData.Add(_list);

			}
		} else if (19 <= dataVersion) {
			for (int i=0; i<mapEventDataListLength; i++) {
				
				int	mapEventType = getInt();
				
				List<int>	_list = new List<int>();
                _list.Add(mapEventType);
				
				int	_index;
				for (_index=0; _index<MapEventDefine_ver19.paramNumber[mapEventType]; _index++) {
					_list.Add(getInt());
				}
                mapEventData.Add(_list);
				
			}
		} else if (17 <= dataVersion) {
			for (int i=0; i<mapEventDataListLength; i++) {
				
				int	mapEventType = getInt();
				
				List<int>	_list = new List<int>();
                _list.Add(mapEventType);
				
				int	_index;
				for (_index=0; _index<MapEventDefine_ver18.paramNumber[mapEventType]; _index++) {
					_list.Add(getInt());
				}
                mapEventData.Add(_list);
				
			}
		} else if (12 <= dataVersion) {
			for (int i=0; i<mapEventDataListLength; i++) {
				
				int	mapEventType = getInt();
				
				List<int>	_list = new List<int>();
                _list.Add(mapEventType);
				
				int	_index;
				for (_index=0; _index<MapEventDefine_ver16.paramNumber[mapEventType]; _index++) {
					_list.Add(getInt());
				}
                mapEventData.Add(_list);
			}
		} else {
	        for (int i=0; i<mapEventDataListLength; i++) {
	            
	            int	mapEventType = getShort();

	            List<int>	_list = new List<int>();
                _list.Add(mapEventType);

	            int	_index;
	            for (_index=0; _index<MapEventDefine_ver11.paramNumber[mapEventType]; _index++) {
	                _list.Add(getShort());
	            }
                mapEventData.Add(_list);
	        }
		}
		
		//ステージデータ.
		int	unitSetNumber = getShort();
		int	unitSetListLength = getShort();
		
		
		if (25 <= dataVersion) {
			for (int i=0; i<unitSetListLength; i++) {
                List<int> _list = new List<int>();
                for (int j = 0; j < 38; j++)
                {
					_list.Add(getInt());
				}
                unitListData.Add(_list);
            }
        } else if (16 <= dataVersion) {
		    for (int i=0; i<unitSetListLength; i++) {
				List<int>	_list = new List<int>();
				for (int j = 0; j < 36; j++) {
					_list.Add(getInt());
				}
                unitListData.Add(_list);
            }
	    } else if (12 <= dataVersion) {
            for (int i = 0; i < unitSetListLength; i++) {
	            List<int>	_list = new List<int>();
	            for (int j = 0; j < 35; j++) {
	                _list.Add(getInt());
	            }
				
	            unitListData.Add(_list);
	        }
	    } else {
            for (int i = 0; i < unitSetListLength; i++) {
	            List<int>	_list = new List<int>();
	            for (int j = 0; j < 34; j++) {
	                _list.Add(getInt());
	            }
				
	            unitListData.Add(_list);
	        }
		}

		
		//ステージデータ.
		int	unitAiSetNumber = getShort();
		int	unitAiSetListLength = getShort();
		// Unit AI records keep 2-byte shorts in every version, with no version switch.
		for (int i=0; i<unitAiSetListLength; i++) {
			
			int	aiType = getShort();

			List<int>	_list = new List<int>();
            _list.Add(aiType);

            for (int j = 0; j < UnitAiDefine.paramNumber[aiType]; j++)
            {
                _list.Add(getShort());
            }
            unitAiData.Add(_list);
		}

		// ADV scripts sit between unit AI and treasures in the stream, so this call must stay at
		// this point in the read order.
		LoadAdv();
		
		//城門.
		int	treasureSetNumber = getShort();
		int	treasureSetListLength = getShort();

		treasureListData = new List<List<int>>();

		// Version 38 and later adds a sixth int per treasure row; columns 1 and 2 keep their
		// meaning in both widths.
		if (38 <= dataVersion) {
			for (int i = 0; i<treasureSetListLength; i++) {
				
				List<int>	_list = new List<int>();
				for (int j = 0; j < 6; j++) {
					_list.Add(getInt());
				}

				treasureListData.Add(_list);
			}
		} else {
            for (int i = 0; i < treasureSetListLength; i++)
            {

                List<int>   _list = new List<int>();
                for (int j = 0; j < 5; j++)
                {
                    _list.Add(getInt());
                }

                treasureListData.Add(_list);
            }
        }
		
		// Resource lists are rebuilt here and filled from events, unit rows, ADV commands,
		// treasures and backgrounds. Ids are appended as they are met, so one id can appear
		// several times.
		useCharaIdList = new List<int>();
		useClassIdList = new List<int>();
		useSoundBgmList = new List<int>();
		useSoundSeList = new List<int>();
		advBgIdList = new List<string>();
		advBgLoadUrlList = new List<int>();
		advCharaIdList = new List<int>();
		itemIdList = new List<int>();
		weaponIdList = new List<int>();

		// Every time a chara id is added below, a class id is added with it, which keeps
		// useCharaIdList and useClassIdList aligned by index.
		if (19 <= dataVersion) {
			for (int i = 0; i<mapEventData.Count; i++) {
				// A type 20 event places the unit whose id is parameter 3; from version 19 the
				// player's own unit data is tried first and master data is used only when it is
				// not found.
				if (mapEventData[i][0] == 20) {
					UnitData _unitData = UserLegionData.Get().getUnitData(mapEventData[i][3]);
					if (_unitData != null) {
						useCharaIdList.Add(_unitData.charaId);
						useClassIdList.Add(_unitData.classId.Value);
						for (int j=0; j<_unitData.equipItem.Count;j++) {
							// Equipment type 2 is collected as an item and type 1 as a weapon;
							// other types are ignored.
							if (_unitData.equipItem[j].type == 2) {
								itemIdList.Add(_unitData.equipItem[j].id);
							}
							else if (_unitData.equipItem[j].type == 1) {
								weaponIdList.Add(_unitData.equipItem[j].id);
							}
						}
					}
					else
					{
						UnitMasterData.Data _unitMasteData = UnitMasterData.Get(mapEventData[i][3]);
						useCharaIdList.Add(_unitMasteData.charaId);
						useClassIdList.Add(_unitMasteData.classId);
						for (int j=0; j<_unitMasteData.equipItemType.Count;j++) {
							if (_unitMasteData.equipItemType[j] == 2) {
								itemIdList.Add(_unitMasteData.equipItemId[j]);
							}
							else if (_unitMasteData.equipItemType[j] == 1) {
								weaponIdList.Add(_unitMasteData.equipItemId[j]);
							}
						}
					}
				} else if (mapEventData[i][0] == 62) {
					// Types 62 and 122 name a BGM in parameter 1, types 28 and 143 use the fixed
					// persuasion BGM, and type 77 names a sound effect.
					useSoundBgmList.Add(mapEventData[i][1]);
				} else if (mapEventData[i][0] == 122) {
					useSoundBgmList.Add(mapEventData[i][1]);
				} else if (mapEventData[i][0] == 20) {
					UnitMasterData.Data _unitMasteData = UnitMasterData.Get(mapEventData[i][3]);
					useCharaIdList.Add(_unitMasteData.charaId);
					useClassIdList.Add(_unitMasteData.classId);
					for (int j=0; j<_unitMasteData.equipItemType.Count;j++) {
						if (_unitMasteData.equipItemType[j] == 2) {
							itemIdList.Add(_unitMasteData.equipItemId[j]);
						}
						else if (_unitMasteData.equipItemType[j] == 1) {
							weaponIdList.Add(_unitMasteData.equipItemId[j]);
						}
					}
				} else if (mapEventData[i][0] == 28 || mapEventData[i][0] == 143) {
					useSoundBgmList.Add(SoundManager.BGM_PERSUATION);
				} else if (mapEventData[i][0] == 77) {
					useSoundSeList.Add(mapEventData[i][1]);
				}
			}
		} else if (17 <= dataVersion) {
			for (int i=0; i<mapEventData.Count; i++) {
				if (mapEventData[i][0] == 62) {
					useSoundBgmList.Add(mapEventData[i][1]);
				} else if (mapEventData[i][0] == 122) {
					useSoundBgmList.Add(mapEventData[i][1]);
				} else if (mapEventData[i][0] == 20) {
					UnitMasterData.Data _unitMasteData = UnitMasterData.Get(mapEventData[i][3]);
					useCharaIdList.Add(_unitMasteData.charaId);
					useClassIdList.Add(_unitMasteData.classId);
				}
			}
		} else if (12 <= dataVersion) {
			for (int i=0; i<mapEventData.Count; i++) {
				if (mapEventData[i][0] == 62) {
					useSoundBgmList.Add(mapEventData[i][1]);
				} else if (mapEventData[i][0] == 20) {
					UnitMasterData.Data _unitMasteData = UnitMasterData.Get(mapEventData[i][3]);
					useCharaIdList.Add(_unitMasteData.charaId);
					useClassIdList.Add(_unitMasteData.classId);
				}
			}
		} else {
			for (int i=0; i<mapEventData.Count; i++) {
				if (mapEventData[i][0] == 62) {
					useSoundBgmList.Add(mapEventData[i][1]);
				} else if (mapEventData[i][0] == 20) {
					UnitMasterData.Data _unitMasteData = UnitMasterData.Get(mapEventData[i][3]);
					useCharaIdList.Add(_unitMasteData.charaId);
					useClassIdList.Add(_unitMasteData.classId);
				}
			}
		}

		// Every version 12+ unit row adds one chara id, so the unit rows make up the end of
		// useCharaIdList; getUnitAttibuteId relies on this.
		if (25 <= dataVersion) {
			for (int i=0; i<unitListData.Count; i++) {
				// Column 35 is the row's BGM and column 37 a master unit id; a negative id means
				// the row describes the unit inline.
				useSoundBgmList.Add(unitListData[i][35] );
				if (0 <= unitListData[i][37]) {
					UnitMasterData.Data _unitMasterData = UnitMasterData.Get(unitListData[i][37]);
					useCharaIdList.Add(_unitMasterData.charaId);
					useClassIdList.Add(_unitMasterData.classId);
					for (int j=0; j<_unitMasterData.equipItemType.Count;j++) {
						if (_unitMasterData.equipItemType[j] == 2) {
							itemIdList.Add(_unitMasterData.equipItemId[j]);
						}
						else if (_unitMasterData.equipItemType[j] == 1) {
							weaponIdList.Add(_unitMasterData.equipItemId[j]);
						}
					}
					
					// A skill of the attack-get-item type names its reward in param[0] (2 item, 1
					// weapon) and param[1] (id); both skill slots are checked.
					SkillMasterData.Data _skillData1 = SkillMasterData.Get(_unitMasterData.skillId_1);

					if (_skillData1.type == SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME) {
						if (_skillData1.param[0] == 2) {
							itemIdList.Add(_skillData1.param[1]);
						} else if (_skillData1.param[0] == 1) {
							weaponIdList.Add(_skillData1.param[1]);
						}
					}

					_skillData1 = SkillMasterData.Get(_unitMasterData.skillId_2);
					if (_skillData1.type == SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME) {
						if (_skillData1.param[0] == 2) {
							itemIdList.Add(_skillData1.param[1]);
						} else if (_skillData1.param[0] == 1) {
							weaponIdList.Add(_skillData1.param[1]);
						}
					}
				}
				else
				{
					// Inline rows give chara in column 3, class in column 4, and five (type, id)
					// equipment pairs at columns 22 to 31.
					useCharaIdList.Add(unitListData[i][3]);
					useClassIdList.Add(unitListData[i][4]);
					
					if (unitListData[i][22] == 2) {
						itemIdList.Add(unitListData[i][23]);
					} else if (unitListData[i][22] == 1) {
						weaponIdList.Add(unitListData[i][23]);
					}
					if (unitListData[i][24] == 2) {
						itemIdList.Add(unitListData[i][25]);
					} else if (unitListData[i][24] == 1) {
						weaponIdList.Add(unitListData[i][25]);
					}
					if (unitListData[i][26] == 2) {
						itemIdList.Add(unitListData[i][27]);
					} else if (unitListData[i][26] == 1) {
						weaponIdList.Add(unitListData[i][27]);
					}
					if (unitListData[i][28] == 2) {
						itemIdList.Add(unitListData[i][29]);
					} else if (unitListData[i][28] == 1) {
						weaponIdList.Add(unitListData[i][29]);
					}
					if (unitListData[i][30] == 2) {
						itemIdList.Add(unitListData[i][31]);
					} else if (unitListData[i][30] == 1) {
						weaponIdList.Add(unitListData[i][31]);
					}
				}
			}
		} else if (16 <= dataVersion) {
		    for (int i=0; i<unitListData.Count; i++) {
				// Same rules for versions 16 to 24, with every column two lower: BGM at 33, master
				// id at 35, equipment pairs at 20 to 29.
				useSoundBgmList.Add(unitListData[i][33] );
				if (0 <= unitListData[i][35]) {
					UnitMasterData.Data _unitMasterData = UnitMasterData.Get(unitListData[i][35]);
					useCharaIdList.Add(_unitMasterData.charaId);
					useClassIdList.Add(_unitMasterData.classId);
					for (int j=0; j<_unitMasterData.equipItemType.Count;j++) {
						if (_unitMasterData.equipItemType[j] == 2) {
							itemIdList.Add(_unitMasterData.equipItemId[j]);
						}
						else if (_unitMasterData.equipItemType[j] == 1) {
							weaponIdList.Add(_unitMasterData.equipItemId[j]);
						}
					}
				}
				else
				{

					useCharaIdList.Add(unitListData[i][3]);
					useClassIdList.Add(unitListData[i][4]);
					
					if (unitListData[i][20] == 2) {
						itemIdList.Add(unitListData[i][21]);
					} else if (unitListData[i][20] == 1) {
						weaponIdList.Add(unitListData[i][21]);
					}
					if (unitListData[i][22] == 2) {
						itemIdList.Add(unitListData[i][23]);
					} else if (unitListData[i][22] == 1) {
						weaponIdList.Add(unitListData[i][23]);
					}
					if (unitListData[i][24] == 2) {
						itemIdList.Add(unitListData[i][25]);
					} else if (unitListData[i][24] == 1) {
						weaponIdList.Add(unitListData[i][25]);
					}
					if (unitListData[i][26] == 2) {
						itemIdList.Add(unitListData[i][27]);
					} else if (unitListData[i][26] == 1) {
						weaponIdList.Add(unitListData[i][27]);
					}
					if (unitListData[i][28] == 2) {
						itemIdList.Add(unitListData[i][29]);
					} else if (unitListData[i][28] == 1) {
						weaponIdList.Add(unitListData[i][29]);
					}
				}
			}
		} else if (12 <= dataVersion) {
			// Versions 12 to 15 take only the BGM and the inline chara and class; before version
			// 12 unit rows add nothing.
			for (int i=0; i<unitListData.Count; i++) {
				useSoundBgmList.Add(unitListData[i][33] );
				useCharaIdList.Add(unitListData[i][3]);
				useClassIdList.Add(unitListData[i][4]);
			}
		}

		//ADVのロード.
		LoadPrepareAdv();

		for (int i=0; i<treasureListData.Count; i++) {
			if (treasureListData[i][1] == 2) {
				itemIdList.Add(treasureListData[i][2]);
			} else if (treasureListData[i][1] == 1) {
				weaponIdList.Add(treasureListData[i][2]);
			}
		}

        // Walks consecutive background ids starting at battleBgId and stops at the first entry
        // whose isCheck is false. For example, if battleBgId and battleBgId+1 are valid and
        // battleBgId+2 is not, two entries are read, each adding one to three sprite names.
        int nextIndex = 0;
        while (true)
        {
            BattleBackGroundData.Data _backData = BattleBackGroundData.getData(battleBgId + nextIndex);

            if (_backData.isCheck)
            {
                advBgIdList.Add(_backData.bgSpriteName_1);
                advBgLoadUrlList.Add(_backData.loadUrl);

                if (_backData.bgSpriteName_2 != null)
                {
                    advBgIdList.Add(_backData.bgSpriteName_2);
                    advBgLoadUrlList.Add(_backData.loadUrl);
                }

                if (_backData.bgSpriteName_3 != null)
                {
                    advBgIdList.Add(_backData.bgSpriteName_3);
                    advBgLoadUrlList.Add(_backData.loadUrl);
                }
            }
            else
            {
                break;
            }
            nextIndex++;
        }
	}

	/// <summary>
	/// マップイベントとユニットデータの先頭.
	/// </summary>
	public void	SetDataForOut(byte[] _b_data, int _index, int _version)
	{
		// Points the reader at an outside buffer and offset, and resets the lists that LoadText,
		// LoadAdv and LoadPrepareAdv fill, so those can run without a prior Load.
		b_data = _b_data;
		index = _index;
		dataVersion = _version;
		strList = new List<string>();
		advData = new List<List<List<int>>>();
		advNumber = new List<int>();

		useSoundBgmList = new List<int>();
		useSoundSeList = new List<int>();
		
		advBgIdList = new List<string>();
		advBgLoadUrlList = new List<int>();
		
		advCharaIdList = new List<int>();
	}


	
	//------------------------------------
	//			テキストデータ用の関数.
	//------------------------------------
	public void LoadText(string text)
	{
		// Lines are joined with "\n" until a line that is exactly "@" closes the segment. For
		// example "a", "b", "@", "c" gives ["a\nb", "c"]. Blank lines at the start of a segment
		// are dropped, because appending an empty line to an empty segment leaves it empty.
		System.IO.StringReader	sr=new System.IO.StringReader(text);
		string	str;
		string	ms = string.Empty;

		while((str=sr.ReadLine())!=null){
			
			if (str.CompareTo("@") == 0) {
				strList.Add(ms);
				ms = string.Empty;
			}
			else if (0 < ms.Length) {
				ms+="\n"+str;
			} else {
				ms+=str;
			}
		}
		// The last segment is added even when it is empty, so text ending with "@" produces a
		// trailing empty string.
		strList.Add(ms);

		sr.Close();
	}
	//ADVデータのロード.
	public void LoadAdv()
	{
		// Only read to move the cursor; the script count is the next short.
		int	advNumberNumber = (int)getShort();
		int	advDataListLength = getShort();
		// All per-script command counts come before any script body. For example, with a length of
		// 2 and counts 3 and 1, two shorts are read here, then three commands for script 0 and one
		// for script 1.
		for (int i=0; i<advDataListLength; i++) {
			advNumber.Add((int)getShort());
		}
		
		for (int j=0; j<advDataListLength; j++) {
			List<List<int>>	_advList = new List<List<int>>();
			for (int i=0; i<advNumber[j]; i++) {
				int	advDataType = (int)getShort();
				
				List<int>	_list = new List<int>();
                _list.Add(advDataType);

				// Each command's parameter count comes from AdvDefine.paramNumber for its type;
				// all values are shorts.
				for (int k=0; k<AdvDefine.paramNumber[advDataType]; k++) {
	                _list.Add((int)getShort());
				}
				_advList.Add(_list);
			}
			advData.Add(_advList);
		}
	}

	
	/// <summary>
	/// Needs advData to be parsed and the sound, chara and background lists to exist, which is why
	/// both Load and loadAdvData call it last.
	/// </summary>
	public void LoadPrepareAdv()
	{
		//ADVで使う音と絵の情報取得.
		for (int m = 0; m < advData.Count; m++) {
			for (int n = 0; n < advData[m].Count; n++) {
				// Command types 22 and 20 carry a selector in parameter 1 (0 means BGM, anything
				// else SE) and a sound id in parameter 2.
				if (advData[m][n][0] == 22) {
					if (advData[m][n][1] == 0) {
						useSoundBgmList.Add(advData[m][n][2]);
					} else {
						useSoundSeList.Add(advData[m][n][2]);
					}
				}
				if (advData[m][n][0] == 20) {
					if (advData[m][n][1] == 0) {
						useSoundBgmList.Add(advData[m][n][2]);
					} else {
						useSoundSeList.Add(advData[m][n][2]);
					}
				}
				// Type 2 commands name a chara in parameter 2, and type 23 commands name a
				// background in parameter 1; a background whose isCheck is false is skipped.
				if (advData[m][n][0] == 2) {
					advCharaIdList.Add(advData[m][n][2]);
				}
				if (advData[m][n][0] == 23) {
					BattleBackGroundData.Data _backData = BattleBackGroundData.getData(advData[m][n][1]);
					if (_backData.isCheck) {
                        advBgIdList.Add(_backData.bgSpriteName_1);
						advBgLoadUrlList.Add(_backData.loadUrl);
						if (_backData.bgSpriteName_2 != null) {
                            advBgIdList.Add(_backData.bgSpriteName_2);
							advBgLoadUrlList.Add(_backData.loadUrl);
						}

						if (_backData.bgSpriteName_3 != null) {
                            advBgIdList.Add(_backData.bgSpriteName_3);
							advBgLoadUrlList.Add(_backData.loadUrl);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Picks one unit row of a group at random, weighted by the column after the group id, and
	/// returns its row index, or -1 when the group's weights sum to zero.
	/// </summary>
	public int getGroupEnemy(int _groupId) {

        //グループでランダムを行うので帰るランダムに何が選出されるかを先に知っておきたい

        int _unitGroupIndex = 20;
        // The group id column moves with the row layout: 17 up to version 11, 18 up to version 24,
        // and 20 after that.
        if (dataVersion <= 11) {
            _unitGroupIndex = 17;
        }else if (dataVersion <= 24) {
            _unitGroupIndex = 18;
        }
        

		int _rate = 0;
		for (int i=0;i<unitListData.Count;i++) {
            if (unitListData[i][_unitGroupIndex] == _groupId) {
                _rate += unitListData[i][_unitGroupIndex + 1];
			}
		}

		if (_rate == 0) {
			return -1;
		}

		//乱数取得.
		int _random = GlobalData.Get().getRandom(0, _rate);
		int _randomRate = 0;
		int _getIndex = -1;
		for (int i=0;i<unitListData.Count;i++) {
            if (unitListData[i][_unitGroupIndex] == _groupId)
            {
                _randomRate += unitListData[i][_unitGroupIndex + 1];
                if (_random < _randomRate) {
                    _getIndex = i;
                    break;
                }
            }
		}

		return _getIndex;
	}

	public List<int>	getUseBgmList()
	{
		return (useSoundBgmList);
	}
	public List<int>	getUseSeList()
	{
		return (useSoundSeList);
	}

	public int	getUnitCount()
	{
		// Covers units from placement events and from unit rows; the same index also works for
		// getUnitClassId because the two lists are filled in pairs.
		return (useCharaIdList.Count);
	}
	public int	getUnitCharaId(int _index)
	{
		return (useCharaIdList[_index]);
	}
	public int	getUnitClassId(int _index)
	{
		return (useClassIdList[_index]);
	}
	public int	getAdvCharaIdCount()
	{
		return (advCharaIdList.Count);
	}
	public int	getAdvCharaId(int _index)
	{
		return (advCharaIdList[_index]);
	}
	public int	getAdvBgIdCount()
	{
		return (advBgIdList.Count);
	}
	public string	getAdvBgId(int _index)
	{
		return (advBgIdList[_index]);
	}
	/// <summary>
	/// Uses the same index as getAdvBgId, since both lists are appended together.
	/// </summary>
	public int	getAdvBgLoadUrl(int _index)
	{
		return (advBgLoadUrlList[_index]);
	}
	public int	getItemIdCount()
	{
		return (itemIdList.Count);
	}
	public int	getItemId(int _index)
	{
		return (itemIdList[_index]);
	}
	public int	getWeaponIdCount()
	{
		return (weaponIdList.Count);
	}
	public int	getWeaponId(int _index)
	{
		return (weaponIdList[_index]);
	}

	/// <summary>
	/// Returns 2 for non-human classes. Humans return 1 when field 0 of the matching unit record is 1,
	/// otherwise 0. From version 12 the unit records follow the event units in the chara list.
	/// </summary>
	public int	getUnitAttibuteId(int _index)
	{
		int	_unitIndex = _index;
		if (12 <= dataVersion) {
			// Maps a chara list position to a unit row by skipping the event units that come
			// first. For example, 3 event units and 4 rows give 7 entries and an offset of 3, so
			// index 5 maps to row 2, and index 1 maps to -2; for a human class that negative index
			// returns 0.
			_unitIndex = _index - (useCharaIdList.Count - unitListData.Count);
		}
		if (LegionUtil.checkClassHuman(getUnitClassId(_index))) {
			if (0 <= _unitIndex && unitListData[_unitIndex][0] == 1) {
				return (1);
			} else {
				return (0);
			}
		} else {
			return (2);
		}
	}

	/// <summary>
	/// ADVデータ読み込み用.
	/// </summary>
	public void	loadAdvData(string _fileName)
	{
		//ADVデータのロード.
		TextAsset	textAsset = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "advDataText_"+_fileName, ".txt");
		// ADV files use their own text and binary assets, named with the "advDataText_" and
		// "advData_" prefixes.
		TextAsset	byteAsset = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "advData_"+_fileName, ".bytes");
		b_data = byteAsset.bytes;
		
		//バージョンの取得.
		int	dataVersion = (int)getShort();
		
		//マップイベントデータの取得.
		SetDataForOut(b_data, 2, dataVersion);
		
		//テキストデータをロード.
		LoadText(textAsset.text);
		
		//ADVをロード.
		LoadAdv();
		
		//ADVに使うリソースのロード.
		LoadPrepareAdv();
	}

		/// <summary>
	/// ステージデータのバージョンを取得する.
	/// </summary>
	public static int	getStageDataVersion()
	{
		// Returns 0 when the version asset is missing; text that is not a number makes int.Parse
		// throw.
		int	stageDataVersion = 0;
		
		TextAsset	versionAsset = AssetBundleManager.instance.LoadResource<TextAsset>("Data", "stageDataVersion", ".txt");
		
		if (versionAsset != null) {
			stageDataVersion = int.Parse(versionAsset.text);
		}
		
		return (stageDataVersion);
	}
	
	
	
	//バイナリをシーケンシャルに読み出す.
	public short getShort()
	{
		// Little-endian 16-bit read: bytes 0x34, 0x12 give 0x1234 (4660). A high byte of 0x80 or
		// more gives a negative value after the cast to short.
		short	data = (short)(((b_data[index+1] & 0x00ff) << 8) + (b_data[index+0]  & 0x00ff));
		index += 2;
		
		return (data);
	}
	public int	getInt()
	{
		// Little-endian 32-bit read, lowest byte first, moving the cursor 4 bytes.
		int	data = ((b_data[index+3] & 0x00ff) << 24) + ((b_data[index+2]  & 0x00ff) << 16) + ((b_data[index+1] & 0x00ff) << 8) + (b_data[index+0]  & 0x00ff);
		index += 4;
		
		return (data);
	}

    /// <summary>
    /// サブルーチンデータ.
    /// </summary>
    public class SubRoutineData
    {
        /// <summary>
        /// Positions in mapEventData of the start and end markers; a side whose marker never
        /// appeared stays at its default of 0.
        /// </summary>
        public int startIndex;
        public int endIndex;
        public SubRoutineData()
        {
        }
    }


}
