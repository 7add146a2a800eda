/*
 * Declares the P/Invoke entry points of SynIDCardAPI. These are option setters taking the enums
 * below, port open and close, card find and select, and Syn_ReadMsg, which writes one card into an
 * IDCardData struct. Each enum member is passed to the native side as its integer value, which
 * comes from its declaration order.
 */
using System.Runtime.InteropServices;

namespace IdXingZhongxing
{
    /// <summary>
    /// The ID card reader's vendor library, SynIDCardAPI, reached through P/Invoke; every call
    /// returns 0 on success.
    /// </summary>
    public static class IXinZhongXin
    {
        /// <summary>
        /// Each single-member enum passes 0 as its only value.
        /// </summary>
        public enum PATH_MODE { PATH_MODE_OLD }
        public enum NAME_RULE { NAME_RULE_SFZHM }
        public enum SEX_TYPE { CODE_TYPE }
        public enum NATION_TYPE { CODE_TYPE }
        public enum BORN_TYPE { CODE_TYPE }
        /// <summary>
        /// These members pass 0, 1 and 2 in the order written.
        /// </summary>
        public enum USERLIFE_TYPE { TYPE_USERLIFEB_WITHLINE, TYPE_USERLIFEE_WITHLINE, TYPE_USERLIFEE_CHINESSE }

        /// <summary>
        /// Each field is an inline ANSI character buffer rather than a pointer, so the struct is
        /// one contiguous block of 128+8+20+256+40+256 = 708 bytes, and its field order must match
        /// the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct IDCardData
        {
            /// <summary>
            /// With ByValTStr the terminating null takes one of the SizeConst characters, so at
            /// most 127 characters fit here.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string Name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string Sex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string Born;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string Address;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string IDCardNo;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string PhotoFileName;
        }

        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SetPhotoPath(PATH_MODE mode, ref byte path);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SetPhotoType(int type);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SetPhotoName(NAME_RULE rule);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SetSexType(SEX_TYPE type);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SetNationType(NATION_TYPE type);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SetBornType(BORN_TYPE type);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SetUserLifeBType(USERLIFE_TYPE type);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SetUserLifeEType(USERLIFE_TYPE type, USERLIFE_TYPE longTerm);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_OpenPort(int port);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_ClosePort(int port);
        /// <summary>
        /// Being a byte, maxBytes can only hold 0 to 255.
        /// </summary>
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SetMaxRFByte(int port, byte maxBytes, int mode);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_StartFindIDCard(int port, ref byte snr, int mode);
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_SelectIDCard(int port, ref byte sn, int mode);
        /// <summary>
        /// The struct goes by reference, so the native code fills the caller's instance in place.
        /// </summary>
        [DllImport("SynIDCardAPI")]
        public static extern int Syn_ReadMsg(int port, int mode, ref IDCardData data);
    }
}
