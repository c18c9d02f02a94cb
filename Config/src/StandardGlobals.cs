/*
 * Declares the shared flag and layout enums: 64-bit job and menu permission bits, model function
 * bits, UI/session state bits, an older dimming-type code, and NFC buffer sizes and byte offsets.
 * Most members are single bits, so values can be OR-ed into one mask and tested with bitwise AND.
 */
using System;
using System.Linq;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace Config
{
    /// <summary>
    /// Each member is one distinct bit between 19 and 62, so a UInt64 can carry any set of jobs at
    /// once; bits 0–18 and 63 are unused here.
    /// </summary>
    public enum enum_jobs : UInt64
    {
        AUTO_FIND_DRIVER = (1UL << 19),
        AUTO_DALI_ADJ = (1UL << 20),
        NFC_FIRST_SET = (1UL << 21),
        RESET_DALI = (1UL << 22),
        AUTO_TEST = (1UL << 23),
        ALL_MODELS = (1UL << 24),
        SET_SN = (1UL << 25),
        UPDATE_FW = (1UL << 26),
        AUTO_READ = (1UL << 27),
        SET_IR2K = (1UL << 28),

        MENU_NFC = (1UL << 29),
        MENU_NTC = (1UL << 30),
        MENU_NB_DIMMING = (1UL << 31),
        MENU_SIGNAL_DIMMING = (1UL << 32),
        MENU_TIMING_DIMMING = (1UL << 33),
        MENU_DALI_DIMMING = (1UL << 34),
        MENU_CONST_LUMEN = (1UL << 35),
        MENU_OVER_TEMP_PROTECT = (1UL << 36),
        MENU_ADJUST_VOLTS = (1UL << 37),
        MENU_ADJUST_CURRENT = (1UL << 38),
        MENU_SYSTEM = (1UL << 39),
        MENU_ADJUST_XXX = (1UL << 40),

        EDIT_DIMTYPE = (1UL << 41),
        EDIT_RATIO = (1UL << 42),
        EDIT_XH_SN = (1UL << 43),
        EDIT_OTP_DRIVER = (1UL << 44),
        EDIT_OTP_LAMPS = (1UL << 45),
        EDIT_TIMIMG_DIM = (1UL << 46),
        EDIT_SIGNAL_DIM = (1UL << 47),
        EDIT_NB_DIM = (1UL << 48),
        EDIT_CONST_LUMEN = (1UL << 49),

        ADJUST_OUTPUT_VOLTS = (1UL << 50),
        ADJUST_10V_VOLTS = (1UL << 51),
        ADJUST_OUTPUT_CURRENT = (1UL << 52),
        ADJUST_TEMP_DRIVER = (1UL << 53),
        ADJUST_TEMP_LAMPS = (1UL << 54),
        ADJUST_INPUT_POWER = (1UL << 55),
        /// <summary>
        /// Bit 59 keeps this flag apart from ADJUST_INPUT_POWER at bit 55, so the two can be tested
        /// separately in one mask.
        /// </summary>
        ADJUST_INPUT_VOLT = (1UL << 59), //从(1UL << 55) 修正为(1UL << 59)

        NFC_XXX = (1UL << 56),
        VER_DEBUG = (1UL << 57),
        VER_SERVICE = (1UL << 58),

        //from 2306
        MENU_INPUT = ((UInt64)1UL << 60),
        MENU_UID = ((UInt64)1UL << 61),
        ERASE_NVM_DATA = ((UInt64)1UL << 62),
    }

    /// <summary>
    /// Function bits run from bit 0 (M_OUTPUT_VOLT = 1) through bit 21. A combination such as
    /// M_OUTPUT_VOLT | F_DALI_DIM gives 1 + 16 = 17.
    /// </summary>
    public enum enum_mfun : UInt64
    {
        M_OUTPUT_VOLT       = 1,
        M_OUTPUT_CURRENT    = (1UL << 1),
        M_DRIVER_T          = (1UL << 2),
        M_LAMPS_T           = (1UL << 3),
        F_DALI_DIM          = (1UL << 4),
        F_DMX_DIM           = (1UL << 5),
        F_SIGNAL_DIM        = (1UL << 6),
        F_NB_DIM            = (1UL << 7),
        M_INPUT_POWER       = (1UL << 8),
        M_INPUT_VOLT        = (1UL << 9),
        F_BUS_POWER         = (1UL << 10),
        M_INPUT_XXX         = (1UL << 11),
        F_NFC_PWM           = (1UL << 12),
        F_TIMMING           = (1UL << 13),
        F_LAC               = (1UL << 14),
        F_AC_DIM            = (1UL << 15),
        F_DALI_DMX          = (1UL << 16),
        F_EFF               = (1UL << 17),
        F_LuminaireInfo     = (1UL << 18),
        F_DMX_DefaultLevel  = (1UL << 19),
        F_Control_Phase     = (1UL << 20),
        F_NFC_D4i           = (1UL << 21),
    }

    /////Standard////////////////
    public enum enum_oldDimtype : int
    {
        /// <summary>
        /// Plain sequential codes, not flags: SIG_DIM 0, TIMING_DIM 1, NB_DIM 2. DALI_DIM's
        /// explicit 3 matches the next implicit value.
        /// </summary>
        SIG_DIM,
        TIMING_DIM,
        NB_DIM,
        DALI_DIM = 3,
    }


    /// <summary>
    /// States use bits 1–10 and leave bit 0 unused, so a uint can hold several states together.
    /// </summary>
    public enum enum_state : uint
    {
        STA_LOGIN =         (1U << 1),
        STA_LOGOUT =        (1U << 2),
        STA_LOCK =          (1U << 3),
        STA_IDLE =          (1U << 4),
        STA_START =         (1U << 5),
        STA_STOP =          (1U << 6),
        STA_SET_ALL_WAIT =  (1U << 7),
        STA_SET_ALL_START = (1U << 8),
        STA_SET_ALL_END =   (1U << 9),
        STA_SET_ALL_READBACK = (1U << 10),
    }

    /// <summary>
    /// Mixes lengths, byte offsets and one bit flag in a single UInt32 enum. Members are raw
    /// numbers and only make sense when cast.
    /// </summary>
    public enum nfc_map : UInt32
    {
        BUF_MAX_LEN_NFC = 512,
        RX_MAX_LEN_NFC = 288,
        /// <summary>
        /// 288 - 64 gives a transmit limit of 224 bytes.
        /// </summary>
        TX_MAX_LEN_NFC = RX_MAX_LEN_NFC - 64,
        RX_NFC_HEADER_ADDR = 0,
        /// <summary>
        /// With a zero header length, each header and data address pair resolves to the same
        /// offset.
        /// </summary>
        NFC_HEADER_LEN = 0,
        RX_NFC_DATA_ADDR = (RX_NFC_HEADER_ADDR + NFC_HEADER_LEN),
        NFC_DATA_LEN = 72,
        /// <summary>
        /// Traced: RX data starts at 0 and TX at 72. The second set starts at 128, so RX1 data is
        /// at 128 and TX1 at 200.
        /// </summary>
        TX_NFC_HEADER_ADDR = (RX_NFC_HEADER_ADDR + NFC_DATA_LEN),
        TX_NFC_DATA_ADDR = (RX_NFC_DATA_ADDR + NFC_DATA_LEN),
        RX1_NFC_HEADER_ADDR = 128,//512-256-96-32
        RX1_NFC_DATA_ADDR = (RX1_NFC_HEADER_ADDR + NFC_HEADER_LEN),
        TX1_NFC_HEADER_ADDR = (RX1_NFC_HEADER_ADDR + NFC_DATA_LEN),
        TX1_NFC_DATA_ADDR = (RX1_NFC_DATA_ADDR + NFC_DATA_LEN),

        //NFC PWM
        NFC_PWM_ADDR1       = 248,                      // (256 - 8),
        NFC_PWM_ADDR2       = (NFC_PWM_ADDR1 + 1),      // (256 - 7)
        /// <summary>
        /// A flag at bit 31 (0x80000000), not an address; it fits UInt32 because the enum is
        /// unsigned.
        /// </summary>
        NFC_PWM_ON_BIT      = (1U << 31)
    };

}
