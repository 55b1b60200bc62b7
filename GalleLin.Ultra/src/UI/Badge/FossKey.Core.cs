/*
 * Wraps a license scheme built on modular exponentiation with a hex modulus and exponent.
 * InitFossKey sets the keys and the license path. GetSiteCode turns this machine's serial ID into
 * a grouped hex code, and SaveSiteKey checks an entered key and stores it through SerialHelper.
 * GetAuthorization2 reloads and rechecks the stored key. Both leave the decoded key in
 * siteKeyStruct, which GetLevel, GetDate and GetOption read. Methods that check _init return an
 * error code until InitFossKey has run, and the int results can be turned into text by ExplainErr.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using GalleLin.ServerCommon.LicenseSDK;

namespace GalleLin.Ultra.UI.Badge
{
    public class FossKey : IDisposable
    {
        #region Private Members

        #region Properties

        //RSA properties
        private LargeInteger exponent;
        /// <summary>
        /// Both are parsed from hex in InitFossKey and used by every modPow here;
        /// modulus.bitCount() also sets the chunk width when a site key is decoded.
        /// </summary>
        private LargeInteger modulus;

        //license properties
        public string _licenseFileName { get; protected set; } = string.Empty;

        /// <summary>
        /// Filled by SaveSiteKey and GetAuthorization2, and assigned before their CRC check, so a
        /// key that fails the check still replaces it. Until then UserData is null, so GetLevel and
        /// GetOption fall into their catch blocks and return 0 and -1.
        /// </summary>
        private SiteKeyStruct siteKeyStruct;

        //status
        private bool _init = false;

        #endregion

        #endregion


        #region IDisposable

        /// <summary>
        /// The finalizer passes false, so only an explicit Dispose clears the initialized state.
        /// </summary>
        ~FossKey()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                EndFossKey();
            }
        }

        #endregion
        #region Public Methods


        /// <summary>
        /// Parses both keys as hex and builds the license path in a subfolder of the common
        /// application-data folder named after strFilePath without its extension; for example, a
        /// path ending in Tool.exe gives the subfolder Tool. It acts only while not initialized, so
        /// a second call keeps the first keys until EndFossKey runs. Any exception other than
        /// FossKeyException is reported as CKInitMasterKeyCRCFail.
        /// </summary>
        public int InitFossKey(string strFilePath, string strMasterKey, string strUserKey, string LicenceFileName)
        {
            var result = CKInitErrorEnum.CKInitOk;
            try
            {
                if (!_init)
                {
                    modulus = new LargeInteger(strMasterKey, 16);
                    exponent = new LargeInteger(strUserKey, 16);

                    string configurationsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                             Path.GetFileNameWithoutExtension(strFilePath));
                    _licenseFileName = System.IO.Path.Combine(configurationsPath, LicenceFileName);
                    _init = true;
                }
            }
            catch (FossKeyException ex)
            {
                result = (CKInitErrorEnum)ex.ErrorCode;
            }
            catch
            {
                result = CKInitErrorEnum.CKInitMasterKeyCRCFail;
            }

            return (int)result;
        }

        /// <summary>
        /// Only clears the flag; keys, path and siteKeyStruct stay, but the methods that check
        /// _init refuse to work until InitFossKey runs again.
        /// </summary>
        public void EndFossKey()
        {
            _init = false;
        }
        public int GetSiteCode(ref string strSiteCode)
        {
            // Starts as CKCodeFossKeyNotInit, so an uninitialized call returns that code with
            // strSiteCode emptied; any exception gives CKCodeEntryFileOpenFail.
            var result = CKCodeErrorEnum.CKCodeFossKeyNotInit;
            try
            {
                strSiteCode = "";
                if (_init)
                {
                    SiteCodeStruct sStruct = new SiteCodeStruct();
                    sStruct.SerialID = new SerialHelper(this).GetSerialID();
                    sStruct.vers = 0x01;
                    sStruct.reserv = 0;

                    byte[] byteStruct = Util.StructToByte(sStruct);
                    // The CRC covers every serialized byte except the last two, and the struct is
                    // then serialized again with crc filled in before encryption.
                    sStruct.crc = Util.Crc16.calc(byteStruct, byteStruct.Length - 2);

                    LargeInteger myMssg = new LargeInteger(Util.StructToByte(sStruct));
                    LargeInteger encrypted = myMssg.modPow(exponent, modulus);

                    Int32 nCheckValue1;
                    nCheckValue1 = Util.Crc16.calc(encrypted.ToHexString());
                    // Folds the 16-bit CRC of the hex text into one byte by XORing its high and
                    // low bytes. For example, 0x1234 gives 0x12 ^ 0x34 = 0x26, appended as "26".
                    // IsInputStringValid applies the same check to entered strings.
                    nCheckValue1 = ((nCheckValue1 >> 8) ^ nCheckValue1) & 0xff;
                    strSiteCode = $"{encrypted.ToHexString()}{nCheckValue1:X2}";
                    strSiteCode = Util.SplitString(strSiteCode);

                    result = CKCodeErrorEnum.CKCodeOk;
                }
            }
            catch
            {
                result = CKCodeErrorEnum.CKCodeEntryFileOpenFail;
            }

            return (int)result;
        }
        /// <summary>
        /// Drops the error code, so any failure yields an empty string.
        /// </summary>
        public string GetSiteCode2()
        {
            string result = "";
            GetSiteCode(ref result);
            return result ?? string.Empty;
        }
        /// <summary>
        /// Returns 0 on success, -3 on IOException, the FossKeyException code, or -1 for any other
        /// exception. Spaces and tabs are stripped first, so the grouped form made by SplitString
        /// is accepted.
        /// </summary>
        public int SaveSiteKey(string strSiteKey)
        {
            int retVal = -111;

            try
            {
                if (!_init)
                {
                    throw new FossKeyException(CKGeneralErrorEnum.CKGeneralInitNotCalled);
                }

                string strUnsplit = Util.UnsplitString(strSiteKey);

                if (!Util.IsInputStringValid(strUnsplit))
                {
                    throw new FossKeyException(CKKeyErrorEnum.CKKeyEntryCRCFail);
                }

                // The last two characters are the check digits and are left out of the number.
                LargeInteger myMssg = new LargeInteger(strUnsplit.Substring(0, strUnsplit.Length - 2), 16);
                // Allocates one 8-byte slot per modulus-width chunk, rounding up. For example, a
                // 130-bit message with a 64-bit modulus needs 3 chunks and a 24-byte buffer.
                byte[] curBuffer = new byte[((myMssg.bitCount() / modulus.bitCount() + ((myMssg.bitCount() % modulus.bitCount() != 0) ? 1 : 0)) * /*split number*/ 8)];

                for (int i = 0; i < curBuffer.Length; i += 8)
                {
                    // Chunk k is the message shifted right by k chunk widths and masked to
                    // modulus.bitCount() bits, so the lowest bits decode into the first slot; each
                    // chunk is raised to exponent mod modulus.
                    var temp = ((myMssg >> (i / 8 * modulus.bitCount())) & ((new LargeInteger(1) << modulus.bitCount()) - 1)).modPow(exponent, modulus).getBytes();
                    // Right-aligns the decrypted bytes in their 8-byte slot, which leaves leading
                    // zeros when the result is shorter.
                    Array.Copy(temp, 0, curBuffer, i + 8 - temp.Length, Math.Min(8,temp.Length));
                }

                siteKeyStruct = new SiteKeyStruct(curBuffer);

                // Overwriting SerialID with this machine's ID makes the check below fail for a key
                // decoded with a different serial.
                siteKeyStruct.SerialID = new SerialHelper(this).GetSerialID();

                // A CRC run over data followed by its own CRC, low byte first as ToBytes writes
                // it, gives zero. A nonzero result therefore means the decoded content and crc
                // disagree.
                if (Util.Crc16.calc(siteKeyStruct.ToBytes()) != 0)
                {
                    throw new FossKeyException(CKKeyErrorEnum.CKKeyEntryCheckFail);
                }
                
                // Stores the whole unsplit string, check digits included, so GetAuthorization2 can
                // validate them again.
                new SerialHelper(this).SetRst(SerialHelper.Offset.Key, new LargeInteger(strUnsplit, 16));

                retVal = 0;
            }
            catch (IOException)
            {
                retVal = -3;
            }
            catch (FossKeyException transEx)
            {
                retVal = transEx.ErrorCode;
            }
            catch
            {
                retVal = -1;
            }

            return retVal;
        }
        /// <summary>
        /// Repeats SaveSiteKey's decode and check on the stored key and returns 0 when it passes,
        /// leaving siteKeyStruct ready for GetLevel and GetOption. An IOException gives -4, and
        /// exceptions other than IOException and FossKeyException are not caught here.
        /// </summary>
        public int GetAuthorization2(int nDecrement)
        {
            int retVal = 0;

            try
            {
                if (!_init)
                {
                    throw new FossKeyException(CKAuthErrorEnum.CKAuthInitFail);
                }

                string strSiteKey = new SerialHelper(this).GetRst(SerialHelper.Offset.Key).ToHexString();

                if (!Util.IsInputStringValid(strSiteKey))
                {
                    return (int)CKAuthErrorEnum.CKAuthSiteKeyCRC;
                }

                LargeInteger myMssg = new LargeInteger(strSiteKey.Substring(0, strSiteKey.Length - 2), 16);
                byte[] curBuffer = new byte[((myMssg.bitCount() / modulus.bitCount() + ((myMssg.bitCount() % modulus.bitCount() != 0) ? 1 : 0)) * /*split number*/ 8)];

                for (int i = 0; i < curBuffer.Length; i += 8)
                {
                    var temp = ((myMssg >> (i / 8 * modulus.bitCount())) & ((new LargeInteger(1) << modulus.bitCount()) - 1)).modPow(exponent, modulus).getBytes();
                    Array.Copy(temp, 0, curBuffer, i + 8 - temp.Length, Math.Min(8,temp.Length));
                }

                siteKeyStruct = new SiteKeyStruct(curBuffer);

                siteKeyStruct.SerialID = new SerialHelper(this).GetSerialID();

                if (Util.Crc16.calc(siteKeyStruct.ToBytes()) != 0)
                {
                    throw new FossKeyException(CKAuthErrorEnum.CKAuthEntryCheckFail);
                }
            }
            catch (IOException)
            {
                retVal = -4;
            }
            catch (FossKeyException transEx)
            {
                retVal = transEx.ErrorCode;
            }

            return retVal;
        }

        /// <summary>
        /// Keeps the low 32 - Length bits of the group's word. For example, Length 8 gives mask
        /// 0x00FFFFFF, while Length 0 keeps all 32 bits. Returns 0 when GroupID is past the end or
        /// any exception occurs.
        /// </summary>
        public int GetLevel(int GroupID, int Length)
        {
            int result = 0;
            try
            {
                uint mask = (uint)((1L << (32 - Length)) - 1L);
                if (GroupID < siteKeyStruct.UserData.Length)
                {
                    result = (int)(siteKeyStruct.UserData[GroupID] & mask);
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Treats the whole group word as a number of days added to a fixed base date.
        /// </summary>
        public DateTime GetDate(int GroupID)
        {
            int level = GetLevel(GroupID, 0);
            return new DateTime(1963, 1, 1).AddDays(level);
        }


        /// <summary>
        /// Option n tests bit 32 - n, so option 1 is the top bit and option 32 the lowest. Returns
        /// 1 if the bit is set and 0 if clear. It returns -1 when nOptionNumber exceeds
        /// nNumberOfOptions, when GroupID is past the end, or when no key has been decoded yet.
        /// </summary>
        public int GetOption(int GroupID, int nNumberOfOptions, int nOptionNumber)
        {
            int retValue = -1;

            try
            {
                if (nOptionNumber <= nNumberOfOptions)
                {
                    uint bit = 1u << 32 - nOptionNumber;

                    if (GroupID < siteKeyStruct.UserData.Length)
                    {
                        retValue = 0;

                        if ((siteKeyStruct.UserData[GroupID] & bit) != 0)
                        {
                            retValue = 1;
                        }
                    }
                }
            }
            catch
            {
            }

            return retValue;
        }

        /// <summary>
        /// Codes above -100 are cast to the enum for the given function; -100 and below are read as
        /// CKGeneralErrorEnum whatever the function. Returns the member's Description attribute if
        /// it has one, otherwise its name.
        /// </summary>
        public static string ExplainErr(CKExplainEnum nFunctionCode, int nErrorCode)
        {
            Enum errorEnum;
            if (nErrorCode > -100)
            {
                switch (nFunctionCode)
                {
                    case CKExplainEnum.CKAuthError:
                        errorEnum = (CKAuthErrorEnum)nErrorCode;
                        break;
                    case CKExplainEnum.CKSiteCodeError:
                        errorEnum = (CKCodeErrorEnum)nErrorCode;
                        break;
                    case CKExplainEnum.CKSaveSiteKeyError:
                        errorEnum = (CKKeyErrorEnum)nErrorCode;
                        break;
                    case CKExplainEnum.CKInitializeError:
                        errorEnum = (CKInitErrorEnum)nErrorCode;
                        break;
                    default:
                        return "Unknown error";
                }
            }
            else
            {
                errorEnum = (CKGeneralErrorEnum)nErrorCode;
            }
            var strError = errorEnum.ToString();

            DescriptionAttribute[] attributes = (DescriptionAttribute[])errorEnum.GetType().GetField(strError).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                strError = attributes[0].Description;
            }

            return strError;
        }

        public int RegisterTransfer(string DirectoryPath)
        {
            return -100;
        }
        public int TransferOut(string DirectoryPath)
        {
            return -100;
        }
        public int TransferIn(string DirectoryPath)
        {
            return -100;
        }

        /// <summary>
        /// Requires initialization and a nonzero value in the Code slot, then overwrites all slots
        /// with a default LargeInteger. Returns 0, the FossKeyException code, or -3 for any other
        /// exception.
        /// </summary>
        public int KillLicense()
        {
            int retVal = 0;

            try
            {
                if (!_init)
                {
                    throw new FossKeyException(CKKillErrorEnum.CKKillInitFail);
                }

                if (new SerialHelper(this).GetRst(SerialHelper.Offset.Code) == 0)
                {
                    throw new FossKeyException(CKKillErrorEnum.CKKillNotAutorized);
                }

                new SerialHelper(this).SetRst(SerialHelper.Offset.All, new LargeInteger());
            }
            catch (FossKeyException ex)
            {
                retVal = ex.ErrorCode;
            }
            catch (Exception)
            {
                retVal = -3;
            }

            return retVal;
        }

        #endregion



    }
}
