// Stand-in for the enumerations of the ADODB COM library (ActiveX Data Objects), with ADO's values.
namespace ADODB
{
    public enum AffectEnum
    {
        adAffectCurrent = 1,
        adAffectAll = 3,
    }

    public enum CommandTypeEnum
    {
        adCmdUnspecified = -1,
        adCmdText = 1,
        adCmdStoredProc = 4,
        adCmdUnknown = 8,
        adCmdTableDirect = 512
    }

    public enum CursorLocationEnum
    {
        adUseServer = 2,
        adUseClient = 3
    }

    public enum CursorTypeEnum
    {
        adOpenUnspecified = -1,
        adOpenForwardOnly = 0,
        adOpenStatic = 3
    }

    public enum LockTypeEnum
    {
        adLockUnspecified = -1,
        adLockReadOnly = 1,
        adLockOptimistic = 3,
    }

    public enum SearchDirectionEnum
    {
        adSearchBackward = -1,
        adSearchForward = 1
    }

    public enum PersistFormatEnum
    {
        adPersistADTG = 0,
    }

    public enum FieldAttributeEnum
    {
        adFldUnspecified = -1,
        adFldIsNullable = 0x20,
    }

    public enum DataTypeEnum
    {
        adEmpty = 0,
        adSmallInt = 2,
        adInteger = 3,
        adSingle = 4,
        adDouble = 5,
        adCurrency = 6,
        adDate = 7,
        adBSTR = 8,
        adIDispatch = 9,
        adError = 10,
        adBoolean = 11,
        adVariant = 12,
        adIUnknown = 13,
        adDecimal = 14,
        adTinyInt = 16,
        adUnsignedTinyInt = 17,
        adUnsignedSmallInt = 18,
        adUnsignedInt = 19,
        adBigInt = 20,
        adUnsignedBigInt = 21,
        adFileTime = 64,
        adGUID = 72,
        adBinary = 128,
        adChar = 129,
        adWChar = 130,
        adNumeric = 131,
        adUserDefined = 132,
        adDBDate = 133,
        adDBTime = 134,
        adDBTimeStamp = 135,
        adChapter = 136,
        adPropVariant = 138,
        adVarNumeric = 139,
        adVarChar = 200,
        adLongVarChar = 201,
        adVarWChar = 202,
        adLongVarWChar = 203,
        adVarBinary = 204,
        adLongVarBinary = 205,
        adArray = 0x2000
    }
}
