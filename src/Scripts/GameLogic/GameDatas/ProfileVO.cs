/*
 * Holds one player's saved profile: identity, currencies, many item and ticket counters, timers,
 * and ad, purchase and cheat-tracking state. Many counters are public properties backed by private
 * CodeStage ObscuredInt, ObscuredFloat, ObscuredDouble or ObscuredString fields: a read casts the
 * obscured value back to a plain type and a write goes through the library's implicit conversion.
 * The rest are plain public fields. The constructor sets up a new profile, building a device id
 * from the current UTC time plus a random number, a fresh GUID client id, starting currencies and
 * extreme timestamps. getGemNum is the one read path that can hide the gem balance.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using RobinTheilade.UnityFramework;
using UnityEngine;

[Serializable]
public class ProfileVO
{
    public string m_id;
    public double m_lastLoginTime;
    public string m_hospitalName;
    /// <summary>
    /// The balance exists only in _coin; every access converts through ObscuredDouble. Each
    /// property below that wraps an Obscured field follows this same pattern.
    /// </summary>
    public double m_coin {
        get {
            return (double)_coin;
        }
        set {
            _coin = value;
        }
    }
    ObscuredDouble _coin;
    public float m_researchPoint {
        get {
            return (float)_researchPoint;
        }
        set {
            _researchPoint = value;
        }
    }
    ObscuredFloat _researchPoint;
    /// <summary>
    /// Raw gem balance; getGemNum returns either this value or 0, depending on m_Cheater.
    /// </summary>
    public float m_gem {
        get {
            return (float)_gem;
        }
        set {
            _gem = value;
        }
    }
    ObscuredFloat _gem;
    /// <summary>
    /// The constructor starts this at the starting gem count times a fixed factor; nothing in this
    /// class keeps it in step with m_gem after that.
    /// </summary>
    public float m_safetyBelt {
        get {
            return (float)_safetyBelt;
        }
        set {
            _safetyBelt = value;
        }
    }
    ObscuredFloat _safetyBelt;
    public int m_maxDoctor {
        get {
            return (int)_maxDoctor;
        }
        set {
            _maxDoctor = value;
        }
    }
    ObscuredInt _maxDoctor;
    public double m_time {
        get {
            return (double)_time;
        }
        set {
            _time = value;
        }
    }
    ObscuredDouble _time;
    /// <summary>
    /// The constructor starts this at -1, not 0.
    /// </summary>
    public float m_autoHavestTime {
        get {
            return (float)_autoHarvestTime;
        }
        set {
            _autoHarvestTime = value;
        }
    }
    ObscuredFloat _autoHarvestTime;

    public int m_candidateCount {
        get {
            return (int)_candidateCount;
        }
        set {
            _candidateCount = value;
        }
    }
    ObscuredInt _candidateCount;

    /// <summary>
    /// The constructor does not assign this, so it keeps its obscured type's default.
    /// </summary>
    public int m_ticketStub {
        get {
            return  (int) _ticketStub;
        }
        set {
            _ticketStub = value;
        }
    }
    ObscuredInt _ticketStub;
    
    /// <summary>
    /// Counters from here to m_popularChocolate share one pattern; the constructor zeros each of
    /// them except the three Christmas stat counters and m_popularChocolate, which keep their
    /// obscured type's default.
    /// </summary>
    public int m_christmasSock {
        get {

            return (int) _christmasSock;

        }

        set
        {
            _christmasSock = value;
        }

    }
    ObscuredInt _christmasSock;
    
    public int m_popularBookSmall {
        get {

            return (int) _popularBookSmall;

        }

        set
        {
            _popularBookSmall = value;
        }

    }
    ObscuredInt _popularBookSmall;
    public int m_popularBookMid {
        get {
            return (int) _popularBookMid;

        }

        set
        {
            _popularBookMid = value;
        }

    }
    ObscuredInt _popularBookMid;
    public int m_popularBookBig {
        get {

            return (int) _popularBookBig;
          
        }

        set
        {
            _popularBookBig = value;
        }

    }
    ObscuredInt _popularBookBig;
    public int m_intellectBookSmall {
        get {
            return (int) _intellectBookSmall;
        }

        set
        {
            _intellectBookSmall = value;
        }

    }
    ObscuredInt _intellectBookSmall;
    public int m_intellectBookMid {
        get {
            return (int) _intellectBookMid;

        }

        set
        {
            _intellectBookMid = value;
        }

    }
    ObscuredInt _intellectBookMid;
    public int m_intellectBookBig {
        get {
            return (int) _intellectBookBig;

        }

        set
        {
            _intellectBookBig = value;
        }

    }
    ObscuredInt _intellectBookBig;
    public int m_strengthBookSmall {
        get {
            return (int) _strengthBookSmall;

        }

        set
        {
            _strengthBookSmall = value;
        }

    }
    ObscuredInt _strengthBookSmall;
    public int m_strengthBookMid {
        get {

            return (int) _strengthBookMid;

        }

        set
        {
            _strengthBookMid = value;
        }

    }
    ObscuredInt _strengthBookMid;
    public int m_strengthBookBig {
        get {

            return (int) _strengthBookBig;

        }

        set
        {
            _strengthBookBig = value;
        }

    }
    ObscuredInt _strengthBookBig;
    public int m_popularFruit {
        get {

            return (int) _popularFruit;

        }

        set
        {
            _popularFruit = value;
        }

    }
    ObscuredInt _popularFruit;
    public int m_intellectFruit {
        get {

            return (int) _intellectFruit;

        }

        set
        {
            _intellectFruit = value;
        }

    }
    ObscuredInt _intellectFruit;
    public int m_strengthFruit {
        get {

            return (int) _strengthFruit;

        }

        set
        {
            _strengthFruit = value;
        }

    }
    ObscuredInt _strengthFruit;
    public int m_popularMooncake {
        get {

            return (int) _popularMooncake;

        }

        set
        {
            _popularMooncake = value;
        }

    }
    ObscuredInt _popularMooncake;
    public int m_intellectMooncake {
        get {

            return (int) _intellectMooncake;

        }

        set
        {
            _intellectMooncake = value;
        }

    }
    ObscuredInt _intellectMooncake;
    public int m_strengthMooncake {
        get {

            return (int) _strengthMooncake;

        }

        set
        {
            _strengthMooncake = value;
        }

    }
    ObscuredInt _strengthMooncake;
    public int m_popularChristmas {
        get {

            return (int) _popularChristmas;

        }

        set
        {
            _popularChristmas = value;
        }

    }
    ObscuredInt _popularChristmas;
    public int m_intellectChristmas {
        get {

            return (int) _intellectChristmas;

        }

        set
        {
            _intellectChristmas = value;
        }

    }
    ObscuredInt _intellectChristmas;
    public int m_strengthChristmas {
        get {

            return (int) _strengthChristmas;

        }

        set
        {
            _strengthChristmas = value;
        }

    }
    ObscuredInt _strengthChristmas;
    public int m_popularChocolate {
        get {

            return (int) _popularChocolate;

        }

        set
        {
            _popularChocolate = value;
        }

    }
    ObscuredInt _popularChocolate;

    /// <summary>
    /// Created empty by the constructor.
    /// </summary>
    public List<int> m_tutorialSetFinish;


    public double m_allIncome;
    public double m_gameTime;


    public long m_clickMoodPatient;




    /// <summary>
    /// Neither field is set in the constructor, so both start at 0.
    /// </summary>
    public double m_PatientGiftAppearTime;
    public int m_todayGiftnum;


    /// <summary>
    /// Daily-bonus timestamps are longs, unlike the double times elsewhere; m_bonusDay starts at 1,
    /// not 0.
    /// </summary>
    public long m_lastFetchDailyBounsTime;
    public long m_lastCheckDailyBonusTime;
    public int m_bonusDay;

    /// <summary>
    /// Starts true for a new profile.
    /// </summary>
    public bool m_firstFetchDoctor;

    public string m_avatarDoctor;

    public bool m_needUploadAvatar;

    public double m_lastSyncPlayersAvatarTime;


    /// <summary>
    /// Appear time starts at double.MaxValue, later than any real timestamp, and meet time at
    /// double.MinValue, earlier than any. m_dealIds is never created here and stays null.
    /// </summary>
    public double m_beggarAppearTime;
    public double m_beggarMeetTime;
    public List<string> m_dealIds;

    public bool m_regenerateDeal;

    /// <summary>
    /// Starts at double.MaxValue, like the beggar appear time.
    /// </summary>
    public double m_dogAppearTime;

    /// <summary>
    /// Starts at double.MinValue.
    /// </summary>
    public double m_wukongAppearTime;

    /// <summary>
    /// Neither this nor m_christmasSockAppearTime is set in the constructor, so both start at 0.
    /// </summary>
    public double m_changeAppeaTime;

    public double m_christmasSockAppearTime;

    /// <summary>
    /// A new profile records "0.0.0" here.
    /// </summary>
    public string m_lastVersion;
    /// <summary>
    /// Both trouble times start at double.MinValue, m_misdiagnoseNum is a double counter starting
    /// at 0, and m_fistTrouble starts true.
    /// </summary>
    public double m_troubleAppearTime;
    public double m_misdiagnoseNum;
    public double m_troubleDisAppearTime;
    public int m_troubleBoold;
    public bool m_fistTrouble;

    public double m_lastScanAvatarTime;

    public double m_lastScanStoryNodeTime;

    /// <summary>
    /// Each last-time field pairs with a shown-times counter; all four start at 0.
    /// </summary>
    public double m_lastFreeSpeedupTime;

    public int m_showFreeSpeedupTimes;

    public double m_lastFullscreenAdTime;
    public int m_showFullScreenAdTimes;

    public double m_lastBillBoardTime;

    public bool m_noAd;

    

    /// <summary>
    /// Starts null rather than an empty string.
    /// </summary>
    public string m_cloudSaverCode;


    public int m_recruitTicket
    {
        get
        {
            return (int)_recruitTicket;
        }
        set
        {
            _recruitTicket = value;
        }
    }
    ObscuredInt _recruitTicket;
    public int m_beggarTicket
    {
        get
        {
            return (int)_beggarTicket;
        }
        set
        {
            _beggarTicket = value;
        }
    }
    ObscuredInt _beggarTicket;

    // 秘书券的下标（SecretaryVO.m_ticketIndex）
    public const int TYPE_SHORT_SLEEP = (int)StorageHouseSecretaryType.ShortRest, TYPE_LONG_SLEEP = (int)StorageHouseSecretaryType.LongRest,
        TYPE_SHORT_HARVEST = (int)StorageHouseSecretaryType.ShortRestore, TYPE_LONG_HARVEST = (int)StorageHouseSecretaryType.LongRestore;
    /// <summary>
    /// A plain int array, not obscured, with four slots read through the TYPE_ constants above, so
    /// those enum values must fall in 0–3. The separate sleep and harvest ticket properties below
    /// hold their own counts, and nothing here keeps the two in sync.
    /// </summary>
    public  int[]  m_secretaryTicket;
        
    public int m_shortSleepTicket
    {
        get
        {
            return (int)_shortSleepTicket;
        }
        set
        {
            _shortSleepTicket = value;
        }
    }
    ObscuredInt _shortSleepTicket;
    public int m_longSleepTicket
    {
        get
        {
            return (int)_longSleepTicket;
        }
        set
        {
            _longSleepTicket = value;
        }
    }
    ObscuredInt _longSleepTicket;

    public int m_shortHarvestTicket
    {
        get
        {
            return (int)_shortHarvestTicket;
        }
        set
        {
            _shortHarvestTicket = value;
        }
    }
    ObscuredInt _shortHarvestTicket;
    public int m_longHarvestTicket
    {
        get
        {
            return (int)_longHarvestTicket;
        }
        set
        {
            _longHarvestTicket = value;
        }
    }
    ObscuredInt _longHarvestTicket;

    public int m_expandDoctorLimitTicket
    {
        get
        {
            return (int)_expandDoctorLimitTicket;
        }
        set
        {
            _expandDoctorLimitTicket = value;
        }
    }
    ObscuredInt _expandDoctorLimitTicket;

    public int m_resetDoctorTiekct
    {
        get
        {
            return (int)_resetDoctorTiekct;
        }
        set
        {
            _resetDoctorTiekct = value;
        }
    }
    ObscuredInt _resetDoctorTiekct;

    public int m_renameDoctorTicket
    {
        get
        {
            return (int)_renameDoctorTicket;
        }
        set
        {
            _renameDoctorTicket = value;
        }
    }
    ObscuredInt _renameDoctorTicket;

    public int m_clothingDoctorTicket
    {
        get
        {
            return (int)_clothingDoctorTicket;
        }
        set
        {
            _clothingDoctorTicket = value;
        }
    }
    ObscuredInt _clothingDoctorTicket;

	public int m_volunteerTicketSmall
	{
		get
		{
			return (int)_volunteerTicketSmall;
		}
		set
		{
			_volunteerTicketSmall = value;
		}
	}
	ObscuredInt _volunteerTicketSmall;
	public int m_volunteerTicketMiddle
	{
		get
		{
			return (int)_volunteerTicketMiddle;
		}
		set
		{
			_volunteerTicketMiddle = value;
		}
	}
	ObscuredInt _volunteerTicketMiddle;
	public int m_volunteerTicketBig
	{
		get
		{
			return (int)_volunteerTicketBig;
		}
		set
		{
			_volunteerTicketBig = value;
		}
	}
	ObscuredInt _volunteerTicketBig;

    /// <summary>
    /// Running gem totals as floats; both start at 0.
    /// </summary>
    public float m_purchaseGemCount
    {
        get
        {
            return (float)_purchaseGemCount;
        }
        set
        {
            _purchaseGemCount = value;
        }
    }
    ObscuredFloat _purchaseGemCount;
    public float m_useGemCount
    {
        get
        {
            return (float)_useGemCount;
        }
        set
        {
            _useGemCount = value;
        }
    }
    ObscuredFloat _useGemCount;


    public int m_chocolateNum;
    public bool m_beggarDealAvailable;
    public bool m_spyDogAvailable;
    public bool m_timelineAvailable;

    /// <summary>
    /// The only flag getGemNum checks; m_iAmCheater further down is separate.
    /// </summary>
    public bool m_Cheater;

    public bool m_showDoctorStarFlag;

    /// <summary>
    /// Generated in the constructor from time plus a random number and held as an ObscuredString.
    /// </summary>
    public string m_deviceID
    {
        get
        {
            return (string)_deviceID;
        }
        set
        {
            _deviceID = value;
        }
    }
    ObscuredString _deviceID;
    public int m_payDesire {
        get {
            return (int)_payDesire;
        }
        set {
            _payDesire = value;
        }
    }
    ObscuredInt _payDesire;
    /// <summary>
    /// The sick-joke id and talk start on fixed keys rather than empty; m_iapTransactionIds is
    /// never created here and stays null.
    /// </summary>
    public double m_lastShowSickJokeTime;
    public string m_lastShowSickJokeID;
    public string m_lastShowSickJokeTalk;
    public List<string> m_iapTransactionIds;

    public double m_lastSleepTime;

    public double m_todaySleepDuration;


    /// <summary>
    /// Starts empty, while m_lastimageUrl starts null.
    /// </summary>
    public string m_marketUrl;

    public string m_lastimageUrl;

    /// <summary>
    /// A new GUID string for every constructed profile; m_IDFA is not set here and stays null.
    /// </summary>
    public string m_clientId;
	public string m_IDFA;

    /// <summary>
    /// A comma-separated list of names kept as one string, like m_moneyPointId, so splitting it is
    /// up to the caller.
    /// </summary>
    public string m_moneyPointOrder;

    public string m_moneyPointId;

    public int m_noworder;
    public float m_misdiagnosisRateFactor;

    public bool m_learnt3StarTutorial;


    /// <summary>
    /// If showTrue is set, returns m_gem as is; otherwise returns 0 when m_Cheater is set and m_gem
    /// when it is not. For example, with 12.5 gems and m_Cheater set, getGemNum() gives 0 while
    /// getGemNum(true) gives 12.5.
    /// </summary>
    public float getGemNum(bool showTrue = false)
    {
        if (showTrue)
            return m_gem;

        if (m_Cheater)
            return 0;
        else
            return m_gem;
    }

    /// <summary>
    /// Set false by the constructor; getGemNum does not read it.
    /// </summary>
    public bool m_iAmCheater;
    public string m_cheaterString;
    /// <summary>
    /// Three separate lists, all created empty; this class does not keep their lengths equal.
    /// </summary>
    public List<string> m_uploadSaverDevices;
    public List<float> m_uploadSaverGems;
    public List<DateTime> m_uploadSaverTime;
    /// <summary>
    /// Starts far in the past, earlier than any real time, with the add count and warning count at
    /// 0.
    /// </summary>
    public DateTime m_lastAddGemTime;
    public int m_lastAddGemCount;
    public int m_warningAddGemTimes;

    /// <summary>
    /// Neither this nor m_curLeafIndex is set in the constructor, so both keep their obscured
    /// type's default.
    /// </summary>
    public int m_curFlowerIndex
    {
        get
        {
            return (int)_curFlowerIndex;
        }
        set
        {
            _curFlowerIndex = value;
        }
    }
    ObscuredInt _curFlowerIndex;

    public int m_curLeafIndex
    {
        get
        {
            return (int)_curLeafIndex;
        }
        set
        {
            _curLeafIndex = value;
        }
    }
    ObscuredInt _curLeafIndex;

    /// <summary>
    /// None of the fields from here down are set in the constructor, so m_scanedAvatarDevices stays
    /// null.
    /// </summary>
    public double m_checkDaliyBounsTime;
    public string m_dealId;
    public double m_lastFetchTime;
    public string m_uploadAvatarRecordId;
    public List<string> m_scanedAvatarDevices;

    /// <summary>
    /// Any field not assigned below keeps its default value: 0, false or null.
    /// </summary>
    public ProfileVO()
    {
        m_id = string.Empty;
        m_lastLoginTime = 0;
        m_hospitalName = string.Empty;
        // Casting Ticks to int keeps only its low 32 bits, so two profiles built within the same
        // tick get the same seed.
        System.Random tInitRandom = new System.Random((int)DateTime.UtcNow.Ticks);
        // The first part takes the UTC time formatted as month, two-digit year, day, hour, minute,
        // second and tenth of a second, and parses it as a long. A leading zero month is dropped,
        // so that number can have 12 digits instead of 13. The second part takes Random.Next,
        // which is below 916132831. Each part goes through ConvertTo62 with 7 and 5 as the second
        // argument.
        this.m_deviceID = NumberConvert.ConvertTo62(long.Parse(System.DateTime.UtcNow.ToString("MMyyddHHmmssf")), 7) + NumberConvert.ConvertTo62(tInitRandom.Next(916132831), 5);
        m_clientId = System.Guid.NewGuid().ToString();
        m_coin = 360;
        m_gem = 5;
        m_safetyBelt = m_gem * 1.375642f;
        m_researchPoint = 17;
        m_maxDoctor = 2;
        m_time = 0;
        // Negative start value, distinct from the zeroed counters around it.
        m_autoHavestTime = -1;
        m_candidateCount = 2;
        m_tutorialSetFinish = new List<int>();
        m_allIncome = 0;
        m_gameTime = 0;
        m_clickMoodPatient = 0;
        m_lastFetchDailyBounsTime = 0;
        m_lastCheckDailyBonusTime = 0;
        m_bonusDay = 1;
        m_firstFetchDoctor = true;
        m_avatarDoctor = string.Empty;
        m_needUploadAvatar = false;
        m_lastSyncPlayersAvatarTime = 0;
        // Sets the extreme timestamps described at the fields: MaxValue for beggar and dog appear,
        // MinValue for the rest.
        m_beggarAppearTime = double.MaxValue;
        m_beggarMeetTime = double.MinValue;
        m_dogAppearTime = double.MaxValue;
        m_wukongAppearTime = double.MinValue;
        m_troubleAppearTime = double.MinValue;
        m_misdiagnoseNum = 0;
        m_troubleDisAppearTime = double.MinValue;
        m_troubleBoold = 0;
        m_fistTrouble = true;
        m_lastScanAvatarTime = 0;
        m_lastScanStoryNodeTime = 0;
        m_lastFreeSpeedupTime = 0;
        m_showFreeSpeedupTimes = 0;
        m_lastFullscreenAdTime = 0;
        m_showFullScreenAdTimes = 0;
        m_lastBillBoardTime = 0;
        m_noAd = false;
        m_cloudSaverCode = null;
        m_recruitTicket = 0;
        m_beggarTicket = 0;
        m_secretaryTicket = new int[4];
        m_secretaryTicket [0] =0;
        m_secretaryTicket [1] =0;
        m_secretaryTicket [2] =0;
        m_secretaryTicket [3] =0;
        m_shortSleepTicket = 0;
        m_longSleepTicket = 0;
        m_shortHarvestTicket = 0;
        m_longHarvestTicket = 0;
        m_expandDoctorLimitTicket = 0;
        m_resetDoctorTiekct = 0;
        m_renameDoctorTicket = 0;
        m_clothingDoctorTicket = 0;
		m_volunteerTicketSmall = 0;
		m_volunteerTicketMiddle = 0;
		m_volunteerTicketBig = 0;
        m_christmasSock = 0;
        m_popularBookSmall = 0;
        m_popularBookMid = 0;
        m_popularBookBig = 0;
        m_popularFruit = 0;
        m_intellectBookSmall = 0;
        m_intellectBookMid = 0;
        m_intellectBookBig = 0;
        m_intellectFruit = 0;
        m_strengthBookSmall = 0;
        m_strengthBookMid = 0;
        m_strengthBookBig = 0;
        m_strengthFruit = 0;
        m_popularMooncake = 0;
        m_intellectMooncake = 0;
        m_strengthMooncake = 0;
        m_purchaseGemCount = 0;
        m_useGemCount = 0;
        m_chocolateNum = 0;
        m_payDesire = 0;
        m_lastShowSickJokeTime = 0;
        m_lastShowSickJokeID = "SickJoke1";
        m_lastShowSickJokeTalk = "leo_107";
        m_lastSleepTime = 0;
        m_todaySleepDuration = 0;
        m_beggarDealAvailable = false;
        m_spyDogAvailable = false;
        m_timelineAvailable = false;
        m_Cheater = false;
        m_marketUrl = string.Empty;
        m_lastimageUrl = null;
        // Both order strings are fixed comma-separated lists in a new profile.
        m_moneyPointOrder = "NewPlayerPackage,TeaPackage,DoctorPackage,RechargePackage";
        m_noworder = 0;
        m_learnt3StarTutorial = false;
        m_lastVersion = "0.0.0";
        m_moneyPointId = "4,9,14,16,20,22,26,28,31,32,33,34,37,38,39,40";
        m_iAmCheater = false;
        m_cheaterString = string.Empty;
        m_uploadSaverDevices = new List<string>();
        m_uploadSaverGems = new List<float>();
        m_uploadSaverTime = new List<DateTime>();
        m_lastAddGemTime = new DateTime(1000, 01, 01); 
        m_lastAddGemCount = 0;
        m_warningAddGemTimes = 0;
        m_misdiagnosisRateFactor = 0;
    }
}
