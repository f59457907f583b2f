// Stand-in for ADODB.Recordset (and its coclass RecordsetClass) of the ADODB COM library
// (ActiveX Data Objects). A client-side, disconnected recordset: the rows live in a DataTable,
// the cursor walks a DataView of it (Sort applied, deleted rows hidden), and Save/Open write and
// read the table as DataTable XML with its schema (whatever persist format is asked for).
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ADODB
{
    public class Recordset
    {
        private DataTable mTable = new DataTable("Recordset");
        private DataView mView;
        private bool mOpen;
        private int mPosition;
        // The record that AddNew started, not yet in the table until Update or a move.
        private DataRow mNewRow;
        // An existing record with changed fields, held in edit until Update or a move.
        private DataRow mEditRow;
        // Set after Delete: the cursor stays on the deleted record until it moves.
        private bool mOnDeleted;
        private string mSort = "";
        private readonly Fields mFields;

        public Recordset()
        {
            mFields = new Fields(this);
        }

        internal DataTable Table
        {
            get { return mTable; }
        }

        internal bool IsOpen
        {
            get { return mOpen; }
        }

        public Fields Fields
        {
            get { return mFields; }
        }

        public object ActiveConnection { get; set; }

        public CursorLocationEnum CursorLocation { get; set; } = CursorLocationEnum.adUseServer;

        public LockTypeEnum LockType { get; set; } = LockTypeEnum.adLockReadOnly;

        public CursorTypeEnum CursorType { get; set; } = CursorTypeEnum.adOpenForwardOnly;

        /// <summary>Field names with optional ASC or DESC, comma separated, as in ADO.</summary>
        public string Sort
        {
            get { return mSort; }
            set
            {
                mSort = value ?? "";
                if (mOpen)
                {
                    CommitPending();
                    DataRow current = mPosition >= 0 && mPosition < mView.Count ? mView[mPosition].Row : null;
                    mView.Sort = mSort;
                    mPosition = current == null ? 0 : IndexOf(current);
                }
            }
        }

        public bool EOF
        {
            get
            {
                CheckOpen();
                return !mOnDeleted && (mView.Count == 0 || mPosition >= mView.Count) && mNewRow == null;
            }
        }

        public bool BOF
        {
            get
            {
                CheckOpen();
                return !mOnDeleted && (mView.Count == 0 || mPosition < 0) && mNewRow == null;
            }
        }

        public int RecordCount
        {
            get
            {
                CheckOpen();
                return mView.Count + (mNewRow == null ? 0 : 1);
            }
        }

        /// <summary>
        /// Opens the recordset. With no source it opens the fields appended so far, empty (a
        /// fabricated recordset). A source string names a file written by Save; this stand-in has
        /// no provider to run commands through a connection.
        /// </summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType = CursorTypeEnum.adOpenUnspecified, LockTypeEnum LockType = LockTypeEnum.adLockUnspecified, int Options = -1)
        {
            if (mOpen)
            {
                throw AdoError(3705, "Operation is not allowed when the object is open.");
            }
            if (Source is string fileName)
            {
                var table = new DataTable();
                table.ReadXml(fileName);
                table.AcceptChanges();
                mTable = table;
            }
            if (CursorType != CursorTypeEnum.adOpenUnspecified)
            {
                this.CursorType = CursorType;
            }
            if (LockType != LockTypeEnum.adLockUnspecified)
            {
                this.LockType = LockType;
            }
            mView = new DataView(mTable, "", mSort, DataViewRowState.CurrentRows);
            mOpen = true;
            mPosition = 0;
            mOnDeleted = false;
        }

        public void Close()
        {
            CheckOpen();
            mOpen = false;
            mView = null;
            mNewRow = null;
            mEditRow = null;
            // The field definitions stay, so the recordset can be opened again.
            mTable = mTable.Clone();
        }

        /// <summary>
        /// On an empty recordset (BOF and EOF both true), MoveFirst and MoveLast are an error, as in
        /// ADO.
        /// </summary>
        public void MoveFirst()
        {
            CheckOpen();
            CommitPending();
            if (mView.Count == 0)
            {
                throw NoCurrentRecord();
            }
            mOnDeleted = false;
            mPosition = 0;
        }

        public void MoveLast()
        {
            CheckOpen();
            CommitPending();
            if (mView.Count == 0)
            {
                throw NoCurrentRecord();
            }
            mOnDeleted = false;
            mPosition = mView.Count - 1;
        }

        public void MoveNext()
        {
            CheckOpen();
            CommitPending();
            if (EOF)
            {
                throw NoCurrentRecord();
            }
            if (mOnDeleted)
            {
                // The records after the deleted one have moved up into its place.
                mOnDeleted = false;
            }
            else
            {
                mPosition++;
            }
        }

        /// <summary>
        /// Starts a new record; its fields are null until set. It joins the recordset on Update,
        /// on another AddNew, on a move or on UpdateBatch.
        /// </summary>
        public void AddNew(object FieldList, object Values)
        {
            CheckOpen();
            CommitPending();
            mOnDeleted = false;
            mNewRow = mTable.NewRow();
            SetValues(FieldList, Values);
        }

        public void Update(object Fields, object Values)
        {
            CheckOpen();
            SetValues(Fields, Values);
            CommitPending();
        }

        /// <summary>Commits every pending change; the recordset holds no pending deletes after it.</summary>
        public void UpdateBatch(AffectEnum AffectRecords = AffectEnum.adAffectAll)
        {
            CheckOpen();
            CommitPending();
            DataRow current = mPosition >= 0 && mPosition < mView.Count && !mOnDeleted ? mView[mPosition].Row : null;
            mTable.AcceptChanges();
            if (current != null)
            {
                mPosition = IndexOf(current);
            }
        }

        public void Delete(AffectEnum AffectRecords = AffectEnum.adAffectCurrent)
        {
            CheckOpen();
            if (mNewRow != null)
            {
                // Deleting a record that was never added just drops it.
                mNewRow = null;
                return;
            }
            DataRow row = CurrentRow();
            if (mEditRow == row)
            {
                row.CancelEdit();
                mEditRow = null;
            }
            row.Delete();
            mOnDeleted = true;
        }

        /// <summary>
        /// Moves to the next record (or previous, searching backward) that meets the criteria,
        /// such as "SystemName='Main'", starting at the current record plus SkipRecords. When none
        /// does, the cursor ends at EOF (forward) or BOF (backward).
        /// </summary>
        public void Find(string Criteria, int SkipRecords = 0, SearchDirectionEnum SearchDirection = SearchDirectionEnum.adSearchForward, object Start = null)
        {
            CheckOpen();
            CommitPending();
            var matches = new HashSet<DataRow>();
            foreach (DataRowView match in new DataView(mTable, Criteria, mView.Sort, DataViewRowState.CurrentRows))
            {
                matches.Add(match.Row);
            }
            bool forward = SearchDirection != SearchDirectionEnum.adSearchBackward;
            int index;
            if (forward)
            {
                index = Math.Max(mPosition, 0) + SkipRecords;
            }
            else
            {
                index = Math.Min(mPosition - (mOnDeleted ? 1 : 0), mView.Count - 1) - SkipRecords;
            }
            mOnDeleted = false;
            while (index >= 0 && index < mView.Count)
            {
                if (matches.Contains(mView[index].Row))
                {
                    mPosition = index;
                    return;
                }
                index += forward ? 1 : -1;
            }
            mPosition = forward ? mView.Count : -1;
        }

        /// <summary>
        /// Writes the records (without pending deletes) and their field definitions to a file, as
        /// DataTable XML with schema, which Open reads back. An existing file is replaced.
        /// </summary>
        public void Save(object Destination, PersistFormatEnum PersistFormat = PersistFormatEnum.adPersistADTG)
        {
            CheckOpen();
            CommitPending();
            DataTable copy = mTable.Copy();
            copy.AcceptChanges();
            copy.WriteXml(Convert.ToString(Destination), XmlWriteMode.WriteSchema);
        }

        internal DataRow CurrentRow()
        {
            CheckOpen();
            if (mNewRow != null)
            {
                return mNewRow;
            }
            if (mOnDeleted || mView.Count == 0 || mPosition < 0 || mPosition >= mView.Count)
            {
                throw NoCurrentRecord();
            }
            return mView[mPosition].Row;
        }

        internal void SetValue(DataColumn column, object value)
        {
            DataRow row = CurrentRow();
            if (row != mNewRow && row != mEditRow)
            {
                CommitPending();
                row.BeginEdit();
                mEditRow = row;
            }
            row[column] = value;
        }

        internal static COMException AdoError(int number, string message)
        {
            return new COMException(message, unchecked((int)0x800A0000) | number);
        }

        private static COMException NoCurrentRecord()
        {
            return AdoError(3021, "Either BOF or EOF is True, or the current record has been deleted. Requested operation requires a current record.");
        }

        private void CheckOpen()
        {
            if (!mOpen)
            {
                throw AdoError(3704, "Operation is not allowed when the object is closed.");
            }
        }

        private void SetValues(object FieldList, object Values)
        {
            if (FieldList == null || FieldList is Missing)
            {
                return;
            }
            if (FieldList is Array names)
            {
                var values = (Array)Values;
                for (int i = 0; i < names.Length; i++)
                {
                    mFields[names.GetValue(i)].Value = values.GetValue(i);
                }
            }
            else
            {
                mFields[FieldList].Value = Values;
            }
        }

        private void CommitPending()
        {
            DataRow row = null;
            if (mNewRow != null)
            {
                row = mNewRow;
                mNewRow = null;
                mTable.Rows.Add(row);
            }
            else if (mEditRow != null)
            {
                row = mEditRow;
                mEditRow = null;
                row.EndEdit();
            }
            if (row != null)
            {
                mPosition = IndexOf(row);
            }
        }

        private int IndexOf(DataRow row)
        {
            for (int i = 0; i < mView.Count; i++)
            {
                if (mView[i].Row == row)
                {
                    return i;
                }
            }
            return mView.Count;
        }
    }

    /// <summary>The coclass name under which COM callers create a Recordset.</summary>
    public class RecordsetClass : Recordset
    {
    }
}
