/*
 * Loads the game's configuration files in two phases. Read pulls every preset path through
 * ResourceCache as a TextAsset, keeping raw bytes or full text in per-path buffers. Load then
 * turns each file into a typed public property: the tile map through BinaryFormatter, plain word
 * lists by splitting lines, and the rest through GameUtils.DeserializeJsonFile. Read must run
 * before Load, because the map and text-list helpers index the buffers directly. LoadSettingFile
 * and LoadJsonSettingFile let callers load extra files later, adding them to the byte buffer on
 * demand.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

public class GameDataProxy : PureMVC.Patterns.Proxy
{
    /// <summary>
    /// Path to raw file bytes. Read fills it from m_preReadBytesList, and the Load*SettingFile
    /// methods add entries on demand. Keys are exactly the paths handed to the deserializers.
    /// </summary>
    protected Dictionary<string, byte[]> m_assetBuffer;
    /// <summary>
    /// Path to full file text, used only by parseTextList.
    /// </summary>
    protected Dictionary<string, string> m_textBuffer;

    /// <summary>
    /// Read uses Dictionary.Add, so a path listed twice here throws ArgumentException, as does
    /// calling Read a second time on the same instance.
    /// </summary>
    protected List<string> m_preReadBytesList;
    protected List<string> m_preReadTextList;

    public new const string NAME = "proxy_game_data";
    public GameDataProxy() : base("proxy_game_data")
    {
        m_assetBuffer = new Dictionary<string, byte[]>();
        m_textBuffer = new Dictionary<string, string>();

        // A file read by deserializeMapData must appear in this list. The gift pack path comes
        // from the GameDefines.GIFT_PACK_DATA constant rather than a literal.
        m_preReadBytesList = new List<string>
        {
            "Map/HospitalMap",
            "Settings/SickroomVO",
            "Settings/SickVO",
            "Settings/ClassificationVO",
    		"Settings/FlowerVO",
            "Settings/LeafVO",
            "Settings/ConstellationVO",
            "Settings/TendencyVO",
    		"Settings/TrainingVO",
    		"Settings/PatientVO",
            "Settings/GameEventVO",
    		"Settings/CatPatternVO",
            "Settings/ColorGroupVO",
            "Settings/ClothingGroupVO",
            "Settings/StoryNodeVO",
            "Settings/StoryTimeLineVO",
            "Settings/SickLeaderboardVO",
            "Settings/SatisfactionLeaderboardVO",
            "Settings/BeggerItemVO",
            "Settings/HireTypeVO",
            "Settings/TimeCostVO",
            GameDefines.GIFT_PACK_DATA,
            "Settings/SickJokeVO",
            "Settings/MissionBoard-Main",
            "Settings/MissionBoard-Limit",
            "Settings/AchievementSettingVO",
            "Settings/RedPacketVO",
            "Settings/FaceAvatarVO",
            "Settings/MapCorridor",
            "Settings/MapRoad",
            "Settings/MapLawn",
            "Settings/MapGate",
            "Settings/MapItem",
            "Settings/DesignerVO",
            "Settings/CollectibleGiftVO",
            "Settings/DropGroup",
            "Settings/Items",
            "Settings/DesignerVO_cn",
            "Settings/PuzzleVO",
            "Settings/EastWorldMissionVO",
    		"Settings/CityInfoVO",
            "Settings/EastLeaderboardVO",
            "Settings/CarInfoVO",
            "Settings/CureItemVO",
            "Settings/EastMissionResultVO",
            "Settings/AiPathVO",
    		"Settings/WatchSickVO",
            "Settings/StatueVO",
            "Settings/PedestalVO",
            "Settings/PlantsVO",
        };

        // Each path here is split into lines by parseTextList during Load. These files go through
        // the text buffer, not the byte buffer.
        m_preReadTextList = new List<string>
        {
            "Settings/HospitalName",
            "Settings/Complain",
            "Settings/lastName",
            "Settings/firstName",
            "Settings/ForbidWords",
            "Settings/DefaultDoctors_Locked",
        };
    }

    /// <summary>
    /// Assigned by Load from the binary map file. It is null if the deserialized object is not a
    /// TileMapVO.
    /// </summary>
    public TileMapVO TILE_MAP_DATA
    {
        get;
        set;
    }

    public List<SickroomVO> SICKROOMS_DATA
    {
        get;
        set;
    }

    public List<FlowerVO> FLOWERS_DATA
    {
        get;
        set;
    }

    public List<LeafVO> LEAFS_DATA
    {
        get;
        set;
    }

    public List<SickVO> SICKS_DATA
    {
        get;
        set;
    }

	public List<ConstellationVO> CONSTELLATIONS
    {
        get;
        set;
    }

    public List<TendencyVO> TENDENCIVES
    {
        get;
        set;
    }

    public List<TrainingVO> TRAININGS
    {
        get;
        set;
    }

	public List<ClassificationVO> SICK_CLASSIFY_DATA
	{
		get;
		set;
	}
	
    /// <summary>
    /// This and the other List&lt;string&gt; properties are filled by parseTextList. Each holds one
    /// entry per non-empty line of its text file.
    /// </summary>
    public List<string> FIRST_NAME_DATA
    {
        get;
        set;
    }

    public List<string> LAST_NAME_DATA
    {
        get;
        set;
    }

    public List<PatientVO> PATIENT_DATA
    {
        get;
        set;
    }

    public List<GameEventVO> EVENT_DATA
    {
        get;
        set;
    }

    public List<CatPatternVO> CAT_PATTERN_DATA
    {
        get;
        set;
    }

    public List<ColorGroupVO> COLOR_GROUP_DATA
    {
        get;
        set;
    }

    public List<ClothingGroupVO> CLOTHING_GROUP_DATA
    {
        get;
        set;
    }

    public List<FaceAvatarVO> FACE_AVATAR_DATA
    {
        get;
        set;
    }

    public List<StoryNodeVO> STORY_NODE_DATA
    {
        get;
        set;
    }

    public List<StoryTimeLineVO> STORY_TIME_LINE_DATA
    {
        get;
        set;
    }

    public List<SickLeaderboardVO> SICK_LEADERBOARD_DATA
    {
        get;
        set;
    }

    public List<SatisfactionLeaderboardVO> SATISFACTION_LEADERBOARD_DATA
    {
        get;
        set;
    }

    public List<string> NPC_HOSPITAL_NAME
    {
        get;
        set;
    }

    public List<string> PATIENT_COMPLAIN
    {
        get;
        set;
    }

    public List<BeggerItemVO> BEGGAR_DATA
    {
        get;
        set;
    }

    public List<HireTypeVO> HIRE_TYPE_DATA
    {
        get;
        set;
    }

    public List<TimeCostVO> TIME_COST_DATA
    {
        get;
        set;
    }

    public List<GiftpackVO> GIFT_PACK_DATA
    {
        get;
        set;
    }

    public List<SickJokeVO> SICK_JOKE_DATA
    {
        get;
        set;
    }

    public List<MissionBoardVO> MAINLINE_MISSION_DATA
    {
        get;
        set;
    }

    public List<MissionBoardVO> URGENCY_MISSION_DATA
    {
        get;
        set;
    }

    public List<AchievementSettingVO> ACHIEVEMENT_DATA
    {
        get;
        set;
    }

    public List<RedPacketVO> REDPACK_DATA
    {
        get;
        set;
    }

    /// <summary>
    /// The three replaceable lists share one VO type and differ only in their source file:
    /// MapCorridor, MapRoad and MapLawn.
    /// </summary>
    public List<ReplaceableGarnishVO> REPLACE_CORRIDOR
    {
        get;
        set;
    }

    public List<ReplaceableGarnishVO> REPLACE_ROAD
    {
        get;
        set;
    }

    public List<ReplaceableGarnishVO> REPLACE_LAWN
    {
        get;
        set;
    }

    /// <summary>
    /// Gate and general map items share ItemGarnishVO and are loaded from MapGate and MapItem.
    /// </summary>
    public List<ItemGarnishVO> ITEM_GATE
    {
        get;
        set;
    }

    public List<ItemGarnishVO> ITEM_ITEM
    {
        get;
        set;
    }

    /// <summary>
    /// Load fills this from one of two files, depending on the channel flag.
    /// </summary>
    public List<DesignerVO> DESIGNER_DATA
    {
        get;
        set;
    }

    public List<CollectibleGiftVO> COLLECTIBLE_GIFT_DATA
    {
        get;
        set;
    }

    public List<DroppedGroupVO> DROPPED_GROUP_DATA
    {
        get;
        set;
    }

    public List<DroppedItemVO> DROPPED_ITEM_DATA
    {
        get;
        set;
    }

    public List<string> FORBID_NAME_DATA
    {
        get;
        set;
    }

    public List<PuzzleVO> PUZZLE_DATA
    {
        get;
        set;
    }
        
    public List<CureItemVO> CURE_ITEM_DATA
    {
        get;
        set;
    }

    public List<EastWorldMissionVO> EASTWORLD_MISSION_DATA
    {
        get;
        set;
    }

    public List<CityInfoVO> CITY_INFO_DATA
    {
        get;
        set;
    }

    public List<EastLeaderboardVO> EAST_LEADERBOARD_DATA
    {
        get;
        set;
    }

    public List<EastMissionResultVO> EAST_MISSION_RESULT_DATA
    {
        get;
        set;
    }

    public List<CarInfoVO> CAR_INFO_DATA
    {
        get;
        set;
    }

    public List<string> DOCTOR_LOCKED_DATA
    {
        get;
        set;
    }

    public List<AiPathVO> AI_PATH_DATA
    {
        get;
        set;
    }

    public List<WatchSickVO> WATCH_SICK_DATA
    {
        get;
        set;
    }

    /// <summary>
    /// Statues and pedestals share StatueItemVO but load from StatueVO and PedestalVO.
    /// </summary>
    public List<StatueItemVO> STATUE_DATA
    {
        get;
        set;
    }

    public List<StatueItemVO> PEDESTAL_DATA
    {
        get;
        set;
    }

    public List<PlantsVO> PLANTS_DATA
    {
        get;
        set;
    }

    public List<EastShopItemVO> EAST_SHOP_DATA
    {
        get;
        set;
    }

    public List<PillVO> PILL_DATA
    {
        get;
        set;
    }
    public List<PillPatientVO> PILL_PATIENT_DATA
    {
        get;
        set;
    }
    public List<PillDiseaseVO> PILL_DISEASE_DATA
    {
        get;
        set;
    }

    /// <summary>
    /// Bytes are buffered first, then text, using the second argument true on ResourceCache.Load.
    /// No parsing happens here; Load does that afterwards.
    /// </summary>
    public void Read()
    {
        foreach (var path in this.m_preReadBytesList)
        {
            m_assetBuffer.Add(path, ResourceCache.Load<TextAsset>(path, true).bytes);
        }

        foreach (var path in this.m_preReadTextList)
        {
            m_textBuffer.Add(path, ResourceCache.Load<TextAsset>(path, true).text);
        }
    }

    /// <summary>
    /// Every property is reassigned on each call. The method returns true unconditionally, so a
    /// failure can only surface as an exception, such as KeyNotFoundException from the buffer
    /// helpers when Read has not run.
    /// </summary>
    public bool Load()
    {
        // The `as` cast yields null instead of throwing when the stored object has another type.
        TILE_MAP_DATA = deserializeMapData("Map/HospitalMap") as TileMapVO;
        SICKROOMS_DATA = GameUtils.DeserializeJsonFile<List<SickroomVO>>("Settings/SickroomVO", false);
		SICKS_DATA = GameUtils.DeserializeJsonFile<List<SickVO>> ("Settings/SickVO", false);
		SICK_CLASSIFY_DATA = GameUtils.DeserializeJsonFile<List<ClassificationVO>> ("Settings/ClassificationVO", false);
		FLOWERS_DATA = GameUtils.DeserializeJsonFile<List<FlowerVO>>("Settings/FlowerVO", false);
        LEAFS_DATA = GameUtils.DeserializeJsonFile<List<LeafVO>>("Settings/LeafVO", false);
        CONSTELLATIONS = GameUtils.DeserializeJsonFile<List<ConstellationVO>>("Settings/ConstellationVO", false);
        TENDENCIVES = GameUtils.DeserializeJsonFile<List<TendencyVO>>("Settings/TendencyVO", false);
        TRAININGS = GameUtils.DeserializeJsonFile<List<TrainingVO>>("Settings/TrainingVO", false);
        LAST_NAME_DATA = parseTextList("Settings/lastName");
        FIRST_NAME_DATA = parseTextList("Settings/firstName");
        PATIENT_DATA = GameUtils.DeserializeJsonFile<List<PatientVO>>("Settings/PatientVO", false);
        EVENT_DATA = GameUtils.DeserializeJsonFile<List<GameEventVO>>("Settings/GameEventVO", false);
        CAT_PATTERN_DATA = GameUtils.DeserializeJsonFile<List<CatPatternVO>>("Settings/CatPatternVO", false);
        COLOR_GROUP_DATA = GameUtils.DeserializeJsonFile<List<ColorGroupVO>>("Settings/ColorGroupVO", false);
        CLOTHING_GROUP_DATA = GameUtils.DeserializeJsonFile<List<ClothingGroupVO>>("Settings/ClothingGroupVO", false);
        FACE_AVATAR_DATA = GameUtils.DeserializeJsonFile<List<FaceAvatarVO>>("Settings/FaceAvatarVO", false);
        STORY_NODE_DATA = GameUtils.DeserializeJsonFile<List<StoryNodeVO>>("Settings/StoryNodeVO", false);
        STORY_TIME_LINE_DATA = GameUtils.DeserializeJsonFile<List<StoryTimeLineVO>>("Settings/StoryTimeLineVO", false);
        SICK_LEADERBOARD_DATA = GameUtils.DeserializeJsonFile<List<SickLeaderboardVO>>("Settings/SickLeaderboardVO", false);
        SATISFACTION_LEADERBOARD_DATA = GameUtils.DeserializeJsonFile<List<SatisfactionLeaderboardVO>>("Settings/SatisfactionLeaderboardVO", false);
        NPC_HOSPITAL_NAME = parseTextList("Settings/HospitalName");
        PATIENT_COMPLAIN = parseTextList("Settings/Complain");
        BEGGAR_DATA = GameUtils.DeserializeJsonFile<List<BeggerItemVO>>("Settings/BeggerItemVO", false);
        HIRE_TYPE_DATA = GameUtils.DeserializeJsonFile<List<HireTypeVO>>("Settings/HireTypeVO", false);
        TIME_COST_DATA = GameUtils.DeserializeJsonFile<List<TimeCostVO>>("Settings/TimeCostVO", false);
        GIFT_PACK_DATA = GameUtils.DeserializeJsonFile<List<GiftpackVO>>(GameDefines.GIFT_PACK_DATA, false);
        SICK_JOKE_DATA = GameUtils.DeserializeJsonFile<List<SickJokeVO>>("Settings/SickJokeVO", false);
        MAINLINE_MISSION_DATA = GameUtils.DeserializeJsonFile<List<MissionBoardVO>>("Settings/MissionBoard-Main", false);
        URGENCY_MISSION_DATA = GameUtils.DeserializeJsonFile<List<MissionBoardVO>>("Settings/MissionBoard-Limit", false);
        ACHIEVEMENT_DATA = GameUtils.DeserializeJsonFile<List<AchievementSettingVO>>("Settings/AchievementSettingVO", false);
        REDPACK_DATA = GameUtils.DeserializeJsonFile<List<RedPacketVO>>("Settings/RedPacketVO", false);
        REPLACE_CORRIDOR = GameUtils.DeserializeJsonFile<List<ReplaceableGarnishVO>>("Settings/MapCorridor", false);
        REPLACE_ROAD = GameUtils.DeserializeJsonFile<List<ReplaceableGarnishVO>>("Settings/MapRoad", false);
        REPLACE_LAWN = GameUtils.DeserializeJsonFile<List<ReplaceableGarnishVO>>("Settings/MapLawn", false);
        ITEM_GATE = GameUtils.DeserializeJsonFile<List<ItemGarnishVO>>("Settings/MapGate", false);
        ITEM_ITEM = GameUtils.DeserializeJsonFile<List<ItemGarnishVO>>("Settings/MapItem", false);
        // When the channel allows outside links, Settings/DesignerVO is used; otherwise
        // Settings/DesignerVO_cn. Both paths are in the preread list.
        if (GameChannelMgr.SharedInstance.AllowOutsideLink)
            DESIGNER_DATA = GameUtils.DeserializeJsonFile<List<DesignerVO>>("Settings/DesignerVO", false);
        else
            DESIGNER_DATA = GameUtils.DeserializeJsonFile<List<DesignerVO>>("Settings/DesignerVO_cn", false);
        COLLECTIBLE_GIFT_DATA = GameUtils.DeserializeJsonFile<List<CollectibleGiftVO>>("Settings/CollectibleGiftVO", false);
        DROPPED_GROUP_DATA = GameUtils.DeserializeJsonFile<List<DroppedGroupVO>>("Settings/DropGroup", false);
        DROPPED_ITEM_DATA = GameUtils.DeserializeJsonFile<List<DroppedItemVO>>("Settings/Items", false);
        FORBID_NAME_DATA = parseTextList("Settings/ForbidWords");
        PUZZLE_DATA = GameUtils.DeserializeJsonFile<List<PuzzleVO>>("Settings/PuzzleVO", false);
        CURE_ITEM_DATA = GameUtils.DeserializeJsonFile<List<CureItemVO>>("Settings/CureItemVO", false);
        EASTWORLD_MISSION_DATA = GameUtils.DeserializeJsonFile<List<EastWorldMissionVO>>("Settings/EastWorldMissionVO", false);
        CITY_INFO_DATA = GameUtils.DeserializeJsonFile<List<CityInfoVO>>("Settings/CityInfoVO", false);
        EAST_LEADERBOARD_DATA = GameUtils.DeserializeJsonFile<List<EastLeaderboardVO>>("Settings/EastLeaderboardVO", false);
        EAST_MISSION_RESULT_DATA = GameUtils.DeserializeJsonFile<List<EastMissionResultVO>>("Settings/EastMissionResultVO", false);
        CAR_INFO_DATA = GameUtils.DeserializeJsonFile<List<CarInfoVO>>("Settings/CarInfoVO", false);
        DOCTOR_LOCKED_DATA = parseTextList("Settings/DefaultDoctors_Locked");
        AI_PATH_DATA = GameUtils.DeserializeJsonFile<List<AiPathVO>>("Settings/AiPathVO", false);
        WATCH_SICK_DATA = GameUtils.DeserializeJsonFile<List<WatchSickVO>>("Settings/WatchSickVO", false);
        STATUE_DATA = GameUtils.DeserializeJsonFile<List<StatueItemVO>>("Settings/StatueVO", false);
        PEDESTAL_DATA = GameUtils.DeserializeJsonFile<List<StatueItemVO>>("Settings/PedestalVO", false);
        PLANTS_DATA = GameUtils.DeserializeJsonFile<List<PlantsVO>>("Settings/PlantsVO", false);

        EAST_SHOP_DATA = GameUtils.DeserializeJsonFile<List<EastShopItemVO>>("Settings/EastShopItemVO", false);
        PILL_DATA = GameUtils.DeserializeJsonFile<List<PillVO>>("Settings/PillVO", false);
        PILL_PATIENT_DATA = GameUtils.DeserializeJsonFile<List<PillPatientVO>>("Settings/PillPatientVO", false);
        PILL_DISEASE_DATA = GameUtils.DeserializeJsonFile<List<PillDiseaseVO>>("Settings/PillDiseaseVO", false);
        return true;
    }

    /// <summary>
    /// Buffers the file's bytes on first use and reuses them on later calls. It then deserializes
    /// them as XML into the given type, passing decompress false so the bytes are read as-is.
    /// </summary>
    public object LoadSettingFile(string path, System.Type type)
    {
        if (!m_assetBuffer.ContainsKey(path))
            m_assetBuffer.Add(path, ResourceCache.Load<TextAsset>(path, true).bytes);
        return deserializeFile(path, type, false);
    }

    /// <summary>
    /// Uses the same on-demand byte caching as LoadSettingFile before handing the path to the JSON
    /// deserializer.
    /// </summary>
    public T LoadJsonSettingFile<T>(string path)
    {
        if (!m_assetBuffer.ContainsKey(path))
        {
            m_assetBuffer.Add(path, ResourceCache.Load<TextAsset>(path, true).bytes);
        }

        return GameUtils.DeserializeJsonFile<T>(path, false);
    }

    /// <summary>
    /// Looks up the buffered bytes, which throws if the path was never loaded. When decompress is
    /// true it runs them through BZip2CompressTool first. A new XmlSerializer is built for each
    /// call.
    /// </summary>
    protected object deserializeFile(string path, System.Type type, bool decompress = true)
    {
        object result = null;
        byte[] fileBuff = m_assetBuffer[path];
        byte[] content = decompress ? BZip2CompressTool.Decompress(fileBuff) : fileBuff;
        XmlSerializer serializer = new XmlSerializer(type);
        using (MemoryStream ms = new MemoryStream(content))
        {
            result = serializer.Deserialize(ms);
        }

        return result;
    }

    /// <summary>
    /// Reads the buffered bytes with BinaryFormatter and returns the object graph untyped; the
    /// caller casts it.
    /// </summary>
    protected object deserializeMapData(string path)
    {
        object result = null;
        byte[] fileBuff = m_assetBuffer[path];
        MemoryStream stream = new MemoryStream(fileBuff);
        BinaryFormatter binaryFmt = new BinaryFormatter();
        result = binaryFmt.Deserialize(stream);
        stream.Close();
        return result;
    }

    /// <summary>
    /// Splits on the characters of Environment.NewLine with RemoveEmptyEntries, so blank lines are
    /// dropped. Example: on Windows "A\r\n\r\nB" becomes ["A","B"]. Where NewLine is "\n", a "\r"
    /// remains at line ends, and the Replace step below strips it. Spaces are not trimmed.
    /// </summary>
    protected List<string> parseTextList(string path)
    {
        string buffer = m_textBuffer[path];
        string[] lineList = buffer.Split(System.Environment.NewLine.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
        List<string> stringList = new List<string>();
        foreach (string text in lineList)
        {
            stringList.Add(text.Replace("\n", string.Empty).Replace("\r", string.Empty));
        }

        return stringList;
    }
}
