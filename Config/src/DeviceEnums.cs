/*
 * Holds the numeric codes the config program shares: command and response classes, parameter IDs,
 * host-message labels, state-machine steps, error numbers and byte offsets into a packet. Enums
 * whose members are single bits (DRV_STATE, SCAN_STA, ates_cmd) can be combined with bitwise OR.
 * Enums without initializers, or with only a first one, count up by one from that member, so
 * inserting a member shifts every value after it. None carries [Flags], so ToString on a combined
 * value prints a number, not member names.
 */
namespace Config
{
    /// <summary>
    /// Each response code is its request code plus one, for example GET_COMMAND 0x20 and
    /// GET_COMMAND_RESPONSE 0x21.
    /// </summary>
    public enum CMD_CLASS : int
    {
        DISCOVERY_COMMAND = 0x10,
        DISCOVERY_COMMAND_RESPONSE = 0x11,
        GET_COMMAND = 0x20,
        GET_COMMAND_RESPONSE = 0x21,
        SET_COMMAND = 0x30,
        SET_COMMAND_RESPONSE = 0x31
    }

    public enum CMD_RESPONSE_TYPE : int
    {
        RESPONSE_TYPE_ACK = 0x00,
        RESPONSE_TYPE_ACK_TIMER = 0x01,
        RESPONSE_TYPE_NACK_REASON = 0x02,
        RESPONSE_TYPE_ACK_OVERFLOW = 0x03,
        RESPONSE_TYPE_NACK = 0x04,
    }

    public enum DMX_CURVE : int
    {
        CURVE_LINEAR = 0x01,
        CURVE_LOGARITHM = 0x02,
    }

    /// <summary>
    /// WIDGET_RDM and WIDGET_DMX share the value 7, so Enum.ToString or a switch on that value
    /// cannot tell them apart. DMX_MAX_SLOTS is one more than MAX_WIDGET_LEN.
    /// </summary>
    public enum DMX_LEN : int
    {
        DISC_ACK_LEN = 24,
        DISC_MUTE_ACK_LEN = 28,
        WIDGET_RDM_NONE_CRC = 5,
        WIDGET_RDM = 7,
        WIDGET_DMX = 7,
        RDM_APP = 26,
        WIDGET_APP = 33,
        MAX_CMD_LEN = 200,
        MAX_WIDGET_LEN = 512,
        DMX_MAX_SLOTS = 513
    }

    public enum DMX_LOCK : int
    {
        UNLOCK_STA = 0x00,
        LOCK_STA = 0x01,
    }

    public enum DMX_STA : int
    {
        DMX_IDLE = 0x00,
        DMX_RECEIVING = 0x01,
        DMX_SENDING = 0x02,
        DMX_LOST_DELAY = 0x03,
        DMX_LOST_HOLD = 0x04,
    }

    /// <summary>
    /// Each member is a distinct bit, 0x01 through 0x10, so one uint can hold several states; test
    /// them with a mask, not with equality.
    /// </summary>
    public enum DRV_STATE : uint
    {
        DRV_IN_LINE = 0x01,
        DRV_IS_NEW = 0x02,
        DRV_IS_OLD = 0x04,
        DRV_IS_READY = 0x08,
        DRV_IS_MUTE = 0x10,
    }

    /// <summary>
    /// Every member ends in 0xA55A and differs only in its top byte. Members are not in numeric
    /// order: CMD_LAST_CMD, with top byte 0xA7, falls between CMD_GET_VERSION and CMD_RUN_APROM.
    /// </summary>
    internal enum DlfwCmd : uint
    {
        CMD_UPDATE_APROM = 0xA000A55A,
        CMD_UPDATE_CONFIG = 0xA100A55A,
        CMD_READ_CONFIG = 0xA200A55A,
        CMD_ERASE_ALL = 0xA300A55A,
        CMD_SYNC_PACKNO = 0xA400A55A,
        CMD_GET_VERSION = 0xA600A55A,
        CMD_RUN_APROM = 0xAB00A55A,
        CMD_RUN_LDROM = 0xAC00A55A,
        CMD_RESET = 0xAD00A55A,
        CMD_CONNECT = 0xAE00A55A,
        CMD_GET_DEVICEID = 0xB100A55A,
        CMD_UPDATE_DATAFLASH = 0xC300A55A,
        CMD_RESEND_PACKET = 0xFF00A55A,
        CMD_LAST_CMD = 0xA700A55A,
    }

