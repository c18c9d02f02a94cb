/*
 * Three sequentially laid out structs with 4-byte packing, shaped to be passed to native reader
 * code; each begins with a result field, and the buffers are inline fixed-size arrays rather than
 * pointers.
 */
using System.Runtime.InteropServices;
 
    [StructLayout(LayoutKind.Sequential, Pack = 4/*4字节对齐*/)]
    public struct FELICA_DTU
    {
        public HFREADER_OPRESULT result;           /*出错码*/ 
        public uint txLen;                         /*发送的长度*/
        /// <summary>
        /// Copied inline as 4096 bytes, so the array must be allocated with that length before the
        /// struct is marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray,SizeConst =4096)]
        public byte[] txFrame;                      /*发送报文*/  
	    public uint rxLen;			            /*接收的长度*/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
        public byte[] rxFrame;                       /*接收报文*/          
        public uint timeout;                       /*超时时间(ms)*/ 
    }

 
    [StructLayout(LayoutKind.Sequential, Pack = 4/*4字节对齐*/)]
    public struct FELICA_UIDPARAM
    {
        public HFREADER_OPRESULT result;		    /*出错码*/ 
        /// <summary>
        /// Inline 160-byte buffer; allocate exactly this size before marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10*16)]
        public byte[] uid;                      /*2字节PAD，2字节IDm,8字节 PMm,2字节SERVICE CODE UM 10*16字节*/
        public uint remainNum;				/*B：还剩余的个数*/ 
        public uint num;						/*B：当前读取到uid的个数*/      
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4/*4字节对齐*/)]
    public struct HFREADER_CONFIG
    {
        public HFREADER_OPRESULT result;		     /*出错码*/      
        public uint workMode;                 	/*B：工作模式*/
        public uint readerAddr;		                /*B：模块地址*/
        public uint cmdMode;   	                /*B：指令类型*/

        public uint afiCtrl;
        public uint uidSendMode;                    /*流水号发送模式 */
        public uint tagStatus;                       /*保留*/
        public uint baudrate; 	                  /*I：波特率*/
        public uint beepStatus; 			/*I：蜂鸣器状态0：开 1：关 */
        public uint afi;


    }
