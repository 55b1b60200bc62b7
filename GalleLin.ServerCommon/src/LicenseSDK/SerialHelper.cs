/*
 * Keeps two values interleaved bit by bit inside the company's Data field, a base-10 number string
 * read and written through fossKey: Code uses the even bit positions, Key the odd ones. GetRst
 * pulls one stream out and SetRst writes one stream back, leaving the other in place. GetSerialID
 * builds on both to derive a 16-bit ID.
 */
using System;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using GalleLin.DataProvider.Models.MillenniumMaster;
using static GalleLin.ServerCommon.LicenseSDK.Util;

namespace GalleLin.ServerCommon.LicenseSDK;

internal class SerialHelper
{
    protected FossKey fossKey;

    public SerialHelper(FossKey fossKey)
    {
        this.fossKey = fossKey;
    }

    public ushort GetSerialID()
    {
        LargeInteger code = GetRst(Offset.Code);
        // A zero Code means none is stored yet, so a random 64-byte value is created and saved,
        // making later calls reuse it.
        if (code == 0)
        {
            byte[] data = new byte[64];
            RandomNumberGenerator.Fill(data);
            code = new LargeInteger(data);
            SetRst(Offset.Code, code);
        }
        // The CRC combines the stored code with the machine name, so the same stored code yields
        // different IDs on different machines.
        var id = string.Concat(code.ToString(), "_", Environment.MachineName);
        return Crc16.calc(id);
    }

    public LargeInteger GetRst(Offset offset)
    {
        LargeInteger rst = new LargeInteger();
        LargeInteger data = new LargeInteger();
        var companies = fossKey.GetCompanies(fossKey.CompanyID);
        if (companies.Count > 0)
        {
            string? companyData = companies[0].Data;
            if (!string.IsNullOrEmpty(companyData))
            {
                data = new LargeInteger(companyData, 10);
            }
        }

        // Reads every second bit starting at offset; for example, data 6 (binary 110) gives 2 for
        // Code and 1 for Key.
        LargeInteger masked = new LargeInteger((long)(1 << (int)offset));
        LargeInteger bit = new LargeInteger(1L);
        while (data >= masked)
        {
            if ((data & masked) != 0)
            {
                rst |= bit;
            }
            masked <<= 2;
            bit <<= 1;
        }
        return rst;
    }

    public void SetRst(Offset offset, LargeInteger rst, bool SaveToDatabase = true)
    {
        LargeInteger Data = rst;
        // With All, rst replaces the whole stored value and no interleaving is done.
        if (offset != Offset.All)
        {
            var companies = fossKey.GetCompanies(fossKey.CompanyID);
            if (companies.Count > 0)
            {
                string? companyData = companies[0].Data;
                if (!string.IsNullOrEmpty(companyData))
                {
                    Data = new LargeInteger(companyData, 10);
                }
            }
            LargeInteger bit;
            LargeInteger masked;
            // Each slot bit is first set, then cleared again when the matching rst bit is zero.
            // The loop also runs while Data reaches the slot, so stale higher bits get cleared.
            // For example, Data 6 with Code set to 1 becomes 3.
            for (bit = new LargeInteger(1L), masked = new LargeInteger((long)(1 << (int)offset));
                 rst >= bit || Data >= masked;
                 bit <<= 1, masked <<= 2)
            {
                Data |= masked;
                if ((rst & bit) == 0)
                {
                    Data ^= masked;
                }
            }
        }

        if (SaveToDatabase)
        {
            try
            {
                fossKey.UpdateCompany(fossKey.CompanyID, Data.ToString());
            }
            catch (Exception ex)
            {
                // The failure is logged with the company ID and then rethrown to the caller.
                fossKey.Logger.LogError(ex, "GalleLin.ServerCommon.LicenseSDK.SerialHelper Companies_Update failed Company: {0}", fossKey.CompanyID);
                throw;
            }
        }
    }

    public enum Offset
    {
        Code = 0,
        Key = 1,
        All = 2
    }
}