    /// <summary>
    /// Values count up from 0: STA_CONNECT is 1, STA_RUN_APROM is 12, STA_OK is 13 and STA_ERROR is
    /// 14.
    /// </summary>
    internal enum DlfwSta : int
    {
        STA_INIT = 0,
        STA_CONNECT,
        STA_SYNC_PACKNO1,
        STA_READ_VERSION,
        STA_READ_DEVICE_ID,
        STA_READ_CONFIG,
        STA_ERASE_ALL,
        STA_WRITE_CONFIG,
        STA_SYNC_PACKNO2,
        STA_TX_FIRST_APROM,
        STA_TX_NEXT_APROM,
        STA_TX_LAST_APROM,
        STA_RUN_APROM,
        STA_OK,
        STA_ERROR,
    }

    public enum DlfwType : int
    {
        DLFW_DRIVER = 0,
        DLFW_READER = 1,
        DLFW_DMX = 2,
    }

    /// <summary>
    /// Numbered 0 through 5 in the order listed, with RECEIVE_MSG_START as 0.
    /// </summary>
    public enum HOST_MSG_STATE : int
    {
        RECEIVE_MSG_START,
        RECEIVE_MSG_LABEL,
        RECEIVE_MSG_LEN_MSB,
        RECEIVE_MSG_LEN_LSB,
        RECEIVE_MSG_DATA,
        RECEIVE_MSG_END
    }

    /// <summary>
    /// Values are explicit and not in numeric order; for example LABEL_ASCII_REQ (97) is listed
    /// after LABEL_HELP_REQ (104).
    /// </summary>
    public enum LABEL_MSG : int
    {
        LABEL_REPROGRAM_FW_REQ = 1,
        LABEL_PROGRAM_FLASH_PAGE_REQ = 2,
        LABEL_GET_PARA_REQ = 3,
        LABEL_SET_PARA_REQ = 4,
        LABEL_REC_DMX_PACKET = 5,
        LABEL_OUT_ONLY_DMX_PACKET = 6,
        LABEL_SEND_RDM_PACKET_REQ = 7,
        LABEL_REC_DMX_PACKET_ON_CHANGE = 8,
        LABEL_SET_UPLOAD_RATE_FLAG = 9,
        LABEL_GET_WIDGET_SN = 10,
        LABEL_SEND_RDM_DISCOVERY_REQ = 11,
        LABEL_HELP_REQ = 104,
        LABEL_ASCII_REQ = 97,
        LABEL_INFO_REQ = 105,
        LABEL_MEASUEED_OUTPUT_RATE_REQ = 114,
        LABEL_SET_UPLOAD_TIMESTAMP_FLAG = 116,
        LABEL_UPTIME_REQ = 117,
        LABEL_EXIT_REC_DMX_PACKET = 113,
        LABEL_SET_MONITORING_DMX_BUS = 109,
        LABEL_TEST_WIDGET = 119,
        LABEL_UNKNOW = 120
    }

    public enum LAMP_ON_MODE : int
    {
        LAMP_ON_MODE_OFF = 0x00,
        LAMP_ON_MODE_DMX = 0x01,
        LAMP_ON_MODE_ON = 0x02,
        LAMP_ON_MODE_AFTER_CAL = 0x03,
    }

