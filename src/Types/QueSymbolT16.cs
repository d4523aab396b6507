/*
 * Enumerates symbol codes as ushort values, the type of the smbl field in the native point record.
 * The codes fall in separate blocks: 0 to 37, 150 to 193, a 7680 to 8191 range bounded by two
 * markers, 8192 to 8357, and 16384 to 16402, with gaps inside and between them. A ushort read from
 * native memory can land in a gap, so a cast to this enum may hold a value with no named member,
 * which Enum.IsDefined reports as false. SYM_INVALID uses the largest ushort, 65535.
 */
namespace QueAPI_Managed.Types
{
    /// <summary>
    /// The enum is backed by ushort, so every member must fit 0 to 65535; a constant above that
    /// does not compile.
    /// </summary>
    public enum QueSymbolT16 : ushort
    {
        
        /// <summary>
        /// Members 0 through 37 are contiguous; the next defined code after SYM_RBCN is 150, so 38
        /// to 149 have no names.
        /// </summary>
        SYM_ANCHOR = 0,
        
        SYM_BELL = 1,
        
        SYM_DIAMOND_GRN = 2,
        
        SYM_DIAMOND_RED = 3,
        
        SYM_DIVE1 = 4,
        
        SYM_DIVE2 = 5,
        
        SYM_DOLLAR = 6,
        
        SYM_FISH = 7,
        
        SYM_FUEL = 8,
        
        SYM_HORN = 9,
        
        SYM_HOUSE = 10,
        
        SYM_KNIFE = 11,
        
        SYM_LIGHT = 12,
        
        SYM_MUG = 13,
        
        SYM_SKULL = 14,
        
        SYM_SQUARE_GRN = 15,
        
        SYM_SQUARE_RED = 16,
        
        SYM_WBUOY = 17,
        
        SYM_WPT_DOT = 18,
        
        SYM_WRECK = 19,
        
        SYM_NULL = 20,
        
        SYM_MOB = 21,
        
        /// <summary>
        /// The SYM_BUOY_ members occupy 22 through 35 in a single contiguous run.
        /// </summary>
        SYM_BUOY_AMBR = 22,
        
        SYM_BUOY_BLCK = 23,
        
        SYM_BUOY_BLUE = 24,
        
        SYM_BUOY_GRN = 25,
        
        SYM_BUOY_GRN_RED = 26,
        
        SYM_BUOY_GRN_WHT = 27,
        
        SYM_BUOY_ORNG = 28,
        
        SYM_BUOY_RED = 29,
        
        SYM_BUOY_RED_GRN = 30,
        
        SYM_BUOY_RED_WHT = 31,
        
        SYM_BUOY_VIOLET = 32,
        
        SYM_BUOY_WHT = 33,
        
        SYM_BUOY_WHT_GRN = 34,
        
        SYM_BUOY_WHT_RED = 35,
        
        SYM_DOT = 36,
        
        SYM_RBCN = 37,
        
        /// <summary>
        /// Second block: 150 through 193 with no gaps, ending at SYM_STUMP.
        /// </summary>
        SYM_BOAT_RAMP = 150,
        
        SYM_CAMP = 151,
        
        SYM_RESTROOMS = 152,
        
        SYM_SHOWERS = 153,
        
        SYM_DRINKING_WTR = 154,
        
        SYM_PHONE = 155,
        
        SYM_1ST_AID = 156,
        
        SYM_INFO = 157,
        
        SYM_PARKING = 158,
        
        SYM_PARK = 159,
        
        SYM_PICNIC = 160,
        
        SYM_SCENIC = 161,
        
        SYM_SKIING = 162,
        
        SYM_SWIMMING = 163,
        
        SYM_DAM = 164,
        
        SYM_CONTROLLED = 165,
        
        SYM_DANGER = 166,
        
        SYM_RESTRICTED = 167,
        
        /// <summary>
        /// SYM_NULL (20) and SYM_NULL_2 (168) are distinct codes, so a comparison against one does
        /// not match the other.
        /// </summary>
        SYM_NULL_2 = 168,
        
        SYM_BALL = 169,
        
        SYM_CAR = 170,
        
        SYM_DEER = 171,
        
        SYM_SHPNG_CART = 172,
        
        SYM_LODGING = 173,
        
        SYM_MINE = 174,
        
