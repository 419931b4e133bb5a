// Small working replacement of the ERP's USState service (Erp.Contracts, the Erp.BO data sets, the
// Erp.Proxy.BO proxy): Get1099StateList filters the states of USStates.txt, one a line, beside the program.
using System;
using System.Data;
using System.IO;

namespace Erp.Contracts
{
    public interface USStateSvcContract
    {
        Erp.BO.USStateListDataSet Get1099StateList(string whereClause);
    }
}

namespace Erp.BO
{
    public class USStateDataSet : DataSet
    {
        public USStateDataSet()
        {
            Tables.Add("USState").Columns.Add("US1099State");
        }
    }

    public class USStateListDataSet : DataSet
    {
        public USStateListDataSet()
        {
            Tables.Add("USState").Columns.Add("US1099State");
        }
    }
}

namespace Erp.Proxy.BO
{
    public class USStateImpl : Epicor.ServiceModel.Channels.ImplBase<Erp.Contracts.USStateSvcContract>, Erp.Contracts.USStateSvcContract, IDisposable
    {
        public Ice.Bpm.Context.ContextDataSet BpmContext { get; set; }

        // The where clause is a DataColumn expression, e.g. US1099State LIKE 'M%'; an empty one lists all.
        public Erp.BO.USStateListDataSet Get1099StateList(string whereClause)
        {
            Erp.BO.USStateListDataSet states = new Erp.BO.USStateListDataSet();
            Erp.BO.USStateListDataSet result = new Erp.BO.USStateListDataSet();
            foreach (string state in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "USStates.txt")))
            {
                states.Tables["USState"].Rows.Add(state);
            }
            foreach (DataRow row in states.Tables["USState"].Select(whereClause))
            {
                result.Tables["USState"].ImportRow(row);
            }
            return result;
        }

        // Nothing to release: the replacement holds no channel.
        public void Dispose()
        {
        }
    }
}