    /// <summary>
    /// LAMP_ON through LAMP_NOT_PRESENT count on from LAMP_OFF, giving 1 to 4. LAMP_ERROR is set
    /// apart at 0x7f.
    /// </summary>
    public enum LAMP_STATE : int
    {
        LAMP_OFF = 0x00,
        LAMP_ON,
        LAMP_STRIKE,
        LAMP_STANDBY,
        LAMP_NOT_PRESENT,
        LAMP_ERROR = 0x7f
    }


    /// <summary>
    /// The NR_ codes fit in 0x00 to 0x0a. ACK_SET_CMD and ACK_GET_CMD start at 0x0100, above any
    /// single-byte value, so they never equal a reason code.
    /// </summary>
    public enum NACK_ACK_CODE : int
    {
        NR_UNKNOWN_PID = 0x00,
        NR_FORMAT_ERROR = 0x01,
        NR_HARDWARE_FAULT = 0x02,
        NR_PROXY_REJECT = 0x03,
        NR_WRITE_PROTECT = 0x04,
        NR_UNSUPPORTED_COMMAND_CLASS = 0x05,
        NR_DATA_OUT_OF_RANGE = 0x06,
        NR_BUFFER_FULL = 0x7,
        NR_PACKET_SIZE_UNSUPPORTED = 0x08,
        NR_SUB_DEVICE_OUT_OF_RANGE = 0x09,
        NR_PROXY_BUFFER_FULL = 0x0a,
        ACK_SET_CMD = 0x0100,
        ACK_GET_CMD = 0x0200
    }

    public enum PRESET_STA : int
    {
        PRESET_NOT_PROGRAMMED = 0x00,
        PRESET_PROGRAMMED = 0x01,
        /// <summary>
        /// 0x03 has both bit 0 and bit 1 set, so a test of bit 0 alone, the PRESET_PROGRAMMED
        /// value, also matches this member.
        /// </summary>
        PRESET_PROGRAMMED_READ_ONLY = 0x03
    }

    public enum PRSET_SCENE_STA : int
    {
        PRESET_SCENE_NOT = 0x00,
        PRESET_SCENE_UP = 0x01,
        PRESET_SCENE_WAIT = 0x02,
        PRESET_SCENE_DOWN = 0x03
    }

    /// <summary>
    /// Each offset is the one before it plus the width of the field before it. Traced: SC 0, SUB_SC
    /// 1, MSG_LEN 2, DEST_UID 3, SOUR_UID 9 (3 + 6), TRAN_NUM 15, RESP_TYPE 16, CMD_CLASS 20, PID
    /// 21, PDL 23, PD 24.
    /// </summary>
    public enum RDM_ADDR : int
    {
        SC_ADDR = 0,
        SUB_SC_ADDR = SC_ADDR + 1,
        MSG_LEN_ADDR = SUB_SC_ADDR + 1,
        DEST_UID_ADDR = MSG_LEN_ADDR + 1,
        SOUR_UID_ADDR = DEST_UID_ADDR + 6,
        TRAN_NUM_ADDR = SOUR_UID_ADDR + 6,
        RESP_TYPE_ADDR = TRAN_NUM_ADDR + 1,
        CMD_CLASS_ADDR = RESP_TYPE_ADDR + 4,
        PID_ADDR = CMD_CLASS_ADDR + 1,
        PDL_ADDR = PID_ADDR + 2,
        PD_ADDR = PDL_ADDR + 1,
        /// <summary>
        /// These three are not offsets and overlap the ones above in value: DMX_ADDR_MIN equals
        /// SUB_SC_ADDR (1). DMX_ADDR_MAX is 512 and DMX_ADDR_ER is one past it, 513.
        /// </summary>
        DMX_ADDR_MIN = 0x01,
        DMX_ADDR_MAX = 0x200,
        DMX_ADDR_ER = 0x201
    }

