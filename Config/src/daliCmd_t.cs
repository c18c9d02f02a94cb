/*
 * Holds one dali_cmd_number command: its name, its address and code bytes, and whether it needs
 * addressing, needs a value and expects a response.
 */
namespace Config 
{
    struct daliCmd_t
    {

        internal dali_cmd_number daliCommandNumber;
        internal string daliCommandName;
        internal byte daliCommandAddr;
        internal byte daliCommandCode;
        internal bool daliNeedsAddressing;
        internal bool daliNeedsValue;
        internal bool daliExpectedResponse;

        /// <summary>
        /// Parameters p1 to p7 fill the fields in declaration order.
        /// </summary>
        internal daliCmd_t(
            dali_cmd_number p1,
            string p2,
            byte p3,
            byte p4,
            bool p5,
            bool p6,
            bool p7)
        {
            daliCommandNumber = p1;
            daliCommandName = p2;
            daliCommandAddr = p3;
            daliCommandCode = p4;
            daliNeedsAddressing = p5;
            daliNeedsValue = p6;
            daliExpectedResponse = p7;
        }
    }
}
