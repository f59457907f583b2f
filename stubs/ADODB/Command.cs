// Stand-in for ADODB.Command, ADODB.Parameters and ADODB.Parameter of the ADODB COM library
// (ActiveX Data Objects): the command text, type, timeout and parameter list that callers read.
using System.Collections;
using System.Collections.Generic;

namespace ADODB
{
    public class Command
    {
        private readonly Parameters mParameters = new Parameters();

        public string CommandText { get; set; } = "";

        /// <summary>ADO's default command timeout is 30 seconds.</summary>
        public int CommandTimeout { get; set; } = 30;

        public CommandTypeEnum CommandType { get; set; } = CommandTypeEnum.adCmdUnknown;

        public Parameters Parameters
        {
            get { return mParameters; }
        }
    }

    public class Parameters : IEnumerable
    {
        private readonly List<Parameter> mItems = new List<Parameter>();

        public IEnumerator GetEnumerator()
        {
            return mItems.GetEnumerator();
        }
    }

    public class Parameter
    {
        public string Name { get; set; } = "";
        public DataTypeEnum Type { get; set; } = DataTypeEnum.adEmpty;
        public int Size { get; set; }
        public object Value { get; set; }
    }
}
