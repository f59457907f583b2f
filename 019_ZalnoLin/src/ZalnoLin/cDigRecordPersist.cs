/*
 * Writes an ADO recordset to a file in ADTG format, either a recordset fetched with a SQL query or
 * one the caller already holds, and can encrypt the result. Both public methods take the same
 * path. They check the destination name and folder, delete or refuse an existing file, and reject
 * a recordset with no rows. They then either save straight to the destination, or save to a
 * temporary file that cDigSenEncrypt encrypts into the destination before the temporary file is
 * deleted. Failures are VB Err numbers raised inside the try; the catch maps each one to an error
 * naming the method and raises it again.
 */
using System;
using System.Runtime.InteropServices;
using ADODB;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ZalnoLin
{
	[ProgId("cDigRecordPersist_NET.cDigRecordPersist")]
	public partial class cDigRecordPersist
	{

		private cFileUtil mobjFileUtil;
		private clsCryptoFilterBox mobjCrypt;
		private cDigSenEncrypt mobjDigSenEnc;

		const string ASI_ENCRYPTION_TAG = "<ASI_Encryption_Passed>";

		private const string OBJ_MODULE_NAME = "cDigRecordPersist";

		public cDigRecordPersist()
		{
			mobjFileUtil = new cFileUtil();
			mobjCrypt = new clsCryptoFilterBox();
			mobjDigSenEnc = new cDigSenEncrypt();
		}

		/// <summary>
		/// Fetches the recordset from the SQL and connection arguments, then saves it the same way
		/// as SaveRecordsetToFile. It returns true after a save, and failures come out as raised
		/// errors.
		/// </summary>
		public bool SaveRecordsetToFileUsingSQL(ref string astrSQL, ref string astrServer, ref string astrDatabaseName, ref string astrUID, ref string astrPWD, ref string astrDestinationFileName, [Optional] [DefaultParameterValue(true)] ref bool ablnOverwriteFile, [Optional] [DefaultParameterValue(false)] ref bool ablnEncrypt, [Optional] [DefaultParameterValue("")] ref string astrKey)
		{
			bool SaveRecordsetToFileUsingSQL = false;
			ADODB.Recordset arsRecordSet = null;
			
			//Variables
			string strTempFileName = String.Empty;
			string lngStatus = String.Empty;
			
			Information.Err().Clear();
			
			try
			{
				if (Strings.Len(astrDestinationFileName) == 0)
				{
					// Raise throws at once, so each numbered error jumps straight to the catch,
					// where the number picks the message.
					Information.Err().Raise(555);
				}
				
				// The folder is everything up to and including the last backslash. For
				// C:\data\out.dat, InStrRev returns 8 and the folder is C:\data\. A name with no
				// backslash gives 0, which makes an empty folder, and DirExists treats that as the
				// current folder.
				if (! mobjFileUtil.DirExists(Strings.Left(astrDestinationFileName, Strings.InStrRev(astrDestinationFileName, "\\", -1, CompareMethod.Binary))))
				{
					Information.Err().Raise(558);
				}
				else
				{
					if (mobjFileUtil.FileExists(astrDestinationFileName))
					{
						if (ablnOverwriteFile)
						{
							// The existing destination is deleted before the recordset is fetched
							// or checked, so a later failure, such as no rows, leaves no file at
							// the destination.
							mobjFileUtil.KillFile(ref astrDestinationFileName);
						}
						else
						{
							Information.Err().Raise(556);
						}
					}		
					
					arsRecordSet = new ADODB.RecordsetClass();
					
					// GetRecordset takes the credentials before the server and database, which
					// differs from this method's own parameter order.
					arsRecordSet = GetRecordset(ref astrSQL, ref astrUID, ref astrPWD, ref astrServer, ref astrDatabaseName);
					
					if (arsRecordSet.EOF)
					{
						Information.Err().Raise(559, null, null, null, null);
					}
					
					if (! ablnEncrypt)
					{
						arsRecordSet.Save(astrDestinationFileName, PersistFormatEnum.adPersistADTG);
						SaveRecordsetToFileUsingSQL = true;
					}
					else
					{
						// Drops the extension and appends _Temp.txt beside the destination. In
						// C:\data\out.dat the last dot is at 12, so Left keeps 11 characters and
						// the temporary file is C:\data\out_Temp.txt.
						strTempFileName = Strings.Left(astrDestinationFileName, Strings.InStrRev(astrDestinationFileName, ".", -1, CompareMethod.Binary) - 1) + "_Temp.txt";
						
						if (Strings.Len(strTempFileName) == 0)
						{
							strTempFileName = astrDestinationFileName + "_Temp.txt";
						}
						
						if (mobjFileUtil.FileExists(strTempFileName))
						{
							mobjFileUtil.KillFile(ref strTempFileName);
						}
						
						//Save the recordset
						arsRecordSet.Save(strTempFileName, PersistFormatEnum.adPersistADTG);
						
						//encrypt the file
						// These flags go through locals because literals cannot be passed by ref.
						bool blnOverwriteFile = true;
						bool blnDeleteSourceFile = false;
						// With blnDeleteSourceFile false, EncryptFile leaves the temporary file in
						// place for the KillFile call that follows. With blnOverwriteFile true, it
						// replaces any destination it finds.
						lngStatus = mobjDigSenEnc.EncryptFile(strTempFileName, ref astrDestinationFileName, ref astrKey, ref blnOverwriteFile, ref blnDeleteSourceFile);
						SaveRecordsetToFileUsingSQL = true;
						//delete temp file
						mobjFileUtil.KillFile(ref strTempFileName);
					}
					
					if (arsRecordSet != null)
					{
						arsRecordSet.Close();
						arsRecordSet = null;
					}
				}
			}
			catch (Exception exc)
			{
                // SetProjectError loads exc into Err, so Number and Description hold either the
                // code passed to Raise or the code and message mapped from a .NET exception.
                ProjectData.SetProjectError(exc);
                int number = Information.Err().Number;
                string readErr = Information.Err().Description;
                // Once the temporary name has been built, any failure removes the temporary file.
                if (Strings.Len(strTempFileName) != 0 && mobjFileUtil.FileExists(strTempFileName))
                    mobjFileUtil.KillFile(ref strTempFileName);

                // Each known code is raised again with this method as its source and a fixed text,
                // while any other code keeps its own description. Every branch raises, so the
                // error always leaves the method.
                switch (number)
					{
					case 555 : 
						 
						Information.Err().Raise(555, "cDigRecordPersist SaveRecordsetToFileUsingSQL", "File does not exists", null, null); 
						 
						break;
					case 556 : 
						 
						Information.Err().Raise(556, "cDigRecordPersist SaveRecordsetToFileUsingSQL", "File already exists", null, null); 
						 
						break;
					case 557 : 
						 
						Information.Err().Raise(557, "cDigRecordPersist SaveRecordsetToFileUsingSQL", "File could not be created", null, null); 
						 
						break;
					case 558 : 
						 
						Information.Err().Raise(558, "cDigRecordPersist SaveRecordsetToFileUsingSQL", "Directory does not Exist", null, null); 
						 
						break;
					case 559 : 
						 
						Information.Err().Raise(559, "cDigRecordPersist SaveRecordsetToFileUsingSQL", "No records found", null, null); 
						 
						break;
					default: 
						Information.Err().Raise(number, "cDigRecordPersist SaveRecordsetToFileUsingSQL", readErr); 
						 
						break;
				}
				SaveRecordsetToFileUsingSQL = false;
				Information.Err().Clear();
			}
			return SaveRecordsetToFileUsingSQL;
		}

		/// <summary>
		/// Saves a recordset the caller already holds. After a successful save, the caller's
		/// recordset is closed.
		/// </summary>
		public bool SaveRecordsetToFile(ADODB.Recordset arsRecordSet, string astrDestinationFileName, [Optional] [DefaultParameterValue(true)] ref bool ablnOverwriteFile, [Optional] [DefaultParameterValue(false)] ref bool ablnEncrypt, [Optional] [DefaultParameterValue("")] ref string astrKey)
		{
			bool SaveRecordsetToFile = false;
            string strTempFileName = null;
            Information.Err().Clear();

            try
			{
				SaveRecordsetToFile = false;
				if (Strings.Len(astrDestinationFileName) == 0)
				{
					Information.Err().Raise(555);
				}
				
				if (! mobjFileUtil.DirExists(Strings.Left(astrDestinationFileName, Strings.InStrRev(astrDestinationFileName, "\\", -1, CompareMethod.Binary))))
				{
					Information.Err().Raise(558);
				}
				else
				{
					if (mobjFileUtil.FileExists(astrDestinationFileName))
					{
						if (ablnOverwriteFile)
						{
							mobjFileUtil.KillFile(ref astrDestinationFileName);
						}
						else
						{
							Information.Err().Raise(556);
						}
					}
					
					// rsClient refers to the caller's recordset object, so the Close below closes
					// the recordset the caller passed in.
					ADODB.Recordset rsClient = arsRecordSet;
					
					if (rsClient.EOF)
					{
						Information.Err().Raise(559, null, null, null, null);
					}
					
					if (! ablnEncrypt)
					{
						rsClient.Save(astrDestinationFileName, PersistFormatEnum.adPersistADTG);
						SaveRecordsetToFile = true;
					}
					else
					{
						strTempFileName = Strings.Left(astrDestinationFileName, Strings.InStrRev(astrDestinationFileName, ".", -1, CompareMethod.Binary) - 1) + "_Temp.txt";
						if (Strings.Len(strTempFileName) == 0)
						{
							strTempFileName = astrDestinationFileName + "_Temp.txt";
						}
						if (mobjFileUtil.FileExists(strTempFileName))
						{
							mobjFileUtil.KillFile(ref strTempFileName);
						}
						
						//Save the recordset
						rsClient.Save(strTempFileName, PersistFormatEnum.adPersistADTG);
						
						//encrypt the file
						bool blnOverwriteFile = true;
						bool blnDeleteSourceFile = false;
						mobjDigSenEnc.EncryptFile(strTempFileName, ref astrDestinationFileName, ref astrKey, ref blnOverwriteFile, ref blnDeleteSourceFile);
						SaveRecordsetToFile = true;
						//delete temp file
						mobjFileUtil.KillFile(ref strTempFileName);
					}
					
					if (rsClient != null)
					{
						rsClient.Close();
						rsClient = null;
					}
				}
			}
			catch (Exception exc)
			{
                ProjectData.SetProjectError(exc);
                int lngMsg = Information.Err().Number;
                string readErr = Information.Err().Description;
                // CompareString treats null as an empty string, so this is true once a temporary
                // name has been built. KillFile does nothing if that file was never written.
                if (Operators.CompareString(strTempFileName, null, false) != 0)
                    mobjFileUtil.KillFile(ref strTempFileName);
                switch (lngMsg)
				{
					case 555 : 
						 
						Information.Err().Raise(555, "cDigRecordPersist SaveRecordsetToFile", "File does not exists", null, null); 
						 
						break;
					case 556 : 
						 
						Information.Err().Raise(556, "cDigRecordPersist SaveRecordsetToFile", "File already exists", null, null); 
						 
						break;
					case 557 : 
						 
						Information.Err().Raise(557, "cDigRecordPersist SaveRecordsetToFile", "File could not be created", null, null); 
						 
						break;
					case 558 : 
						 
						Information.Err().Raise(558, "cDigRecordPersist SaveRecordsetToFile", "Directory does not Exist", null, null); 
						 
						break;
					case 559 : 
						 
						Information.Err().Raise(559, "cDigRecordPersist SaveRecordsetToFile", "No records found", null, null); 
						 
						break;
					default: 
						Information.Err().Raise(lngMsg, "cDigRecordPersist SaveRecordsetToFile", readErr); 
						 
						break;
				}
				SaveRecordsetToFile = false;
				Information.Err().Clear();
			}
			return SaveRecordsetToFile;
		}

		private void Class_Terminate_Renamed()
		{
			mobjFileUtil = null;
			mobjCrypt = null;
			mobjDigSenEnc = null;
		}
	}
}
