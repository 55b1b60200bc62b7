/*
 * Stores two numbers, Code and Key, interleaved bit by bit in one decimal number on the first line
 * of the license file, and derives a 16-bit serial ID from Code. Bit i of Code sits at bit 2i of
 * the stored number and bit i of Key at bit 2i+1, so Code 3 and Key 1 are stored as 7. GetRst
 * pulls one number back out, and SetRst rewrites one while keeping the other.
 */
using System;

using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using GalleLin.ServerCommon.LicenseSDK;


namespace GalleLin.Ultra.UI.Badge
{
    internal class SerialHelper
    {
        #region Enums

        public enum Offset
        {
            Code = 0,
            Key = 1,
            All = 2
        }

        #endregion

        #region Methods

        protected FossKey fossKey;
        protected string _licenseFileName;
        public SerialHelper(FossKey fossKey)
        {
            this.fossKey = fossKey;
            // The file name is taken once, when the helper is built.
            this._licenseFileName = fossKey._licenseFileName;
        }

        public UInt16 GetSerialID()
        {
            LargeInteger Rtncode = GetRst(Offset.Code);

            // A Code of zero means none is stored yet, so a random 64-byte value is created and
            // saved.
            if (Rtncode == 0)
            {
                Byte[] BuffRand = new byte[64];
                RandomNumberGenerator.Fill(BuffRand);

                Rtncode = new LargeInteger(BuffRand);

                SetRst(Offset.Code, Rtncode);
            }

            // The ID depends on both the stored Code and the machine name.
            return (Util.Crc16.calc(Rtncode.ToString() + "_" + Environment.MachineName));
        }

        public LargeInteger GetRst(Offset offset)
        {
            LargeInteger result = new LargeInteger();
            LargeInteger mixvalue = new LargeInteger();
            ReadRst(ref mixvalue);

            LargeInteger comparevalue = new LargeInteger(1 << (int)offset);
            LargeInteger bitvalue = new LargeInteger(1);

            // With 7 stored, reading Code tests bits 1 and 4, sets result bits 1 and 2, gets 3,
            // and stops at 16.
            while (mixvalue >= comparevalue)
            {
                if ((mixvalue & comparevalue) != 0)
                {
                    result = result | bitvalue;
                }
                comparevalue = comparevalue << 2;
                bitvalue = bitvalue << 1;
            }
            return result;
        }
        public void ReadRst(ref LargeInteger mixvalue)
        {

            try
            {
                // A missing file, no lines or an empty first line leave mixvalue as passed in.
                if (File.Exists(_licenseFileName))
                {
                    var lines = File.ReadAllLines(_licenseFileName);
                    if (lines.Length > 0)
                    {
                        string NumberStr = lines[0];
                        if (!string.IsNullOrEmpty(NumberStr))
                            mixvalue = new LargeInteger(NumberStr, 10);
                    }
                }
            }
            catch
            {
                // A file that cannot be read leaves mixvalue unchanged.
            }
        }
        public void SetRst(Offset offset, LargeInteger rst)
        {
            LargeInteger mixvalue = rst;
            if (offset != Offset.All)
            {
                ReadRst(ref mixvalue);

                // Each step sets this offset's bit and then clears it again if rst's bit is 0. The
                // loop runs while either value still has higher bits, so old high bits of this
                // offset get cleared.
                for (LargeInteger bitvalue = new LargeInteger(1), comparevalue = new LargeInteger((long)1 << (int)offset); (rst >= bitvalue || mixvalue >= comparevalue); bitvalue = bitvalue << 1, comparevalue = comparevalue << 2)
                {
                    mixvalue = mixvalue | comparevalue;
                    if ((rst & bitvalue) == 0)
                    {
                        mixvalue = mixvalue ^ comparevalue;
                    }
                }
            }
            // With an empty file name nothing is written; otherwise the parent folder is created
            // first.
            if (!string.IsNullOrEmpty(_licenseFileName))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_licenseFileName));
                File.WriteAllText(_licenseFileName, mixvalue.ToString());
            }
        }
        #endregion
    }
}