        SYM_TRAIL_HEAD = 175,
        
        SYM_TRUCK_STOP = 176,
        
        SYM_USER_EXIT = 177,
        
        SYM_FLAG = 178,
        
        SYM_CIRCLE_X = 179,
        
        SYM_OPEN_24HR = 180,
        
        SYM_FHS_FACILITY = 181,
        
        SYM_BOT_COND = 182,
        
        SYM_TIDE_PRED_STN = 183,
        
        SYM_ANCHOR_PROHIB = 184,
        
        SYM_BEACON = 185,
        
        SYM_COAST_GUARD = 186,
        
        SYM_REEF = 187,
        
        SYM_WEEDBED = 188,
        
        SYM_DROPOFF = 189,
        
        SYM_DOCK = 190,
        
        SYM_MARINA = 191,
        
        SYM_BAIT_TACKLE = 192,
        
        SYM_STUMP = 193,
        
        /// <summary>
        /// SYM_FRST_USER_WSYM and SYM_LAST_USER_WSYM mark the ends of an inclusive range with no
        /// members between them; it spans 8191 - 7680 + 1 = 512 codes, and a test such as v &gt;=
        /// 7680 &amp;&amp; v &lt;= 8191 covers it.
        /// </summary>
        SYM_FRST_USER_WSYM = 7680,
        
        SYM_LAST_USER_WSYM = 8191,
        
        /// <summary>
        /// The third block starts at 8192, directly after SYM_LAST_USER_WSYM, and runs to 8357 with
        /// three two-value holes: 8224 to 8225, 8297 to 8298 and 8306 to 8307.
        /// </summary>
        SYM_IS_HWY = 8192,
        
        SYM_US_HWY = 8193,
        
        SYM_ST_HWY = 8194,
        
        SYM_MI_MRKR = 8195,
        
        SYM_TRCBCK = 8196,
        
        SYM_GOLF = 8197,
        
        /// <summary>
        /// SYM_SML_CTY, SYM_MED_CTY and SYM_LRG_CTY take consecutive codes 8198 to 8200, while
        /// SYM_CAP_CTY sits apart at 8203.
        /// </summary>
        SYM_SML_CTY = 8198,
        
        SYM_MED_CTY = 8199,
        
        SYM_LRG_CTY = 8200,
        
        SYM_FREEWAY = 8201,
        
        SYM_NTL_HWY = 8202,
        
        SYM_CAP_CTY = 8203,
        
        SYM_AMUSE_PK = 8204,
        
        SYM_BOWLING = 8205,
        
        SYM_CAR_RENTAL = 8206,
        
        SYM_CAR_REPAIR = 8207,
        
        SYM_FASTFOOD = 8208,
        
        SYM_FITNESS = 8209,
        
        SYM_MOVIE = 8210,
        
        SYM_MUSEUM = 8211,
        
        SYM_PHARMACY = 8212,
        
        SYM_PIZZA = 8213,
        
        SYM_POST_OFC = 8214,
        
        SYM_RV_PARK = 8215,
        
        SYM_SCHOOL = 8216,
        
        SYM_STADIUM = 8217,
        
        SYM_STORE = 8218,
        
        SYM_ZOO = 8219,
        
        SYM_GAS_PLUS = 8220,
        
        SYM_FACES = 8221,
        
        SYM_RAMP_INT = 8222,
        
        SYM_ST_INT = 8223,
        
        /// <summary>
        /// 8224 and 8225 are skipped, so SYM_ST_INT (8223) and SYM_WEIGH_STTN (8226) are not
        /// adjacent codes.
        /// </summary>
        SYM_WEIGH_STTN = 8226,
        
        SYM_TOLL_BOOTH = 8227,
        
        SYM_ELEV_PT = 8228,
        
        SYM_EX_NO_SRVC = 8229,
        
        SYM_GEO_PLACE_MM = 8230,
        
        SYM_GEO_PLACE_WTR = 8231,
        
        SYM_GEO_PLACE_LND = 8232,
        
        SYM_BRIDGE = 8233,
        
        SYM_BUILDING = 8234,
        
        SYM_CEMETERY = 8235,
        
        SYM_CHURCH = 8236,
        
        SYM_CIVIL = 8237,
        
        SYM_CROSSING = 8238,
        
        SYM_HIST_TOWN = 8239,
        
