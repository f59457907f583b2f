// Stand-in for the enumerations of the ADODB COM library (ActiveX Data Objects), with ADO's values.
namespace ADODB
{
    public enum AffectEnum
    {
        adAffectCurrent = 1,
        adAffectGroup = 2,
        adAffectAll = 3,
        adAffectAllChapters = 4
    }

    public enum CommandTypeEnum
    {
        adCmdUnspecified = -1,
        adCmdText = 1,
        adCmdTable = 2,
        adCmdStoredProc = 4,
        adCmdUnknown = 8,
        adCmdFile = 256,
        adCmdTableDirect = 512
    }

    public enum CursorLocationEnum
    {
        adUseNone = 1,
        adUseServer = 2,
        adUseClient = 3
    }

    public enum CursorTypeEnum
    {
        adOpenUnspecified = -1,
        adOpenForwardOnly = 0,
        adOpenKeyset = 1,
        adOpenDynamic = 2,
        adOpenStatic = 3
    }

    public enum LockTypeEnum
    {
        adLockUnspecified = -1,
        adLockReadOnly = 1,
        adLockPessimistic = 2,
        adLockOptimistic = 3,
        adLockBatchOptimistic = 4
    }

    public enum SearchDirectionEnum
    {
        adSearchBackward = -1,
        adSearchForward = 1
    }

    public enum PersistFormatEnum
    {
        adPersistADTG = 0,
        adPersistXML = 1
    }

    public enum FieldAttributeEnum
    {
        adFldUnspecified = -1,
        adFldMayDefer = 0x2,
        adFldUpdatable = 0x4,
        adFldUnknownUpdatable = 0x8,
        adFldFixed = 0x10,
        adFldIsNullable = 0x20,
        adFldMayBeNull = 0x40,
        adFldLong = 0x80,
        adFldRowID = 0x100,
        adFldRowVersion = 0x200,
        adFldCacheDeferred = 0x1000
    }

    public enum ParameterDirectionEnum
    {
        adParamUnknown = 0,
        adParamInput = 1,
        adParamOutput = 2,
        adParamInputOutput = 3,
        adParamReturnValue = 4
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
