/*
 * Manages a software license held as a big-number key pair, creating site codes and checking and
 * storing site keys for one company. InitFossKey must succeed first: it parses the master and user
 * keys into the modulus and exponent, checks the company exists and sets the init flag that every
 * other instance method tests. GetSiteCode encrypts a serial-based structure into a dashed hex
 * string. SaveSiteKey and GetAuthorization2 decode a key by raising each block to the same
 * exponent, check its CRC and load it into siteKeyStruct. GetLevel, GetDate and GetOption then
 * read bit fields from that loaded data. Database access goes through a fresh DI scope per call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Models.MillenniumMaster;

namespace GalleLin.ServerCommon.LicenseSDK
{
	public class FossKey
	{
		/// <summary>
		/// Each database call creates its own scope from this factory and disposes it before
		/// returning, so no data provider outlives a single call.
		/// </summary>
		protected IServiceScopeFactory scopeFactory;
		public ILogger Logger { get; private set; }

		public FossKey(IServiceScopeFactory scopeFactory, ILogger logger)
		{
			this.scopeFactory = scopeFactory;
			Logger = logger;

		} // FossKey

		/// <summary>
		/// Opens the master data provider and returns the company list for CompanyID; InitFossKey
		/// treats an empty list as an unknown company.
		/// </summary>
		public IList<Company> GetCompanies(int CompanyID)
		{
			using var scope = scopeFactory.CreateScope();
			var disparser = scope.ServiceProvider.GetService<IMillenniumMaster>()!;
			disparser.Open();
			var result = disparser.Companies_GetList(CompanyID);
			return result;
		} // GetCompanies

		/// <summary>
		/// Writes Data for the company through Companies_Update, passing null for its other two
		/// arguments.
		/// </summary>
		public void UpdateCompany(int CompanyID, string Data)
		{
			using var scope = scopeFactory.CreateScope();
			var disparser = scope.ServiceProvider.GetService<IMillenniumMaster>()!;
			disparser.Open();
			disparser.Companies_Update(CompanyID, null, Data, null);
		} // UpdateCompany

		//Initializes the dll using the keys obtained from Rainbow
		public int InitFossKey(string strMasterKey, string strUserKey, int companyID)
		{
			var nRet = CKInitErrorEnum.CKInitOk;

			try
			{
				//if the key has not been initialized, do so
				if (!_init)
				{
					// Both hex strings are parsed before the company check, so a missing company
					// still leaves the new modulus, exponent and CompanyID in place while the init
					// flag stays false.
					modulus = new LargeInteger(strMasterKey, 16);
					exponent = new LargeInteger(strUserKey, 16);

					CompanyID = companyID;
					if (GetCompanies(companyID).Count == 0)
						throw new FossKeyException(CKInitErrorEnum.CKInitCompanyNotFound);

					//set init flag to true
					_init = true;
				}
			}
			catch (FossKeyException err)
			{
				nRet = (CKInitErrorEnum)err.ErrorCode;
			}
			catch
			{
				// Any exception other than FossKeyException, for example a parse failure on a key
				// string, is reported as this code.
				nRet = CKInitErrorEnum.CKInitMasterKeyCRCFail;
			}

			return (int)nRet;

		} // InitFossKey

		//Close this DLL object (uninitializing it)
		public void EndFossKey()
		{
			_init = false;
		} // EndFossKey

		//Generate a new site code string
		public int GetSiteCode(ref string strSiteCode)
		{
			// Stays at the not-initialized code when the init flag is false; strSiteCode is
			// cleared first, so every failure hands back an empty string.
			var nRet = CKCodeErrorEnum.CKCodeFossKeyNotInit;

			try
			{
				strSiteCode = "";
				if (_init)
				{
					SiteCodeStruct SiteCode = new SiteCodeStruct();
					SiteCode.SerialID = new SerialHelper(this).GetSerialID();

					SiteCode.vers = 1;
					SiteCode.reserv = 0;

					//get a CRC since the software end has no checksum
					byte[] siteCodeBytes = Util.StructToByte(SiteCode);
					// The CRC covers all but the final two bytes of the serialized struct; the
					// struct is serialized again afterwards so the encrypted value includes the
					// CRC.
					SiteCode.crc = Util.Crc16.calc(siteCodeBytes, siteCodeBytes.Length - 2);

					//encode
					LargeInteger temp = new LargeInteger(Util.StructToByte(SiteCode));
					// Encryption is the struct bytes, read as one number, raised to the exponent
					// modulo the modulus.
					temp = temp.modPow(exponent, modulus);

					//add a checksum byte to the end of the code
					int CRC = Util.Crc16.calc(temp.ToHexString());
					// Folds the 16-bit CRC into one byte by XORing its high byte into its low
					// byte: 0x1234 gives 0x12 ^ 0x34 = 0x26, written as two hex digits after the
					// cipher text.
					CRC = (CRC >> 8 ^ CRC) & 0xFF;

					//convert the cipher text to hex and
					//get a CRC checksum
					strSiteCode = string.Format("{0}{1:X2}", temp.ToHexString(), CRC);

					//break the string up into human readable chunks
					strSiteCode = Util.SplitString(strSiteCode);

					//set the success variable
					nRet = CKCodeErrorEnum.CKCodeOk;
				}
			}
			catch
			{
				nRet = CKCodeErrorEnum.CKCodeEntryFileOpenFail;
			}

			return (int)nRet;

		} // GetSiteCode

		/// <summary>
		/// Discards the result code, so callers cannot tell a failure from an empty code except by
		/// the empty string.
		/// </summary>
		public string GetSiteCode2()
		{
			string sitecode = "";
			GetSiteCode(ref sitecode);
			return sitecode;
		} // GetSiteCode2

		//Save a site code to the eToken
		public int SaveSiteKey(string strSiteKey, bool SaveToDatabase = true)
		{
			try
			{
				if (!_init)
					throw new FossKeyException(CKGeneralErrorEnum.CKGeneralInitNotCalled);

				// The dash-free form is what is validated, decoded and finally stored.
				string strSite = Util.UnsplitString(strSiteKey);

				if (!Util.IsInputStringValid(strSite))
				{
					if (strSiteKey.Length > 1)
						throw new FossKeyException(CKKeyErrorEnum.CKKeyEntryCRCFail);
					else
						throw new FossKeyException(CKAuthErrorEnum.CKAuthNotPresent);
				}

				//get site code number minus checksum
				var siteKeyNumber = new LargeInteger(strSite.Substring(0, strSite.Length - 2), 16);

				// Number of modulus-sized blocks in the key, rounded up: a 130-bit key under a
				// 64-bit modulus gives 2 + 1 = 3 blocks, so data is 24 bytes.
				int nBytes = (siteKeyNumber.bitCount() / modulus.bitCount()) + (siteKeyNumber.bitCount() % modulus.bitCount() == 0 ? 0 : 1);

				byte[] data = new byte[nBytes * 8];

				for (var i = 0; i < data.Length; i += 8)
				{
					//decode
					var val = ((siteKeyNumber >> ((i / 8) * modulus.bitCount())) & ((new LargeInteger(1) << modulus.bitCount()) - 1)).modPow(exponent, modulus);
					var bytes = val.getBytes();
					// Each decoded block is right-aligned in its 8-byte slot, so a short value
					// gets leading zero bytes.
					Array.Copy(bytes, 0, data, i + (8 - bytes.Length), Math.Min(8, bytes.Length));
				}
				siteKeyStruct = new SiteKeyStruct(data);
				siteKeyStruct.SerialID = new SerialHelper(this).GetSerialID();
				// The local serial ID replaces the decoded one before the CRC test, so the test
				// covers this machine's serial as well as the decoded data; siteKeyStruct is
				// already replaced even when this test fails.
				if (Util.Crc16.calc(siteKeyStruct.ToBytes()) != 0)
					throw new FossKeyException(CKKeyErrorEnum.CKKeyEntryCheckFail);

				{
					// Stores the full key value, checksum digits included, at the key offset;
					// SaveToDatabase is passed through to SerialHelper.
					new SerialHelper(this).SetRst(SerialHelper.Offset.Key, new LargeInteger(strSite, 16), SaveToDatabase);
					//done
					return 0;
				}
			}
			catch (System.IO.IOException)
			{
				// File errors give -3, FossKey errors their own code and anything else -1.
				return -3;
			}
			catch (FossKeyException exc)
			{
				return exc.ErrorCode;
			}
			catch
			{
				return -1;
			}
		} // SaveSiteKey

		/// <summary>
		/// Reads the stored key back through SerialHelper and runs the same validation and decoding
		/// as SaveSiteKey, loading siteKeyStruct for GetLevel, GetDate and GetOption; only
		/// IOException (as -4) and FossKeyException are caught, so other exceptions reach the
		/// caller.
		/// </summary>
		public int GetAuthorization2(int nDecrement)
		{
			int nRet = 0;

			try
			{
				if (!_init)
					throw new FossKeyException(CKAuthErrorEnum.CKAuthInitFail);

				//get the site key from the etoken
				string strSiteKey = new SerialHelper(this).GetRst(SerialHelper.Offset.Key).ToHexString();

				if (!Util.IsInputStringValid(strSiteKey))
				{
					if (strSiteKey.Length > 1)
						throw new FossKeyException(CKAuthErrorEnum.CKAuthSiteKeyCRC);
					else
						throw new FossKeyException(CKAuthErrorEnum.CKAuthNotPresent);
				}

				//get site code number minus checksum
				var siteKeyNumber = new LargeInteger(strSiteKey.Substring(0, strSiteKey.Length - 2), 16);

				int nBytes = (siteKeyNumber.bitCount() / modulus.bitCount()) + (siteKeyNumber.bitCount() % modulus.bitCount() == 0 ? 0 : 1);

				byte[] data = new byte[nBytes * 8];

				for (var i = 0; i < data.Length; i += 8)
				{
					//decode
					var val = ((siteKeyNumber >> ((i / 8) * modulus.bitCount())) & ((new LargeInteger(1) << modulus.bitCount()) - 1)).modPow(exponent, modulus);
					var bytes = val.getBytes();
					Array.Copy(bytes, 0, data, i + (8 - bytes.Length), Math.Min(8, bytes.Length));
				}
				siteKeyStruct = new SiteKeyStruct(data);
				siteKeyStruct.SerialID = new SerialHelper(this).GetSerialID();
				if (Util.Crc16.calc(siteKeyStruct.ToBytes()) != 0)
					throw new FossKeyException(CKAuthErrorEnum.CKAuthEntryCheckFail);


			}
			catch (System.IO.IOException)
			{
				nRet = -4;
			}
			catch (FossKeyException exc)
			{
				nRet = exc.ErrorCode;
			}
			return nRet;

		} // GetAuthorization2

		public int GetLevel(int GroupID, int Length, int DefaultValue)
		{
			int nRet = DefaultValue;

			try
			{
				// Keeps the low 32 - Length bits of the group's word: Length 8 gives 0x00FFFFFF,
				// Length 0 the whole word; an out-of-range group or any exception returns
				// DefaultValue.
				uint mask = (uint)((1L << (32 - Length)) - 1);
				if ((GroupID < siteKeyStruct.UserData.Length))
				{
					nRet = (int)(siteKeyStruct.UserData[GroupID] & mask);
				}
			}
			catch
			{ }
			return nRet;

		} // GetLevel

		public DateTime GetDate(int GroupID)
		{
			if ((GroupID >= siteKeyStruct.UserData.Length))
			{
				return DateTime.MaxValue;
			}
			// Length 0 reads the whole 32-bit word as a day count from the base date.
			int DaysFrom1963 = GetLevel(GroupID, 0, 0);
			// Counts below 13000, including zero and values that become negative when cast to int,
			// mean no date and give DateTime.MaxValue.
			if (DaysFrom1963 < 13000)
			{
				return DateTime.MaxValue;
			}
			else
			{
				return new DateTime(1963, 1, 1).AddDays(DaysFrom1963);
			}
		} // GetDate

		public int GetOption(int GroupID, int nNumberOfOptions, int nOptionNumber)
		{
			int nRet = -1;

			try
			{
				if (nOptionNumber <= nNumberOfOptions)
				{
					// Options are numbered from the top bit down: option 1 tests bit 31 and option
					// 32 tests bit 0; C# uses only the low five bits of a shift count, so option 0
					// tests the same bit as option 32.
					uint mask = 1u << (32 - nOptionNumber);
					if ((GroupID < siteKeyStruct.UserData.Length))
					{
						nRet = 0;
						if ((siteKeyStruct.UserData[GroupID] & mask) != 0)
						{
							nRet = (int)1;
						}
					}
				}
			}

			catch
			{

			}

			// -1 when the option number exceeds the option count, the group is out of range or an
			// exception occurs; otherwise 0 or 1 for the bit.
			return nRet;

		} // GetOption


		/// <summary>
		/// Turns a result code into its Description text: (CKSiteCodeError, -2) gives the
		/// CKCodeEntryFileOpenFail text and any code of -124 gives the CKGeneralInitNotCalled text.
		/// </summary>
		public static string ExplainErr(CKExplainEnum nFunctionCode, int nErrorCode)
		{//This function describes return codes from other functions

			Enum en;

			// Codes above -100 are read in the enum of the named operation; a function code with
			// no case here returns "Unknown error".
			if (nErrorCode > -100)
			{
				switch (nFunctionCode)
				{
					case CKExplainEnum.CKAuthError:
						en = (CKAuthErrorEnum)nErrorCode;
						break;

					case CKExplainEnum.CKSiteCodeError:
						en = (CKCodeErrorEnum)nErrorCode;
						break;
					case CKExplainEnum.CKSaveSiteKeyError:
						en = (CKKeyErrorEnum)nErrorCode;
						break;
					case CKExplainEnum.CKInitializeError:
						en = (CKInitErrorEnum)nErrorCode;
						break;
					default:
						return "Unknown error";
				}
			}
			else
			{
				en = (CKGeneralErrorEnum)nErrorCode;
			}

			// Enum.ToString gives the member name, or the number when no member has that value, in
			// which case no field is found and the numeric string is returned.
			string val = en.ToString();
			var field = en.GetType().GetField(val);
			if (field == null)
				return val;
			System.ComponentModel.DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
			if (attributes.Length > 0)
			{
				val = attributes[0].Description;
			}
			return val;
		} // ExplainErr

		/// <summary>
		/// Returns -100 whatever path is given; TransferOut and TransferIn below do the same.
		/// </summary>
		public static int RegisterTransfer(string DirectoryPath)
		{
			return -100;
		} // RegisterTransfer

		public static int TransferOut(string DirectoryPath)
		{
			return -100;
		} // TransferOut
		public static int TransferIn(string DirectoryPath)
		{
			return -100;
		} // TransferIn

		/// <summary>
		/// Needs the init flag and a nonzero value at the code offset, then overwrites every offset
		/// with a new LargeInteger and saves to the database; unexpected exceptions return -3.
		/// </summary>
		public int KillLicense()
		{
			//the return value of this command.
			int nRet = 0;

			try
			{
				//check to see if the keys have been initialized
				if (!_init)
					throw new FossKeyException(CKKillErrorEnum.CKKillInitFail);

				//check to see if there is a license to kill
				if (new SerialHelper(this).GetRst(SerialHelper.Offset.Code) == (LargeInteger)0)
					throw new FossKeyException(CKKillErrorEnum.CKKillNotAutorized);

				//now do the work
				new SerialHelper(this).SetRst(SerialHelper.Offset.All, new LargeInteger(), true);
			}
			catch (FossKeyException exc)
			{
				nRet = exc.ErrorCode;
			}
			catch
			{
				nRet = -3;
			}

			return nRet;
		} // KillLicense


		/// <summary>
		/// The same exponent both encrypts site codes and decodes site keys, with the master key as
		/// modulus.
		/// </summary>
		LargeInteger exponent;//user_key
		LargeInteger modulus;//master_key

		/// <summary>
		/// Holds the last decoded key, set by SaveSiteKey or GetAuthorization2, and read by
		/// GetLevel, GetDate and GetOption.
		/// </summary>
		SiteKeyStruct siteKeyStruct;

		/// <summary>
		/// Set only when InitFossKey succeeds and cleared by EndFossKey, which leaves the keys and
		/// decoded key data as they are.
		/// </summary>
		bool _init;

		public int CompanyID { get; private set; } = 0;

	} // FossKey

	/// <summary>
	/// Carries a result code from any of the enum families as a plain int, so one catch clause can
	/// return it directly; the constructors pass no message to Exception.
	/// </summary>
	internal class FossKeyException : System.Exception
	{
		public FossKeyException(CKGeneralErrorEnum ErrorEnum)
		{
			ErrorCode = (int)ErrorEnum;

		} // FossKeyException

		public FossKeyException(CKInitErrorEnum ErrorEnum)
		{
			ErrorCode = (int)ErrorEnum;

		} // FossKeyException

		public FossKeyException(CKCodeErrorEnum ErrorEnum)
		{
			ErrorCode = (int)ErrorEnum;

		} // FossKeyException

		public FossKeyException(CKKeyErrorEnum ErrorEnum)
		{
			ErrorCode = (int)ErrorEnum;

		} // FossKeyException

		public FossKeyException(CKAuthErrorEnum ErrorEnum)
		{
			ErrorCode = (int)ErrorEnum;

		} // FossKeyException

		public FossKeyException(CKKillErrorEnum ErrorEnum)
		{
			ErrorCode = (int)ErrorEnum;

		} // FossKeyException

		public int ErrorCode { get; private set; }
	} // FossKeyException
}
