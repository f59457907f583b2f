/*
 * Stores and loads equations in SQL Server through stored procedures, keeping each equation as XML
 * text made by XMLTranslator and rebuilding it from that text on read. One shared instance,
 * created on first access to Instance, owns a single SqlConnection. The query methods run their
 * commands on that connection without opening it, so ConnectionString must be set first, because
 * its setter is what opens the connection. Equation types are read as Guid/name pairs, and their
 * IDs select which equations are inserted, listed or deleted.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

using Equations.Translators;

namespace Equations.Persistence
{
	public class SqlDBHelper
	{
		#region Singleton

		/// <summary>
		/// Singleton
		/// </summary>
		public static SqlDBHelper Instance
		{
			get { return SingletonHelper.instance; }
		}

		/// <summary>
		/// Trick to make Singleton thread-safe
		/// </summary>
		class SingletonHelper
		{
			static internal readonly SqlDBHelper instance;

			static SingletonHelper() 
			{
				// The CLR runs this static constructor once, on first use of SingletonHelper, so
				// concurrent first callers still share one instance.
				instance = new SqlDBHelper();
			}
		}

		/// <summary>
		/// CTOR
		/// </summary>
		SqlDBHelper()
		{
			// Created without a connection string; it is opened only by the ConnectionString
			// setter.
			_connection = new SqlConnection();
		}

		#endregion Singleton

		#region Private

		SqlConnection _connection;

		SqlCommand GetCommand(string spName)
		{
			SqlCommand cmd = new SqlCommand(spName, _connection);
			// StoredProcedure makes spName be executed as a procedure name; the square brackets
			// quote that identifier.
			cmd.CommandType = CommandType.StoredProcedure;

			return cmd;
		}

		SqlParameter GetParameter(string name, Guid value)
		{
			SqlParameter p = new SqlParameter(name, SqlDbType.UniqueIdentifier);
			p.Value = value;

			return p;
		}

		SqlParameter GetParameter(string name, string value, int len)
		{
			// len sets the parameter size; callers here pass 50 for equation names.
			SqlParameter p = new SqlParameter(name, SqlDbType.NVarChar, len);
			p.Value = value;

			return p;
		}

		SqlParameter GetParameterXml(string name, string value)
		{
			// NText takes the whole serialized equation without a declared length.
			SqlParameter p = new SqlParameter(name, SqlDbType.NText);
			p.Value = value;

			return p;
		}

		/// <summary>
		/// Gets or sets the connection string
		/// </summary>
		public string ConnectionString
		{
			get { return _connection.ConnectionString; }
			set
			{
				// The comparison ignores case, so a value that differs only in case is ignored and
				// the connection keeps its current state, even if it is closed.
				if (String.Compare(_connection.ConnectionString, value, true) == 0)
					return;

				// ADO.NET does not allow ConnectionString to change on an open connection, so it
				// is closed first.
				if (_connection.State == ConnectionState.Open)
					_connection.Close();

				_connection.ConnectionString = value;
				// Opened right away, so a bad connection string fails here rather than at the
				// first query.
				_connection.Open();
			}
		}

		/// <summary>
		/// Returns all types of equations we have in our DB
		/// </summary>
		/// <returns></returns>
		public EquationType[] GetEquationTypes()
		{
			SqlCommand cmd = GetCommand("[SP_EQ_GetEquationTypes]");
			SqlDataReader reader = cmd.ExecuteReader();
			ArrayList list = new ArrayList();

			while (reader.Read())
			{
				list.Add(new EquationType(reader.GetGuid(0), reader.GetString(1)));
			}
			reader.Close();

			// Copies the untyped ArrayList into a typed array; an empty result gives a zero-length
			// array.
			EquationType[] array = new EquationType[list.Count];

			for (int i = 0; i < list.Count; i++)
				array[i] = (list[i] as EquationType);

			return array;
		}

		/// <summary>
		/// Stores equation.
		/// </summary>
		/// <param name="et">Equation type</param>
		/// <param name="eq">Equation to store.</param>
		public void InsertEquation(EquationType et, Equation eq)
		{
			SqlCommand cmd = GetCommand("[SP_EQ_InsertEquation]");
			cmd.Parameters.Add(GetParameter("@EquationTypeID", et.ID));
			cmd.Parameters.Add(GetParameter("@Name", eq.Name, 50));
			cmd.Parameters.Add(GetParameterXml("@Data", Translators.XMLTranslator.Instance.Translate(eq)));

			// ExecuteNonQuery returns the row count the procedure reports. 1 or 2 pass; any other
			// count throws, including 0, and -1 when row counting is turned off.
			int rc = cmd.ExecuteNonQuery();

			if (rc != 1 && rc != 2)
				throw new DataException(String.Format("InsertEquation had unexpected result of: {0}", rc));
		}

        public Equation[] GetEquationsByType(EquationType et)
        {
            SqlCommand cmd = GetCommand("[SP_EQ_GetEquationsByType]");
            cmd.Parameters.Add(GetParameter("@EquationTypeID", et.ID));

            SqlDataReader reader = cmd.ExecuteReader();

            ArrayList list = new ArrayList();

            try
            {
            while (reader.Read())
            {
                reader.GetInt32(0);
                string eqTypeId = reader.GetGuid(1).ToString();
                string eqName = reader.GetString(2);
                string rawRuleDefinition = reader.GetString(3);

                // The translator names the new equation "tmp"; the stored name from column 2
                // replaces it on the next line.
                Equation equation = Translators.XMLTranslator.Instance.Translate(rawRuleDefinition);
                equation.Name = eqName;
                list.Add(equation);
            }
            }
            finally
            {
                // Closing in finally frees the shared connection for the next command even if
                // parsing a stored definition throws.
                reader.Close();
            }

            Equation[] array = new Equation[list.Count];

            for (int i = 0; i < array.Length; i++)
                array[i] = (list[i] as Equation);

            return array;
        }

        public void DeleteEquation(EquationType et, Equation eq)
        {
            SqlCommand cmd = GetCommand("[SP_EQ_DeleteEquationByName]");
            cmd.Parameters.Add(GetParameter("@EquationTypeID", et.ID));
            cmd.Parameters.Add(GetParameter("@Name", eq.Name, 50));

            int rc = cmd.ExecuteNonQuery();

            // Exactly one row must match the type and name; 0 rows, meaning no such equation,
            // throws.
            if (rc != 1)
                throw new DataException(String.Format("Got unexpected rc ({0}) when we deleted equation {1}",
                    rc, eq.Name));

            // On success the caller's object is cleared; setting eq to null changes only the local
            // parameter, not the caller's reference.
            eq.Name = null;
            eq.RootCondition = null;
            eq = null;
        }


		#endregion Private
	}
}
