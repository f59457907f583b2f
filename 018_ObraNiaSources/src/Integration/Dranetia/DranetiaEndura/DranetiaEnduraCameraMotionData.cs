/*
 * Stores motion-grid column and row counts together with a mask array. The mask array is kept as
 * passed, without copying or size checks.
 */
namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    class DranetiaEnduraCameraMotionData
    {
		private byte _columns,_rows;

		private byte[] _mask;

		public DranetiaEnduraCameraMotionData(byte columns, byte rows, byte[] mask)
		{
			_columns=columns;
			_rows=rows;
			_mask=mask;
		}
		public byte columns
		{
			get{ return _columns; }
		}

		public byte rows
		{
			get{ return _rows; }
		}

		public byte[] mask
		{
			get{ return _mask; }
		}
    }
}
