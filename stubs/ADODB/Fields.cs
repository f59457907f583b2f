// Stand-in for ADODB.Fields and ADODB.Field of the ADODB COM library (ActiveX Data Objects). Each
// field is a column of the DataTable behind the Recordset; its ADO type is kept with the column.
using System;
using System.Collections;
using System.Data;

namespace ADODB
{
    public class Fields : IEnumerable
    {
        internal const string AdoTypeProperty = "adoType";

        private readonly Recordset mRecordset;

        internal Fields(Recordset recordset)
        {
            mRecordset = recordset;
        }

        /// <summary>A field by name (case ignored, as in ADO) or by zero-based position.</summary>
        public Field this[object Index]
        {
            get
            {
                DataColumnCollection columns = mRecordset.Table.Columns;
                DataColumn column;
                if (Index is string name)
                {
                    column = columns[name];
                }
                else
                {
                    int position = Convert.ToInt32(Index);
                    column = position >= 0 && position < columns.Count ? columns[position] : null;
                }
                if (column == null)
                {
                    throw Recordset.AdoError(3265, "Item cannot be found in the collection corresponding to the requested name or ordinal.");
                }
                return new Field(mRecordset, column);
            }
        }

        /// <summary>
        /// Adds a column. Only a closed recordset takes new fields, as in ADO. DefinedSize limits
        /// the length of text fields.
        /// </summary>
        public void Append(string Name, DataTypeEnum Type, int DefinedSize = 0, FieldAttributeEnum Attrib = FieldAttributeEnum.adFldUnspecified, object FieldValue = null)
        {
            if (mRecordset.IsOpen)
            {
                throw Recordset.AdoError(3219, "Operation is not allowed in this context.");
            }
            // Attrib and FieldValue are ignored in this stub, whereas ADO keeps Attrib as the new
            // field's Attributes.
            var column = new DataColumn(Name, ClrType(Type));
            column.ExtendedProperties[AdoTypeProperty] = ((int)Type).ToString();
            if (column.DataType == typeof(string) && DefinedSize > 0)
            {
                column.MaxLength = DefinedSize;
            }
            mRecordset.Table.Columns.Add(column);
        }

        public IEnumerator GetEnumerator()
        {
            foreach (DataColumn column in mRecordset.Table.Columns)
            {
                yield return new Field(mRecordset, column);
            }
        }

        internal static Type ClrType(DataTypeEnum type)
        {
            switch (type)
            {
                case DataTypeEnum.adBoolean:
                    return typeof(bool);
                case DataTypeEnum.adTinyInt:
                    return typeof(sbyte);
                case DataTypeEnum.adUnsignedTinyInt:
                    return typeof(byte);
                case DataTypeEnum.adSmallInt:
                    return typeof(short);
                case DataTypeEnum.adUnsignedSmallInt:
                    return typeof(ushort);
                case DataTypeEnum.adInteger:
                    return typeof(int);
                case DataTypeEnum.adUnsignedInt:
                    return typeof(uint);
                case DataTypeEnum.adBigInt:
                    return typeof(long);
                case DataTypeEnum.adUnsignedBigInt:
                    return typeof(ulong);
                case DataTypeEnum.adSingle:
                    return typeof(float);
                case DataTypeEnum.adDouble:
                    return typeof(double);
                case DataTypeEnum.adCurrency:
                case DataTypeEnum.adDecimal:
                case DataTypeEnum.adNumeric:
                case DataTypeEnum.adVarNumeric:
                    return typeof(decimal);
                case DataTypeEnum.adDate:
                case DataTypeEnum.adDBDate:
                case DataTypeEnum.adDBTimeStamp:
                case DataTypeEnum.adFileTime:
                    return typeof(DateTime);
                case DataTypeEnum.adDBTime:
                    return typeof(TimeSpan);
                case DataTypeEnum.adGUID:
                    return typeof(Guid);
                case DataTypeEnum.adBinary:
                case DataTypeEnum.adVarBinary:
                case DataTypeEnum.adLongVarBinary:
                    return typeof(byte[]);
                case DataTypeEnum.adChar:
                case DataTypeEnum.adWChar:
                case DataTypeEnum.adBSTR:
                case DataTypeEnum.adVarChar:
                case DataTypeEnum.adLongVarChar:
                case DataTypeEnum.adVarWChar:
                case DataTypeEnum.adLongVarWChar:
                    return typeof(string);
                default:
                    return typeof(object);
            }
        }
    }

    public class Field
    {
        private readonly Recordset mRecordset;
        private readonly DataColumn mColumn;

        internal Field(Recordset recordset, DataColumn column)
        {
            mRecordset = recordset;
            mColumn = column;
        }

        public DataTypeEnum Type
        {
            get
            {
                object stored = mColumn.ExtendedProperties[Fields.AdoTypeProperty];
                return stored == null ? DataTypeEnum.adVariant : (DataTypeEnum)int.Parse(stored.ToString());
            }
        }

        /// <summary>
        /// The value in the current record; a database null reads as DBNull.Value. Reading or
        /// writing with no current record (BOF or EOF) is an error, as in ADO.
        /// </summary>
        public object Value
        {
            get { return mRecordset.CurrentRow()[mColumn]; }
            set { mRecordset.SetValue(mColumn, value ?? DBNull.Value); }
        }
    }
}