    /// <summary>
    /// The underlying type is ushort, so each PID fits in two bytes, matching the 2-byte gap
    /// between PID_ADDR and PDL_ADDR.
    /// </summary>
    public enum RDM_PID : ushort
    {
        PID_DISC_UNIQUE_BRANCH = 0x0001,
        PID_DISC_MUTE = 0x0002,
        PID_DISC_UN_MUTE = 0x0003,
        PID_DEVICE_INFO = 0x0060,
        PID_FACTORY_DEFAULT = 0x0090,
        PID_SOFTWARE_VERSION_LABEL = 0x00c0,
        PID_DMX_PERSONALITY = 0x00e0,
        PID_DMX_START_ADDRESS = 0x00f0,
        PID_SLOT_INFO = 0x0120,
        PID_SLOT_DESC = 0x0121,
        PID_DEFAULT_SLOT_VALUE = 0x0122,
        PID_DMX_BLOCK_ADDRESS = 0x0140,
        PID_DMX_FAIL_MODE = 0x0141,
        PID_DMX_STARTUP_MODE = 0x0142,
        PID_DIMMER_INFO = 0x0340,
        PID_MINIMUM_LEVEL = 0x0341,
        PID_MAXIMUM_LEVEL = 0x0342,
        PID_CURVE = 0x0343,
        PID_CURVE_DESC = 0x0344,
        PID_OUTPUT_RESPONSE_TIME = 0x0345,
        PID_OUTPUT_RESPONSE_TIME_DESC = 0x0346,
        PID_MODULATION_FREQUENCY = 0x0347,
        PID_MODULATION_FREQUENCY_DESC = 0x0348,
        PID_DEVICE_HOURS = 0x0400,
        PID_LAMP_HOURS = 0x0401,
        PID_LAMP_STRIKES = 0x0402,
        PID_LAMP_STATE = 0x0403,
        PID_LAMP_ON_MODE = 0x0404,
        PID_BURN_IN = 0x0440,
        PID_LOCK_PIN = 0x0640,
        PID_LOCK_STATE = 0x0641,
        PID_LOCK_STATE_DESC = 0x0642,
        PID_IDENTIFY_DEVICE = 0x1000,
        PID_RESET_DEVICE = 0x1001,
        PID_CAPTURE_PRESET = 0x1030,
        PID_PRESET_PLAYBACK = 0x1031,
        PID_IDENTIFY_MODE = 0x1040,
        PID_PRESET_INFO = 0x1041,
        PID_PRESET_STATUS = 0x1042,
        PID_PRESET_MERGEMODE = 0x1043,
        PID_POWER_ON_SELF_TEST = 0x1044,
        PID_TEST_RDM = 0xa55a,
    }

    /// <summary>
    /// Each member is one bit, from 0x01 to 0x20.
    /// </summary>
    public enum SCAN_STA : int
    {
        SCAN_STA_WAIT = 0x01,
        SCAN_STA_DOING = 0x02,
        SCAN_STA_MORE_ACK = 0x04,
        SCAN_STA_ONE_ACK = 0x08,
        SCAN_STA_NONE_ACK = 0x10,
        SCAN_STA_DONE = 0x20
    }

    public enum SLOT_ID : int
    {
        SD_INTENSITY = 1,
        SD_INTENSITY_MASTER = 2,
        SD_COLOR_WHEEL = 513,
        SD_STATIC_GOBO_WHEEL = 769,
        SD_LAMP_CONTROL = 1281,
        /// <summary>
        /// 0xffff is the largest 16-bit value and lies well above the other slot IDs.
        /// </summary>
        SD_UNDEFINED = 0xffff
    }

    public enum SLOT_TYPE : int
    {
        ST_PRIMARY = 0,
        ST_SEC_FINE = 1,
        ST_SEC_TIMING = 2,
        ST_SEC_SPEED = 3,
        ST_SEC_CONTROL = 4,
        ST_SEC_INDEX = 5,
        ST_SEC_ROTATION = 6,
        ST_SEC_INDEX_ROTATE = 7,
        /// <summary>
        /// 0xff is the largest byte value, apart from the run 0 to 7.
        /// </summary>
        ST_SEC_UNDEFINED = 0xff
    }

