/*
 * Reads an ID card through IXinZhongXin calls on a port number from Idport.ModeByHardface, and
 * returns its fields in a Hashtable. ReadCardId first sets the output formats, then runs open,
 * max-RF-byte, find, select and read-message in order, continuing only while each returns 0. Any
 * step that fails throws, and the catch closes the port and rethrows. ConvertDate turns the card's
 * yyyyMMdd date strings into the forms that parsing and display use.
 */
using System;
using System.Collections;
using Comm;
using System.IO;


namespace IdXingZhongxing
{
    public  class IDInterfaceInvoke
    {
        public  string ReadCardId( string port,out Hashtable ht)
        {
         
            // A 255-byte buffer passed by ref to its first element, so the native call gets the
            // start of the array.
            byte[] photoPath = new byte[255];
            
            Idport id = new Idport();

            int fd = id.ModeByHardface( ShengTypes.Hardface, port);
            Hashtable ID_Message = new Hashtable();
            // These buffers are only filled by the find and select calls through a ref to element
            // 0. Their contents are not read afterwards.
            byte[] snr = new byte[4];
            byte[] cardSn = new byte[8];
            IXinZhongXin.IDCardData cardData = new IXinZhongXin.IDCardData();
            try
            {
                // These settings are made before the port is opened. The Sex and Born formats must
                // stay in step with the parsing below, or the "1" check and ConvertDate mode 1
                // will misread the fields.
                IXinZhongXin.Syn_SetPhotoPath(IXinZhongXin.PATH_MODE.PATH_MODE_OLD, ref photoPath[0]);
                IXinZhongXin.Syn_SetPhotoType(0);
                IXinZhongXin.Syn_SetPhotoName(IXinZhongXin.NAME_RULE.NAME_RULE_SFZHM);

                IXinZhongXin.Syn_SetSexType(IXinZhongXin.SEX_TYPE.CODE_TYPE);
                IXinZhongXin.Syn_SetNationType(IXinZhongXin.NATION_TYPE.CODE_TYPE);
                IXinZhongXin.Syn_SetBornType(IXinZhongXin.BORN_TYPE.CODE_TYPE);
                IXinZhongXin.Syn_SetUserLifeBType(IXinZhongXin.USERLIFE_TYPE.TYPE_USERLIFEB_WITHLINE);
                IXinZhongXin.Syn_SetUserLifeEType(IXinZhongXin.USERLIFE_TYPE.TYPE_USERLIFEE_WITHLINE, IXinZhongXin.USERLIFE_TYPE.TYPE_USERLIFEE_CHINESSE);

                ////打开端口

                if( IXinZhongXin.Syn_OpenPort(fd)==0 )
                {
                    // Each nested call returns 0 on success. Any other value falls to its own else
                    // branch, which throws a message naming that step.
                    if (IXinZhongXin.Syn_SetMaxRFByte(fd, 0x50, 0) == 0)
                    {
                        ////获取读卡器内卡片的最近的序列号
                        if (IXinZhongXin.Syn_StartFindIDCard(fd, ref snr[0], 0) == 0)
                        {
                                ////读取当前卡号
                                if( IXinZhongXin.Syn_SelectIDCard(fd, ref cardSn[0], 0)==0)
                                {
                                    ////读取卡中身份证信息
                                    if (IXinZhongXin.Syn_ReadMsg(fd, 0, ref cardData) == 0)
                                    {
                                        byte[] bytes = null;
                                        // Photo stays null when no file name is returned. The file
                                        // is deleted right after it is read, so its bytes survive
                                        // only in the table. An IO error here is caught below like
                                        // any other failure.
                                        if (!string.IsNullOrEmpty(cardData.PhotoFileName))
                                        {
                                            bytes =System.IO.File.ReadAllBytes(cardData.PhotoFileName);
                                            System.IO.File.Delete(cardData.PhotoFileName);
                                        }
                                        // Sex comes in code format: only the code "1" (a man) maps
                                        // to 1; any other value, including null or an empty string,
                                        // maps to 0.
                                        short uSex = cardData.Sex == "1" ? (short)1 : (short)0;

                                        // Values are typed: Name, CertNo and Address are strings,
                                        // Sex is a short, Birthday is a DateTime and Photo is a
                                        // byte array or null. The six keys are distinct, so Add
                                        // cannot throw for a duplicate.
                                        ID_Message.Add("Name", cardData.Name);
                                        ID_Message.Add("Sex",uSex);
                                        ID_Message.Add("CertNo", cardData.IDCardNo);
                                        // Born comes in code format, yyyyMMdd; it is turned into
                                        // yyyy-MM-dd and parsed, so the time is midnight; a value
                                        // DateTime.Parse rejects throws here and surfaces through
                                        // the catch as a plain Exception.
                                        ID_Message.Add("Birthday", DateTime.Parse(ConvertDate(cardData.Born, 1)));
                                        ID_Message.Add("Address",cardData.Address);
                                        ID_Message.Add("Photo", bytes);
                                        // ht is assigned only on this path; every failure leaves
                                        // the method by an exception instead.
                                        ht = ID_Message;
                                        IXinZhongXin.Syn_ClosePort(fd);
                                        return "Success";
                                    }
                                    else
                                    {
                                        IXinZhongXin.Syn_ClosePort(fd);
                                        throw new Exception("读取身份证的基本信息失败");
                                    }
                                }
                                else
                                {
                                    throw new Exception("选卡失败");
                                }
                        }
                        else
                        {
                            throw new Exception("找卡失败");
                        }
                    }
                    else
                    {
                        throw new Exception("读取身份证信息失败");
                    }
                }
                else
                {
                    throw new Exception("打开端口失败");
                }
            }
            catch (Exception ex)
            {
                // The port is closed for every failure, including the ones thrown inside the try.
                // The new Exception keeps only the message, so the original type and stack trace
                // are lost.
                IXinZhongXin.Syn_ClosePort(fd);
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Mode 1 turns "20010203" into "2001-02-03", and mode 2 turns it into "2001.02.03".
        /// Characters after the eighth are ignored. Input shorter than 8 characters, or any other
        /// mode, gives an empty string, which then makes DateTime.Parse throw in ReadCardId. A null
        /// str throws NullReferenceException.
        /// </summary>
        private  string ConvertDate(string str,int mode)
        {
            if(1==mode)
            {
                if(str.Length>=8)
                {
                    string year  = str.Substring(0,4);
                    string month = str.Substring(4,2);
                    string day   = str.Substring(6,2);
                    return string.Format("{0}-{1}-{2}",year,month,day);
                }
            }
            else if(2==mode)
            {
                // In mode 2 this exact text is passed through unchanged before the length check.
                if(str.Equals("长期"))
                {
                    return "长期";
                }
                else if(str.Length>=8)
                {
                    string year  = str.Substring(0,4);
                    string month = str.Substring(4,2);
                    string day   = str.Substring(6,2);
                    return string.Format("{0}.{1}.{2}",year,month,day);
                }
            }

            return "";  
        }
    }
}