        SYM_LEVEE = 8240,
        
        SYM_MILITARY = 8241,
        
        SYM_OIL_FIELD = 8242,
        
        SYM_TUNNEL = 8243,
        
        SYM_BEACH = 8244,
        
        SYM_FOREST = 8245,
        
        SYM_SUMMIT = 8246,
        
        SYM_LRG_RAMP_INT = 8247,
        
        SYM_LRG_EX_NO_SRVC = 8248,
        
        SYM_BADGE = 8249,
        
        SYM_CARDS = 8250,
        
        SYM_SNOWSKI = 8251,
        
        SYM_ICESKATE = 8252,
        
        SYM_WRECKER = 8253,
        
        SYM_BORDER = 8254,
        
        SYM_GEOCACHE = 8255,
        
        SYM_GEOCACHE_FND = 8256,
        
        /// <summary>
        /// The SYM_CNTCT_ members run contiguously from 8257 to 8281; the last five, 8277 to 8281,
        /// are named reserved.
        /// </summary>
        SYM_CNTCT_SMILEY = 8257,
        
        SYM_CNTCT_BALL_CAP = 8258,
        
        SYM_CNTCT_BIG_EARS = 8259,
        
        SYM_CNTCT_SPIKE = 8260,
        
        SYM_CNTCT_GOATEE = 8261,
        
        SYM_CNTCT_AFRO = 8262,
        
        SYM_CNTCT_DREADLOCKS = 8263,
        
        SYM_CNTCT_FEMALE1 = 8264,
        
        SYM_CNTCT_FEMALE2 = 8265,
        
        SYM_CNTCT_FEMALE3 = 8266,
        
        SYM_CNTCT_RANGER = 8267,
        
        SYM_CNTCT_KUNG_FU = 8268,
        
        SYM_CNTCT_SUMO = 8269,
        
        SYM_CNTCT_PIRATE = 8270,
        
        SYM_CNTCT_BIKER = 8271,
        
        SYM_CNTCT_ALIEN = 8272,
        
        SYM_CNTCT_BUG = 8273,
        
        SYM_CNTCT_CAT = 8274,
        
        SYM_CNTCT_DOG = 8275,
        
        SYM_CNTCT_PIG = 8276,
        
        SYM_CNTCT_RESERVED1 = 8277,
        
        SYM_CNTCT_RESERVED2 = 8278,
        
        SYM_CNTCT_RESERVED3 = 8279,
        
        SYM_CNTCT_RESERVED4 = 8280,
        
        SYM_CNTCT_RESERVED5 = 8281,
        
        /// <summary>
        /// After the reserved contact codes, SYM_HYDRANT resumes at 8282 with no gap.
        /// </summary>
        SYM_HYDRANT = 8282,
        
        SYM_VOICE_REC = 8283,
        
        SYM_BLUE_FLAG = 8284,
        
        SYM_GREEN_FLAG = 8285,
        
        SYM_RED_FLAG = 8286,
        
        SYM_BLUE_PIN = 8287,
        
        SYM_GREEN_PIN = 8288,
        
        SYM_RED_PIN = 8289,
        
        SYM_BLUE_BLOCK = 8290,
        
        SYM_GREEN_BLOCK = 8291,
        
        SYM_RED_BLOCK = 8292,
        
        SYM_BIKE_TRAIL = 8293,
        
        SYM_RED_CIRCLE = 8294,
        
        SYM_GREEN_CIRCLE = 8295,
        
        SYM_BLUE_CIRCLE = 8296,
        
        /// <summary>
        /// 8297 and 8298 have no members, so SYM_BLUE_DIAMOND follows SYM_BLUE_CIRCLE (8296) after
        /// a gap.
        /// </summary>
        SYM_BLUE_DIAMOND = 8299,
        
        SYM_RED_OVAL = 8300,
        
        SYM_GREEN_OVAL = 8301,
        
        SYM_BLUE_OVAL = 8302,
        
        SYM_RED_RECT = 8303,
        
        SYM_GREEN_RECT = 8304,
        
        SYM_BLUE_RECT = 8305,
        
        /// <summary>
        /// 8306 and 8307 have no members between SYM_BLUE_RECT and SYM_BLUE_SQUARE.
        /// </summary>
        SYM_BLUE_SQUARE = 8308,
        