    public enum START_CODE : int
    {
        SC_NULL = 0,
        SC_TEXT = 23,
        SC_RDM = 204,
    }

    /// <summary>
    /// Backed by byte. FALSE_OF_WIDGET_MSG and GET_RDM_FROM_DRV share 90 (0x5A), and
    /// TRUE_OF_WIDGET_MSG and ONLY_SEND_DMX share 165 (0xA5), so each pair is one value with two
    /// names. 0x5A and 0xA5 are bitwise complements of each other.
    /// </summary>
    public enum WIDGET_MSG : byte
    {
        START_OF_WIDGET_MSG = 126,
        END_OF_WIDGET_MSG = 231,
        FALSE_OF_WIDGET_MSG = 90,
        TRUE_OF_WIDGET_MSG = 165,
        GET_RDM_FROM_DRV = 90,
        ONLY_SEND_DMX = 165,
    }

    public enum app_timer_mode : int
    {
        TIMER_OPEN_VCOM = 0,
        TIMER_GET_R_RATE = 1,
        /// <summary>
        /// Counts on from TIMER_GET_R_RATE: TIMER_DEMO_1 is 2 and TIMER_WRITE_MONITORED_DATA is 11.
        /// </summary>
        TIMER_DEMO_1,
        TIMER_DEMO_2,
        TIMER_DEMO_3,
        TIMER_DEMO_4,
        TIMER_DEMO_5,
        TIMER_LIGHT_SHOW,
        TIMER_DISCOVERY_START,
        TIMER_DISCOVERY_ACK,
        TIMER_DISCOVERY_CONTINU,
        TIMER_WRITE_MONITORED_DATA,
    }

    /// <summary>
    /// Numbering starts at 81 and counts up by one, so ATE_ER_PARAS is 82 and ATE_ER_SET_IR2K is
    /// 93.
    /// </summary>
    public enum ate_err : int
    {
        ATE_ER_NO_DRV = 81,
        ATE_ER_PARAS,
        ATE_ER_FILE,
        ATE_ER_DRV_PARA,
        ATE_ER_MID,
        ATE_ER_SET_PARA,
        ATE_ER_READ_PARA,
        ATE_ER_SET_MODE,
        ATE_ER_DC_PWM,
        ATE_ER_ADJ_IOM,
        ATE_ER_ADJ_VOM,
        ATE_ER_ADJ_PWM,
        ATE_ER_SET_IR2K,
    }

    public enum ates_cmd : int
    {
        /// <summary>
        /// Zero means no bits. The other members start at bit 1 (value 2), so bit 0 is never
        /// assigned; the highest, ATES_FIND_CMD, is 4096.
        /// </summary>
        ATES_NA_CMD = 0,
        ATES_ADJ_IM = 1 << 1,
        ATES_ADJ_VM = 1 << 2,
        ATES_ADJ_PWM = 1 << 3,
        ATES_SET_PARA = 1 << 4,
        ATES_OUT_CMD = 1 << 5,
        ATES_READ_PARA = 1 << 6,
        ATES_SET_MODE = 1 << 7,
        ATES_DC_PWM = 1 << 8,
        ATES_OPEN_CFG = 1 << 9,
        ATES_DMXOUT_CMD = 1 << 10,
        ATES_SCAN_CMD = 1 << 11,
        ATES_FIND_CMD = 1 << 12,
    }

    public enum cmd_map : int
    {
        PORT_INDEX = 0,
        CMD_INDEX,
    }

    public enum configMap : int
    {
        UI_VER_INDEX = 0,
        DRV_VER_INDEX = 1,
        /// <summary>
        /// Takes 2 from the member before it; no member names index 3, and indexes 5 to 7 are
        /// unnamed before HEADER_END_INDEX at 8.
        /// </summary>
        DRV_XH_INDEX,
        PORT_NO_INDEX = 4,
        HEADER_END_INDEX = 8,
    }
}
