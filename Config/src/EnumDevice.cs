namespace Config
{
    //返回码总结
    public enum enum_code_cmd
    {
        ER_NONE = 0,            //null of error code
        ER_CFG_FILE = -1,       //fail of  Config file
        ER_CFG_DATA = -2,       //need remove conectting wire first 
        ER_NO_NFC_PORT = -3,    //no NFC port
        WAIT_NTAG = -4,
        ER_WR_NTAG = -5,
        OK_WR_NTAG = -6,     // last success sent collection  

        OP_END = -7,

        ER_Differentmodel = -8,//nfc中的数据和输入数据中的模式不一样，例如：数据为Dali，但你要加载为amp或者DMX             
        ER_LossingData = -9,// nfc 写入数据丢失
        ER_Id_wrong = -10,//nfc中数据和配置数据中的产品id不一致，这种情况必须是不同的产品，才会加载不同的数据
        ER_READ_FAIL = -11,
        ER_NOMAP = -12,
        ER_NOMODEL = -13

    };
    /// <summary>
    /// These codes are positive and do not overlap enum_code_cmd, which is negative, so the two
    /// kinds of code can pass through one int without being confused.
    /// </summary>
    public enum enum_code_xml
    {
        ER_NONE = 0,            //null of error code
        ER_XML_FILE = 101,
        ER_GEN_CFG = 102,

        ER_INVALD_DIR = 105,

        ER_LOW_CURR = 203,
        ER_High_CURR = 204,
        ER_NA_AMP = 205,
        ER_NA_ZEROTENV = 206,
        ER_NA_BiPower = 207,
        ER_NA_CLO = 208
    };

    /// <summary>
    /// This is a pool of unrelated constants, not one set of choices. Many members share a value,
    /// for example CODE_INFO, UPDATE_OTP_DRV and ERASE_BRIVOVIK_DATA are all 1. A switch cannot have
    /// two cases with the same value, and Enum.ToString may return any of the names for a shared
    /// value. Always cast a member to the type you need and compare it only with members of its own
    /// group.
    /// </summary>
    public enum enum_const : ulong
    {
        UI_VER = 0x48,
        CODE_INFO = 0x1,
        CODE_SW = 0x2,
        CODE_MODEL = 0x3,
        CODE_PART = 0x4,
        CODE_LOG = 0x5,

        /// <summary>
        /// The UPDATE_* codes run without gaps from 0x1 to 0x19. Keep them unique, because each one
        /// selects a separate update step.
        /// </summary>
        UPDATE_OTP_DRV = 0x1,
        UPDATE_OTP_LAMPS = 0x2,
        UPDATE_CV = 0x3,
        UPDATE_NB = 0x4,
        UPDATE_DIMMING = 0x5,
        UPDATE_TIMING = 0x6,
        UPDATE_LAC = 0x7,
        UPDATE_DALI = 0x8,
        UPDATE_DMX = 0x9,
        UPDATE_SET_PARA = 0xa,
        UPDATE_SET_RATIO = 0xb,
        UPDATE_RESET_DATA = 0xc,

        UPDATE_SET_MODE = 0xd,
        UPDATE_NFC = 0xe,

        UPDATE_ADJ_IM = 0x0f,
        UPDATE_ADJ_VM = 0x10,
        UPDATE_ADJ_PWM = 0x11,
        UPDATE_ADJ_PI = 0x12,
        UPDATE_ADJ_PF = 0x13,
        UPDATE_ADJ_VI = 0x14,

        UPDATE_SET_END = 0x15,
        UPDATE_INPUT = 0x16,

        UPDATE_DC_PWM = 0x17,
        UPDATE_ADJ_EFF = 0x18,
        UPDATE_CONTROL_PHASE = 0x19,

        TIMING_LEN_MAX = 8,
        TIMING_ID_START = 1,

        MAX_NUM_TL = 24,

        REPEAT_READ_PERIOD = 30,
        READ_ALL = 31,
        READ_NO_RATIO = 32,
        /// <summary>
        /// The ERASE_* values are single bits, from 0x01 to 0x10, so they can be joined with | into
        /// one request. SET_BRIVOVIK_MODE and EXIT_BRIVOVIK_MODE use the next two bits, 0x40 and
        /// 0x80. Do not give a new flag a bit that is already taken.
        /// </summary>
        ERASE_BRIVOVIK_DATA = 0x01,
        ERASE_USER_DATA = 0x02,
        ERASE_BLACK_DATA = 0x04,
        ERASE_DALI_BANK = 0x08,
        ERASE_DALI_DATA = 0x10,

        SET_BRIVOVIK_MODE = 0x40,
        EXIT_BRIVOVIK_MODE = 0x80,
        /// <summary>
        /// MASK_PORT keeps only the low byte. SET_LIFE_MODE, at 0x100, is the first bit above it,
        /// so masking a value with MASK_PORT drops that flag.
        /// </summary>
        MASK_PORT = 0xff,
        SET_LIFE_MODE = 0x100,

        RESET_PASSWORD = 42330,
        MADC_PASSWORD = 23205,

        /// <summary>
        /// The test-software pair and the production-line pair use the same two ports with receive
        /// and transmit swapped: ATES reads 6000 and writes 6001, and ATEC does the opposite. This
        /// way each side reads what the other writes. Change all four together.
        /// </summary>
        PORT_RX_ATES = 6000,      // test software    - read
        PORT_TX_ATES = 6001,      //                  - write
        PORT_RX_ATEC = 6001,      // production line  - read
        PORT_TX_ATEC = 6000,      //                  - write

        LEN_REF = 11,
        LEN_REF_METER = 10,
        ADDR_OTPD1 = 0x0A,
        ADDR_OTPD2 = 0x0E,
        ADDR_INPF = 0x0B,
        /// <summary>
        /// This sets how many times a command is sent in total before giving up.
        /// </summary>
        TIMES_RETRY_CMD = 3,    // maybe not make change occurs

        ER_WR = 23201,
        ER_RD = 23202,
        OK_WR = 23203,
        OK_RD = 23204,

        /// <summary>
        /// These two keys must match the values on the device side. Never change them here alone.
        /// </summary>
        NFC_ACCESS_KEY = 2774156647,
        FW_CONFIG_LEN = 16,
        FW_CONFIG_KEY = 2774165385,
        FW_MAX_LEN = 0x40000,
        NFC_ADDR_FFMCS = 13,
        GPO_CONFIG_ADDR = 0,     //0x00

        /// <summary>
        /// A packed number holds its value in the low 13 bits. FLOAT_MASK_VAL, 0x1FFF, equals (1
        /// &lt;&lt; 13) - 1, so it must change whenever FLOAT_NBITS_VAL changes. FLOAT_MASK_UNIT,
        /// 7, covers three bits.
        /// </summary>
        FLOAT_NBITS_VAL = 13,    // number of value
        FLOAT_MASK_UNIT = 7,
        FLOAT_MASK_VAL = 0x1FFF,

        /// <summary>
        /// The MASK_BIT_* values are one bit each, from bit 0 to bit 7 of a single option byte.
        /// Test one with (value &amp; MASK) != 0. MASK_BIT_DIMC uses the same 0 = log, 1 = linear
        /// meaning as enum_dimcurve.
        /// </summary>
        MASK_BIT_DIMC = 1,       //Bit0, DIM curve {0:Log, 1:Lin}
        MASK_BIT_COC = 2,        //Bit1,Cut off curent{0:10V/0V,1:10V/IADJ}
        MASK_BIT_OTPD = 4,     //Bit2, Driver OTP action {0:Latch, 1:Re-start.}
        MASK_BIT_OTPL = 8,     //Bit3, Load OTP action {0:Latch, 1:Re-start.}
        MASK_BIT_NPOL = 0x10,  //Bit4, Power On Level{0:last value, 1:fixed Power on Level for Bi-Power }
        MASK_BIT_NSFL = 0x20,  //Bit5, System Fail Level    {0:NO  action, 1:SYSTEM Fail for Bi-Power}
        MASK_BIT_BPON = 0x40,  //Both NPOL and NSFL use 100% or 50% amplitude for Bi-Power 
        //{0: Use 50% amplitude for Bi-Power , 1:Use 100% amplitude for Bi-Power .

        MASK_BIT_ADP = 0x80,    //Bit7, ADP  {0:ADC for thermal protection, 1:ADP for thermal protection.}

        /// <summary>
        /// The DALI and DMX adapters share one vendor ID and differ only by product ID, so both IDs
        /// are needed to tell them apart.
        /// </summary>
        DALI_HID_PID = 0x0802,  // 2050 - DALI
        DMX_HID_PID = 0x0803,  // 2051 - DMX
        DALI_HID_VID = 0x04CC,
        DMX_HID_VID = 0x04CC,

        DLFW_DRV = 1229,
        DLFW_NFC = 1230
    }
    /// <summary>
    /// A frame starts with 0x3A, which is ':' in ASCII, and ends with 0x0D 0x0A, which is CR then
    /// LF, in that order. The names carry the order, END1 before END2.
    /// </summary>
    public enum enum_frame : byte
    {
        FRAME_END2_0A = 0x0a,
        FRAME_END1_0D = 0x0d,
        FRAME_HEAD_3A = 0x3a
    }
    /// <summary>
    /// The byte values in this enum are not all unique. CMD_NFC_RD2_A5 and CMD_DALI_A5 are both
    /// 0xA5, so a switch over received bytes can only list one of them. CMD_READ_3A has the same
    /// value as FRAME_HEAD_3A, so a command byte must be read by its position in the frame, not by
    /// searching for 0x3A. In most pairs the reply command is the request value plus one, for
    /// example 0x3A is answered by 0x3B.
    /// </summary>
    public enum enum_cmd1 : byte
    {
        CMD_READ_TYPE_35 = 0x35,//53
        CMD_TYPE_ACK_36 = 0x36, //54
        CMD_READ_3A = 0x3A,     //58
        CMD_READ_ACK_3B = 0x3B, //59
        CMD_DIM_3C = 0x3C,      //60
        CMD_DIM_ACK_3D = 0x3D,  //61
        CMD_ACK_OK_55 = 0x55,   //85
        CMD_BRIVOVIK_WR_A0 = 0xA0,  //160
        CMD_BRIVOVIK_WR_ACK_A1 = 0xA1,  //161
        CMD_BRIVOVIK_RD_A2 = 0xA2,  //162
        CMD_BRIVOVIK_RD_ACK_A3 = 0xA3,  //163
        CMD_NFC_RD_A4 = 0xA4,       //164
        CMD_NFC_RD2_A5 = 0xA5,      //165
        CMD_DALI_A5 = 0xA5,         //165
        CMD_DALI_ACK_A6 = 0xA6,     //166
        CMD_WR_NFC_A7 = 0xA7,       //167
        CMD_WR_NFC_ACK_A8 = 0xA8,   //168
        CMD_RD_NFC_A9 = 0xA9,       //169
        CMD_RD_NFC_ACK_AA = 0xAA,   //170
        CMD_NFC_PWM_AB = 0xAB      //171
    }
    /// <summary>
    /// A sub-command byte means something only together with the enum_cmd1 byte that comes before
    /// it. Many names share a value, for example DIM_OFFSET_00, DRV_OUT_CURRENT_00 and
    /// BRIVOVIK_PARA_00 are all 0. Choose the name that belongs to the command group being sent.
    /// </summary>
    public enum enum_cmd2 : byte
    {
        DIM_OFFSET_00 = 0x00,
        DRV_OUT_CURRENT_00 = 0x00,
        DRV_OUT_VOLTAGE_01 = 0x01,
        DRV_OUT_PWM_RATIO_05 = 0x05,
        DRV_OUT_POWER_06 = 0x06,
        TYPE_OFFSET_0B = 0x0b,
        DRV_USE_LJDL_11 = 0x11,
        DRV_TEMPERATURE_12 = 0x12,
        LAMPS_TEMPERATURE_13 = 0x13,
        DRV_USE_TIME_14 = 0x14,
        DRV_FAULT_15 = 0x15,
        BRIVOVIK_PARA_00 = 0x00,
        BRIVOVIK_RATIO_01 = 0x01,
        BRIVOVIK_ADJ_UO_02 = 0x02,
        BRIVOVIK_ADJ_IO_03 = 0x03,
        BRIVOVIK_JIAO_TD_04 = 0x04,
        BRIVOVIK_JIAO_CK_05 = 0x05,
        BRIVOVIK_JIAO_TL_06 = 0x06,
        BRIVOVIK_ADJ_10V_07 = 0x07,
        BRIVOVIK_SIGNAL_DIM_08 = 0x08,
        BRIVOVIK_TIMING_DIM_09 = 0x09,
        BRIVOVIK_LAC_0A = 0x0A,
        BRIVOVIK_OTP_0B = 0x0B,
        BRIVOVIK_OTP_DRV_0C = 0x0C,
        BRIVOVIK_OTP_LAMPS_0D = 0x0D,
        BRIVOVIK_TEST_I_0E = 0x0E,
        BRIVOVIK_RATED_I_0F = 0x0F,
        BRIVOVIK_RESET_DATA_10 = 0x10,
        BRIVOVIK_MADC_11 = 0x11,
        BRIVOVIK_TEST_U_12 = 0x12,
        BRIVOVIK_RATED_U_13 = 0x13,
        BRIVOVIK_IR2K_14 = 0x14,
        BRIVOVIK_UR2K_15 = 0x15,
        BRIVOVIK_NTC_16 = 0x16,
        BRIVOVIK_NFC_17 = 0x17,
        /// <summary>
        /// DALI_RESET_18 sits inside the BRIVOVIK_ numbers at 0x18. If you add an entry, take the
        /// next unused value, 0x28.
        /// </summary>
        DALI_RESET_18 = 0x18,
        BRIVOVIK_PO2PI_19 = 0x19,
        BRIVOVIK_PO2PF_1A = 0x1A,
        BRIVOVIK_ADJ_UI_1B = 0x1B,
        BRIVOVIK_DRV_FW_1C = 0x1C,
        BRIVOVIK_DMX_PARA_1D = 0x1D,
        BRIVOVIK_DMX_UID_1E = 0x1E,
        BRIVOVIK_INPUT_1F = 0x1F,
        BRIVOVIK_CUSTOMIZATION_20 = 0x20,
        BRIVOVIK_LUMINAIRE1_21 = 0x21,
        BRIVOVIK_LUMINAIRE2_22 = 0x22,
        BRIVOVIK_RDM_UID_23 = 0x23,
        BRIVOVIK_EFF_24 = 0x24,
        BRIVOVIK_NFC_BANK205_25 = 0x25,
        BRIVOVIK_NFC_BANK206_26 = 0x26,
        BRIVOVIK_ControlPhase_27 = 0x27,
        /// <summary>
        /// ATE_SET_END_A5 has the value 0xA5, the same as CMD_DALI_A5 in enum_cmd1, but it is a
        /// sub-command, not a command.
        /// </summary>
        ATE_SET_END_A5 = 0xA5,
        NFC_READER_01 = 0x01,
        NFC_NTAG_UID_02 = 0x02,
        NFC_USER_MEMORY_03 = 0x03,
        NFC_FFM_MEMORY_04 = 0x04,
        NFC_SYSTEM_AREA_05 = 0x05,
        NFC_DYNAMIC_REGISTERS_06 = 0x06,

        NFC_WR_PWM_20 = 0x20,
        NFC_RD_PWM_21 = 0x21,
        NFC_WR_Con1_22 = 0x22,
        NFC_WR_Code_23 = 0x23,
        NFC_WR_Code_24 = 0x24,
        NFC_RD_Code_25 = 0x25
    }
    /// <summary>
    /// Each dimming source has its own bit, so a mode is tested with &amp;, not with ==. TIMING_DIM
    /// is added on top of one base source, as the TIMING_* combinations show. For example,
    /// TIMING_DALI is 0x04 | 0x10 = 0x14.
    /// </summary>
    public enum enum_dimtype : int
    {
        SIG_DIM = 0x01, //00000001
        NB_DIM = 0x02, //00000010
        DALI_DIM = 0x04, //00000100
        DMX_DIM = 0x08, //00001000
        TIMING_DIM = 0x10, //00010000 //为1的时候，有定时调光（定时调光不可关，调光模式只包括sig/nb/dali/dmx）
        TIMING_SIG = SIG_DIM | TIMING_DIM,
        TIMING_NB = NB_DIM | TIMING_DIM,
        TIMING_DALI = DALI_DIM | TIMING_DIM,
        TIMING_DMX = DMX_DIM | TIMING_DIM,
        /// <summary>
        /// The AC_DIM and PHASE_DIM bits lie outside the TIMING_* combinations.
        /// </summary>
        AC_DIM = 0x20,//00100000 //当这个为1的时候：调光模式为交流调光                             
        PHASE_DIM = 0x40
    }
    /// <summary>
    /// The order matters: LOGISTIC = 0 and LINEAR = 1 match the MASK_BIT_DIMC bit values.
    /// </summary>
    public enum enum_dimcurve : int
    {
        LOGISTIC,
        LINEAR
    }
    /// <summary>
    /// Each flag is one bit, starting at 0x02, so bit 0 is never used. Join flags with | and test
    /// them with &amp;.
    /// </summary>
    public enum enum_FADE : int
    {
        STA_FADE_DALI = 0x02,
        STA_FADE_DMX = 0x04,
        STA_FADE_NB = 0x08,
        STA_FADE_SIGNAL = 0x10
    }

    /// <summary>
    /// These are discovery flags with one bit per interface, starting at 0x02, just like enum_FADE.
    /// More than one can be set at the same time.
    /// </summary>
    public enum enum_FPS : uint
    {
        FIND_DALI = 0x02,
        FIND_DMX = 0x04,
        FIND_NFC = 0x08,
        FIND_COM = 0x10
    }
    /// <summary>
    /// Each MIN and MAX pair marks an inclusive range, and MIN must stay at or below MAX. The
    /// receive limits are looser than the transmit limits: the break minimum is 44 for receive
    /// against 88 for transmit, and the MAB minimum is 8 against 12. The binary comments must match
    /// the decimal values.
    /// </summary>
    public enum enum_WID_PARA : int
    {
        WID_TX_BREAK_MIN = 88,     // Binary: 0101, 1000
        WID_TX_BREAK_MAX = 176,     // Binary: 1011, 0000
        WID_TX_MAB_MIN = 12,     // Binary: 0000, 1100
        WID_TX_MAB_MAX = 88,     // Binary: 0101, 1000
        WID_TX_RATE_MIN = 1,      // Binary: 0000, 0001
        WID_TX_RATE_MAX = 40,     // Binary: 0010, 1000

        WID_RX_BREAK_MIN = 44,     // Binary: 0010, 1100
        WID_RX_BREAK_MAX = 176,     // Binary: 1011, 0000
        WID_RX_MAB_MIN = 8,      // Binary: 0000, 1000
        WID_RX_MAB_MAX = 88,     // Binary: 0101, 1000

    }
    /// <summary>
    /// Each status is one bit, from 0x01 to 0x2000. The set spans bits 0 to 13, so a status word
    /// needs more than 8 bits.
    /// </summary>
    public enum enum_dmxFlag : ulong
    {
        newPowerOnCheck = 0x01,

        lampOn = 0x02,
        bstartup = 0x04,
        lampFailure = 0x08,
        shortCircuit = 0x10,
        openCircuit = 0x20,
        bdmxlost = 0x40,
        bfade = 0x80,

        rdm_muted = 0x100,
        identification = 0x200,

        powerOnSelfTest1 = 0x400,

        broadcast = 0x800,
        ownuid = 0x1000,

        bcheckPreset = 0x2000
    }
    /// <summary>
    /// The indices are contiguous from 0 to 6. Used as positions, they need seven slots, and adding
    /// a value changes that count.
    /// </summary>
    public enum enum_input : int
    {
        INDEX_LOW_INPUT = 0,    //[Table121] Input value of Low Power
        INDEX_OFF_INPUT = 1,    //[Table11] Input voltage for fully OFF
        INDEX_OFF_OUTPUT = 2,    //[Table11] Output voltage for fully OFF
        INDEX_START_INPUT = 3,    //[Table11] Input voltage for Start up
        INDEX_START_OUTPUT = 4,    //[Table11] Output voltage for Start up
        INDEX_RATED_INPUT = 5,     //[Table12] Input value of Rated Power
        INDEX_HIGH_INPUT = 6     //[Table12] Input value of Higt Power
    }
    /// <summary>
    /// The values come only from declaration order, starting at 0. The comment on each member gives
    /// its number. Inserting, removing or reordering a member shifts every value after it. Commands
    /// from 256 upward do not fit in one byte.
    /// </summary>
    internal enum dali_cmd_number
    {
        DALI_CMD_OFF, /* Arc power control command wit 0 */
        DALI_CMD_UP, /* Arc power control command wit 1 */
        DALI_CMD_DOWN, /* Arc power control command wit 2 */
        DALI_CMD_STEP_UP, /* Arc power control command wit 3 */
        DALI_CMD_STEP_DOWN, /* Arc power control command wit 4 */
        DALI_CMD_RECALL_MAX_LEVEL, /* Arc power control command wit 5 */
        DALI_CMD_RECALL_MIN_LEVEL, /* Arc power control command wit 6 */
        DALI_CMD_STEP_DOWN_AND_OFF, /* Arc power control command wit 7 */
        DALI_CMD_ON_AND_STEP_UP, /* Arc power control command wit 8 */
        DALI_CMD_ENABLE_DAPC_SEQUENCE, /* Arc power control command wit 9 */
        DALI_CMD_RESERVED_10, /* Arc power control command wit 10 */
        DALI_CMD_RESERVED_11, /* Arc power control command wit 11 */
        DALI_CMD_RESERVED_12, /* Arc power control command wit 12 */
        DALI_CMD_RESERVED_13, /* Arc power control command wit 13 */
        DALI_CMD_RESERVED_14, /* Arc power control command wit 14 */
        DALI_CMD_RESERVED_15, /* Arc power control command wit 15 */
        DALI_CMD_GO_TO_SCENE_0, /* Arc power control command wit 16 */
        DALI_CMD_GO_TO_SCENE_1, /* Arc power control command wit 17 */
        DALI_CMD_GO_TO_SCENE_2, /* Arc power control command wit 18 */
        DALI_CMD_GO_TO_SCENE_3, /* Arc power control command wit 19 */
        DALI_CMD_GO_TO_SCENE_4, /* Arc power control command wit 20 */
        DALI_CMD_GO_TO_SCENE_5, /* Arc power control command wit 21 */
        DALI_CMD_GO_TO_SCENE_6, /* Arc power control command wit 22 */
        DALI_CMD_GO_TO_SCENE_7, /* Arc power control command wit 23 */
        DALI_CMD_GO_TO_SCENE_8, /* Arc power control command wit 24 */
        DALI_CMD_GO_TO_SCENE_9, /* Arc power control command wit 25 */
        DALI_CMD_GO_TO_SCENE_10, /* Arc power control command wit 26 */
        DALI_CMD_GO_TO_SCENE_11, /* Arc power control command wit 27 */
        DALI_CMD_GO_TO_SCENE_12, /* Arc power control command wit 28 */
        DALI_CMD_GO_TO_SCENE_13, /* Arc power control command wit 29 */
        DALI_CMD_GO_TO_SCENE_14, /* Arc power control command wit 30 */
        DALI_CMD_GO_TO_SCENE_15, /* Arc power control command wit 31 */
        DALI_CMD_RESET, /* Arc power control command wit 32 */
        DALI_CMD_STORE_ACTUAL_LEVEL_IN_THE_DTR, /* Arc power control command wit 33 */
        DALI_CMD_RESERVED_34, /* Arc power control command wit 34 */
        DALI_CMD_RESERVED_35, /* Arc power control command wit 35 */
        DALI_CMD_RESERVED_36, /* Arc power control command wit 36 */
        DALI_CMD_RESERVED_37, /* Arc power control command wit 37 */
        DALI_CMD_RESERVED_38, /* Arc power control command wit 38 */
        DALI_CMD_RESERVED_39, /* Arc power control command wit 39 */
        DALI_CMD_RESERVED_40, /* Arc power control command wit 40 */
        DALI_CMD_RESERVED_41, /* Arc power control command wit 41 */
        DALI_CMD_STORE_THE_DTR_AS_MAX_LEVEL, /* Arc power control command wit 42 */
        DALI_CMD_STORE_THE_DTR_AS_MIN_LEVEL, /* Arc power control command wit 43 */
        DALI_CMD_STORE_THE_DTR_AS_SYSTEM_FAILURE_LEVEL, /* Arc power control command wit 44 */
        DALI_CMD_STORE_THE_DTR_AS_POWER_ON_LEVEL, /* Arc power control command wit 45 */
        DALI_CMD_STORE_THE_DTR_AS_FADE_TIME, /* Arc power control command wit 46 */
        DALI_CMD_STORE_THE_DTR_AS_FADE_RATE, /* Arc power control command wit 47 */
        DALI_CMD_RESERVED_48, /* Arc power control command wit 48 */
        DALI_CMD_RESERVED_49, /* Arc power control command wit 49 */
        DALI_CMD_RESERVED_50, /* Arc power control command wit 50 */
        DALI_CMD_RESERVED_51, /* Arc power control command wit 51 */
        DALI_CMD_RESERVED_52, /* Arc power control command wit 52 */
        DALI_CMD_RESERVED_53, /* Arc power control command wit 53 */
        DALI_CMD_RESERVED_54, /* Arc power control command wit 54 */
        DALI_CMD_RESERVED_55, /* Arc power control command wit 55 */
        DALI_CMD_RESERVED_56, /* Arc power control command wit 56 */
        DALI_CMD_RESERVED_57, /* Arc power control command wit 57 */
        DALI_CMD_RESERVED_58, /* Arc power control command wit 58 */
        DALI_CMD_RESERVED_59, /* Arc power control command wit 59 */
        DALI_CMD_RESERVED_60, /* Arc power control command wit 60 */
        DALI_CMD_RESERVED_61, /* Arc power control command wit 61 */
        DALI_CMD_RESERVED_62, /* Arc power control command wit 62 */
        DALI_CMD_RESERVED_63, /* Arc power control command wit 63 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_0, /* Arc power control command wit 64 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_1, /* Arc power control command wit 65 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_2, /* Arc power control command wit 66 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_3, /* Arc power control command wit 67 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_4, /* Arc power control command wit 68 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_5, /* Arc power control command wit 69 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_6, /* Arc power control command wit 70 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_7, /* Arc power control command wit 71 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_8, /* Arc power control command wit 72 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_9, /* Arc power control command wit 73 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_10, /* Arc power control command wit 74 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_11, /* Arc power control command wit 75 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_12, /* Arc power control command wit 76 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_13, /* Arc power control command wit 77 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_14, /* Arc power control command wit 78 */
        DALI_CMD_STORE_THE_DTR_AS_SCENE_15, /* Arc power control command wit 79 */
        DALI_CMD_REMOVE_FROM_SCENE_0, /* Arc power control command wit 80 */
        DALI_CMD_REMOVE_FROM_SCENE_1, /* Arc power control command wit 81 */
        DALI_CMD_REMOVE_FROM_SCENE_2, /* Arc power control command wit 82 */
        DALI_CMD_REMOVE_FROM_SCENE_3, /* Arc power control command wit 83 */
        DALI_CMD_REMOVE_FROM_SCENE_4, /* Arc power control command wit 84 */
        DALI_CMD_REMOVE_FROM_SCENE_5, /* Arc power control command wit 85 */
        DALI_CMD_REMOVE_FROM_SCENE_6, /* Arc power control command wit 86 */
        DALI_CMD_REMOVE_FROM_SCENE_7, /* Arc power control command wit 87 */
        DALI_CMD_REMOVE_FROM_SCENE_8, /* Arc power control command wit 88 */
        DALI_CMD_REMOVE_FROM_SCENE_9, /* Arc power control command wit 89 */
        DALI_CMD_REMOVE_FROM_SCENE_10, /* Arc power control command wit 90 */
        DALI_CMD_REMOVE_FROM_SCENE_11, /* Arc power control command wit 91 */
        DALI_CMD_REMOVE_FROM_SCENE_12, /* Arc power control command wit 92 */
        DALI_CMD_REMOVE_FROM_SCENE_13, /* Arc power control command wit 93 */
        DALI_CMD_REMOVE_FROM_SCENE_14, /* Arc power control command wit 94 */
        DALI_CMD_REMOVE_FROM_SCENE_15, /* Arc power control command wit 95 */
        DALI_CMD_ADD_TO_GROUP_0, /* Arc power control command wit 96 */
        DALI_CMD_ADD_TO_GROUP_1, /* Arc power control command wit 97 */
        DALI_CMD_ADD_TO_GROUP_2, /* Arc power control command wit 98 */
        DALI_CMD_ADD_TO_GROUP_3, /* Arc power control command wit 99 */
        DALI_CMD_ADD_TO_GROUP_4, /* Arc power control command wit 100 */
        DALI_CMD_ADD_TO_GROUP_5, /* Arc power control command wit 101 */
        DALI_CMD_ADD_TO_GROUP_6, /* Arc power control command wit 102 */
        DALI_CMD_ADD_TO_GROUP_7, /* Arc power control command wit 103 */
        DALI_CMD_ADD_TO_GROUP_8, /* Arc power control command wit 104 */
        DALI_CMD_ADD_TO_GROUP_9, /* Arc power control command wit 105 */
        DALI_CMD_ADD_TO_GROUP_10, /* Arc power control command wit 106 */
        DALI_CMD_ADD_TO_GROUP_11, /* Arc power control command wit 107 */
        DALI_CMD_ADD_TO_GROUP_12, /* Arc power control command wit 108 */
        DALI_CMD_ADD_TO_GROUP_13, /* Arc power control command wit 109 */
        DALI_CMD_ADD_TO_GROUP_14, /* Arc power control command wit 110 */
        DALI_CMD_ADD_TO_GROUP_15, /* Arc power control command wit 111 */
        DALI_CMD_REMOVE_FROM_GROUP_0, /* Arc power control command wit 112 */
        DALI_CMD_REMOVE_FROM_GROUP_1, /* Arc power control command wit 113 */
        DALI_CMD_REMOVE_FROM_GROUP_2, /* Arc power control command wit 114 */
        DALI_CMD_REMOVE_FROM_GROUP_3, /* Arc power control command wit 115 */
        DALI_CMD_REMOVE_FROM_GROUP_4, /* Arc power control command wit 116 */
        DALI_CMD_REMOVE_FROM_GROUP_5, /* Arc power control command wit 117 */
        DALI_CMD_REMOVE_FROM_GROUP_6, /* Arc power control command wit 118 */
        DALI_CMD_REMOVE_FROM_GROUP_7, /* Arc power control command wit 119 */
        DALI_CMD_REMOVE_FROM_GROUP_8, /* Arc power control command wit 120 */
        DALI_CMD_REMOVE_FROM_GROUP_9, /* Arc power control command wit 121 */
        DALI_CMD_REMOVE_FROM_GROUP_10, /* Arc power control command wit 122 */
        DALI_CMD_REMOVE_FROM_GROUP_11, /* Arc power control command wit 123 */
        DALI_CMD_REMOVE_FROM_GROUP_12, /* Arc power control command wit 124 */
        DALI_CMD_REMOVE_FROM_GROUP_13, /* Arc power control command wit 125 */
        DALI_CMD_REMOVE_FROM_GROUP_14, /* Arc power control command wit 126 */
        DALI_CMD_REMOVE_FROM_GROUP_15, /* Arc power control command wit 127 */
        DALI_CMD_STORE_DTR_AS_SHORT_ADDRESS, /* Arc power control command wit 128 */
        DALI_CMD_ENABLE_WRITE_MEMORY, /* Arc power control command wit 129 */
        DALI_CMD_RESERVED_130, /* Arc power control command wit 130 */
        DALI_CMD_RESERVED_131, /* Arc power control command wit 131 */
        DALI_CMD_RESERVED_132, /* Arc power control command wit 132 */
        DALI_CMD_RESERVED_133, /* Arc power control command wit 133 */
        DALI_CMD_RESERVED_134, /* Arc power control command wit 134 */
        DALI_CMD_RESERVED_135, /* Arc power control command wit 135 */
        DALI_CMD_RESERVED_136, /* Arc power control command wit 136 */
        DALI_CMD_RESERVED_137, /* Arc power control command wit 137 */
        DALI_CMD_RESERVED_138, /* Arc power control command wit 138 */
        DALI_CMD_RESERVED_139, /* Arc power control command wit 139 */
        DALI_CMD_RESERVED_140, /* Arc power control command wit 140 */
        DALI_CMD_RESERVED_141, /* Arc power control command wit 141 */
        DALI_CMD_RESERVED_142, /* Arc power control command wit 142 */
        DALI_CMD_RESERVED_143, /* Arc power control command wit 143 */
        DALI_CMD_QUERY_STATUS, /* Arc power control command wit 144 */
        DALI_CMD_QUERY_CONTROL_GEAR, /* Arc power control command wit 145 */
        DALI_CMD_QUERY_LAMP_FAILURE, /* Arc power control command wit 146 */
        DALI_CMD_QUERY_LAMP_POWER_ON, /* Arc power control command wit 147 */
        DALI_CMD_QUERY_LIMIT_ERROR, /* Arc power control command wit 148 */
        DALI_CMD_QUERY_RESET_STATE, /* Arc power control command wit 149 */
        DALI_CMD_QUERY_MISSING_SHORT_ADDRESS, /* Arc power control command wit 150 */
        DALI_CMD_QUERY_VERSION_NUMBER, /* Arc power control command wit 151 */
        DALI_CMD_QUERY_CONTENT_DTR, /* Arc power control command wit 152 */
        DALI_CMD_QUERY_DEVICE_TYPE, /* Arc power control command wit 153 */
        DALI_CMD_QUERY_PHYSICAL_MINIMUM_LEVEL, /* Arc power control command wit 154 */
        DALI_CMD_QUERY_POWER_FAILURE, /* Arc power control command wit 155 */
        DALI_CMD_QUERY_CONTENT_DTR1, /* Arc power control command wit 156 */
        DALI_CMD_QUERY_CONTENT_DTR2, /* Arc power control command wit 157 */
        DALI_CMD_RESERVED_158, /* Arc power control command wit 158 */
        DALI_CMD_RESERVED_159, /* Arc power control command wit 159 */
        DALI_CMD_QUERY_ACTUAL_LEVEL, /* Arc power control command wit 160 */
        DALI_CMD_QUERY_MAX_LEVEL, /* Arc power control command wit 161 */
        DALI_CMD_QUERY_MIN_LEVEL, /* Arc power control command wit 162 */
        DALI_CMD_QUERY_POWER_ON_LEVEL, /* Arc power control command wit 163 */
        DALI_CMD_QUERY_SYSTEM_FAILURE_LEVEL, /* Arc power control command wit 164 */
        DALI_CMD_QUERY_FADE_TIME_FADE_RATE, /* Arc power control command wit 165 */
        DALI_CMD_RESERVED_166, /* Arc power control command wit 166 */
        DALI_CMD_RESERVED_167, /* Arc power control command wit 167 */
        DALI_CMD_RESERVED_168, /* Arc power control command wit 168 */
        DALI_CMD_RESERVED_169, /* Arc power control command wit 169 */
        DALI_CMD_RESERVED_170, /* Arc power control command wit 170 */
        DALI_CMD_RESERVED_171, /* Arc power control command wit 171 */
        DALI_CMD_RESERVED_172, /* Arc power control command wit 172 */
        DALI_CMD_RESERVED_173, /* Arc power control command wit 173 */
        DALI_CMD_RESERVED_174, /* Arc power control command wit 174 */
        DALI_CMD_RESERVED_175, /* Arc power control command wit 175 */
        DALI_CMD_QUERY_SCENE_LEVEL_0, /* Arc power control command wit 176 */
        DALI_CMD_QUERY_SCENE_LEVEL_1, /* Arc power control command wit 177 */
        DALI_CMD_QUERY_SCENE_LEVEL_2, /* Arc power control command wit 178 */
        DALI_CMD_QUERY_SCENE_LEVEL_3, /* Arc power control command wit 179 */
        DALI_CMD_QUERY_SCENE_LEVEL_4, /* Arc power control command wit 180 */
        DALI_CMD_QUERY_SCENE_LEVEL_5, /* Arc power control command wit 181 */
        DALI_CMD_QUERY_SCENE_LEVEL_6, /* Arc power control command wit 182 */
        DALI_CMD_QUERY_SCENE_LEVEL_7, /* Arc power control command wit 183 */
        DALI_CMD_QUERY_SCENE_LEVEL_8, /* Arc power control command wit 184 */
        DALI_CMD_QUERY_SCENE_LEVEL_9, /* Arc power control command wit 185 */
        DALI_CMD_QUERY_SCENE_LEVEL_10, /* Arc power control command wit 186 */
        DALI_CMD_QUERY_SCENE_LEVEL_11, /* Arc power control command wit 187 */
        DALI_CMD_QUERY_SCENE_LEVEL_12, /* Arc power control command wit 188 */
        DALI_CMD_QUERY_SCENE_LEVEL_13, /* Arc power control command wit 189 */
        DALI_CMD_QUERY_SCENE_LEVEL_14, /* Arc power control command wit 190 */
        DALI_CMD_QUERY_SCENE_LEVEL_15, /* Arc power control command wit 191 */
        DALI_CMD_QUERY_GROUPS_0_7, /* Arc power control command wit 192 */
        DALI_CMD_QUERY_GROUPS_8_15, /* Arc power control command wit 193 */
        DALI_CMD_QUERY_RANDOM_ADDRESS_H, /* Arc power control command wit 194 */
        DALI_CMD_QUERY_RANDOM_ADDRESS_M, /* Arc power control command wit 195 */
        DALI_CMD_QUERY_RANDOM_ADDRESS_L, /* Arc power control command wit 196 */
        DALI_CMD_READ_MEMORY_LOCATION, /* Arc power control command wit 197 */
        DALI_CMD_RESERVED_198, /* Arc power control command wit 198 */
        DALI_CMD_RESERVED_199, /* Arc power control command wit 199 */
        DALI_CMD_RESERVED_200, /* Arc power control command wit 200 */
        DALI_CMD_RESERVED_201, /* Arc power control command wit 201 */
        DALI_CMD_RESERVED_202, /* Arc power control command wit 202 */
        DALI_CMD_RESERVED_203, /* Arc power control command wit 203 */
        DALI_CMD_RESERVED_204, /* Arc power control command wit 204 */
        DALI_CMD_RESERVED_205, /* Arc power control command wit 205 */
        DALI_CMD_RESERVED_206, /* Arc power control command wit 206 */
        DALI_CMD_RESERVED_207, /* Arc power control command wit 207 */
        DALI_CMD_RESERVED_208, /* Arc power control command wit 208 */
        DALI_CMD_RESERVED_209, /* Arc power control command wit 209 */
        DALI_CMD_RESERVED_210, /* Arc power control command wit 210 */
        DALI_CMD_RESERVED_211, /* Arc power control command wit 211 */
        DALI_CMD_RESERVED_212, /* Arc power control command wit 212 */
        DALI_CMD_RESERVED_213, /* Arc power control command wit 213 */
        DALI_CMD_RESERVED_214, /* Arc power control command wit 214 */
        DALI_CMD_RESERVED_215, /* Arc power control command wit 215 */
        DALI_CMD_RESERVED_216, /* Arc power control command wit 216 */
        DALI_CMD_RESERVED_217, /* Arc power control command wit 217 */
        DALI_CMD_RESERVED_218, /* Arc power control command wit 218 */
        DALI_CMD_RESERVED_219, /* Arc power control command wit 219 */
        DALI_CMD_RESERVED_220, /* Arc power control command wit 220 */
        DALI_CMD_RESERVED_221, /* Arc power control command wit 221 */
        DALI_CMD_RESERVED_222, /* Arc power control command wit 222 */
        DALI_CMD_RESERVED_223, /* Arc power control command wit 223 */
        DALI_CMD_APP_EXTENDED_224, /* Arc power control command wit 224 */
        DALI_CMD_APP_EXTENDED_225, /* Arc power control command wit 225 */
        DALI_CMD_APP_EXTENDED_226, /* Arc power control command wit 226 */
        DALI_CMD_APP_EXTENDED_227, /* Arc power control command wit 227 */
        DALI_CMD_APP_EXTENDED_228, /* Arc power control command wit 228 */
        DALI_CMD_APP_EXTENDED_229, /* Arc power control command wit 229 */
        DALI_CMD_APP_EXTENDED_230, /* Arc power control command wit 230 */
        DALI_CMD_APP_EXTENDED_231, /* Arc power control command wit 231 */
        DALI_CMD_APP_EXTENDED_232, /* Arc power control command wit 232 */
        DALI_CMD_APP_EXTENDED_233, /* Arc power control command wit 233 */
        DALI_CMD_APP_EXTENDED_234, /* Arc power control command wit 234 */
        DALI_CMD_APP_EXTENDED_235, /* Arc power control command wit 235 */
        DALI_CMD_APP_EXTENDED_236, /* Arc power control command wit 236 */
        DALI_CMD_APP_EXTENDED_237, /* Arc power control command wit 237 */
        DALI_CMD_APP_EXTENDED_238, /* Arc power control command wit 238 */
        DALI_CMD_APP_EXTENDED_239, /* Arc power control command wit 239 */
        DALI_CMD_APP_EXTENDED_240, /* Arc power control command wit 240 */
        DALI_CMD_APP_EXTENDED_241, /* Arc power control command wit 241 */
        DALI_CMD_APP_EXTENDED_242, /* Arc power control command wit 242 */
        DALI_CMD_APP_EXTENDED_243, /* Arc power control command wit 243 */
        DALI_CMD_APP_EXTENDED_244, /* Arc power control command wit 244 */
        DALI_CMD_APP_EXTENDED_245, /* Arc power control command wit 245 */
        DALI_CMD_APP_EXTENDED_246, /* Arc power control command wit 246 */
        DALI_CMD_APP_EXTENDED_247, /* Arc power control command wit 247 */
        DALI_CMD_APP_EXTENDED_248, /* Arc power control command wit 248 */
        DALI_CMD_APP_EXTENDED_249, /* Arc power control command wit 249 */
        DALI_CMD_APP_EXTENDED_250, /* Arc power control command wit 250 */
        DALI_CMD_APP_EXTENDED_251, /* Arc power control command wit 251 */
        DALI_CMD_APP_EXTENDED_252, /* Arc power control command wit 252 */
        DALI_CMD_APP_EXTENDED_253, /* Arc power control command wit 253 */
        DALI_CMD_APP_EXTENDED_254, /* Arc power control command wit 254 */
        DALI_CMD_QUERY_EXTENDED_VERSION_NUM, /* Arc power control command wit 255 */
        /// <summary>
        /// The special commands continue the numbering at 256, just past the 0–255 range of the arc
        /// power commands.
        /// </summary>
        DALI_CMD_TERMINATE, /* Special command wit 256 */
        DALI_CMD_DATA_TRANSFER_REGISTER_DTR, /* Special command wit 257 */
        DALI_CMD_INITIALISE, /* Special command wit 258 */
        DALI_CMD_RANDOMISE, /* Special command wit 259 */
        DALI_CMD_COMPARE, /* Special command wit 260 */
        DALI_CMD_WITHDRAW, /* Special command wit 261 */
        DALI_CMD_RESERVED_262, /* Special command wit 262 */
        DALI_CMD_RESERVED_263, /* Special command wit 263 */
        DALI_CMD_SEARCH_ADDR_H, /* Special command wit 264 */
        DALI_CMD_SEARCH_ADDR_M, /* Special command wit 265 */
        DALI_CMD_SEARCH_ADDR_L, /* Special command wit 266 */
        DALI_CMD_PROGRAM_SHORT_ADDRESS, /* Special command wit 267 */
        DALI_CMD_VERIFY_SHORT_ADDRESS, /* Special command wit 268 */
        DALI_CMD_QUERY_SHORT_ADDRESS, /* Special command wit 269 */
        DALI_CMD_PHYSICAL_SELECTION, /* Special command wit 270 */
        DALI_CMD_RESERVED_271, /* Special command wit 271 */
        DALI_CMD_ENABLE_DEVICE_TYPE_X, /* Special command wit 272 */
        DALI_CMD_DATA_TRANSFER_REGISTER_1, /* Special command wit 273 */
        DALI_CMD_DATA_TRANSFER_REGISTER_2, /* Special command wit 274 */
        DALI_CMD_WRITE_MEMORY_LOCATION, /* Special command wit 275 */
        /// <summary>
        /// DALI_CMD_NO_COMMAND, 0x3E7 or 999, is set outside the 0–275 command range, so it can
        /// never match a real command.
        /// </summary>
        DALI_CMD_NO_COMMAND = 0x3E7
    }
    /// <summary>
    /// The values follow declaration order, and DISCOVERY_IDLE is 0, the default value of a new
    /// field. The DISCOVERY_* states are listed in the order a discovery runs. The UPDATE_TX_*
    /// states come after them, so adding a discovery state shifts their values.
    /// </summary>
    internal enum discovery_state
    {
        DISCOVERY_IDLE,
        DISCOVERY_START,
        DISCOVERY_TERMINATE,
        DISCOVERY_INITIALISE,
        DISCOVERY_RESET_DTR,
        DISCOVERY_STORE_DTR_AS_SHORT_ADDRESS,
        DISCOVERY_REMOVE_FROM_GROUP,
        DISCOVERY_SEARCH_ADDR,
        DISCOVERY_PROGRAM_SHORT_ADDRESS,
        DISCOVERY_GET_INFO,
        DISCOVERY_STOP,
        UPDATE_TX_SWI,
        UPDATE_TX_RSWI,
        UPDATE_TX_SWD,
        UPDATE_TX_STOP
    }
}