        /// <summary>
        /// Letter codes come in runs of four per color, A to D: red from 8309, green from 8313,
        /// blue from 8317, so SYM_BLUE_A + 2 = 8319 = SYM_BLUE_C.
        /// </summary>
        SYM_RED_A = 8309,
        
        SYM_RED_B = 8310,
        
        SYM_RED_C = 8311,
        
        SYM_RED_D = 8312,
        
        SYM_GREEN_A = 8313,
        
        SYM_GREEN_B = 8314,
        
        SYM_GREEN_C = 8315,
        
        SYM_GREEN_D = 8316,
        
        SYM_BLUE_A = 8317,
        
        SYM_BLUE_B = 8318,
        
        SYM_BLUE_C = 8319,
        
        SYM_BLUE_D = 8320,
        
        /// <summary>
        /// Digit codes come in runs of ten per color in order 0 to 9, so digit d maps to SYM_RED_0
        /// + d; for example SYM_GREEN_0 (8331) + 7 = 8338 = SYM_GREEN_7, and blue starts at 8341.
        /// </summary>
        SYM_RED_0 = 8321,
        
        SYM_RED_1 = 8322,
        
        SYM_RED_2 = 8323,
        
        SYM_RED_3 = 8324,
        
        SYM_RED_4 = 8325,
        
        SYM_RED_5 = 8326,
        
        SYM_RED_6 = 8327,
        
        SYM_RED_7 = 8328,
        
        SYM_RED_8 = 8329,
        
        SYM_RED_9 = 8330,
        
        SYM_GREEN_0 = 8331,
        
        SYM_GREEN_1 = 8332,
        
        SYM_GREEN_2 = 8333,
        
        SYM_GREEN_3 = 8334,
        
        SYM_GREEN_4 = 8335,
        
        SYM_GREEN_5 = 8336,
        
        SYM_GREEN_6 = 8337,
        
        SYM_GREEN_7 = 8338,
        
        SYM_GREEN_8 = 8339,
        
        SYM_GREEN_9 = 8340,
        
        SYM_BLUE_0 = 8341,
        
        SYM_BLUE_1 = 8342,
        
        SYM_BLUE_2 = 8343,
        
        SYM_BLUE_3 = 8344,
        
        SYM_BLUE_4 = 8345,
        
        SYM_BLUE_5 = 8346,
        
        SYM_BLUE_6 = 8347,
        
        SYM_BLUE_7 = 8348,
        
        SYM_BLUE_8 = 8349,
        
        SYM_BLUE_9 = 8350,
        
        /// <summary>
        /// After the blue digits end at 8350, the block continues contiguously to SYM_WINE at 8357,
        /// the highest code below 16384.
        /// </summary>
        SYM_BLUE_TRIANGLE = 8351,
        
        SYM_GREEN_TRIANGLE = 8352,
        
        SYM_RED_TRIANGLE = 8353,
        
        SYM_LIBRARY = 8354,
        
        SYM_BUS = 8355,
        
        SYM_CITY_HALL = 8356,
        
        SYM_WINE = 8357,
        
        /// <summary>
        /// Fourth block: 16384 through 16402, contiguous, with nothing defined between 8358 and
        /// 16383.
        /// </summary>
        SYM_AIRPORT = 16384,
        
        SYM_INT = 16385,
        
        SYM_NDB = 16386,
        
        SYM_VOR = 16387,
        
        SYM_HELIPORT = 16388,
        
        SYM_PRIVATE = 16389,
        
        SYM_SOFT_FLD = 16390,
        
        SYM_TALL_TOWER = 16391,
        
        SYM_SHORT_TOWER = 16392,
        
        SYM_GLIDER = 16393,
        
        SYM_ULTRALIGHT = 16394,
        
        SYM_PARACHUTE = 16395,
        
        SYM_VORTAC = 16396,
        
        SYM_VORDME = 16397,
        
        SYM_FAF = 16398,
        
        SYM_LOM = 16399,
        
        SYM_MAP = 16400,
        
        SYM_TACAN = 16401,
        
        SYM_SEAPLANE = 16402,
        
        /// <summary>
        /// 65535 is ushort.MaxValue, the largest code the 16-bit field can hold; no other member
        /// lies between 16403 and it.
        /// </summary>
        SYM_INVALID = 65535,
    }
}
