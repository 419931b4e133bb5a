// Plain stand-in of the ERP maker's client framework (the host: Ice.*, Epicor.ServiceModel), written from the
// adapter's calls. No server, translations, security, class attributes or saved searches here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Ice.Lib.Adapters;
using Ice.Lib.Framework;
using Ice.Lib.Searches;

namespace Ice.Bpm.Context
{
    /// <summary>
    /// Gives the adapter a base class that calls its abstract hooks in a fixed order: onConstruct,
    /// then setPrimarySearchFormName, in the constructor, and OnCreateImpl, then onBOConnect, in
    /// BOConnect. It raises cancellable before and after events around named methods and copies
    /// search results from the search data set into the current one. A WinForms search form and
    /// engine read the primary table's where clause, with an absent one giving an empty string.
    /// They show the rows in a grid and, only on OK, pass the selected rows back through
    /// LoadUserResults.
    /// </summary>
    public class ContextDataSet : DataSet
    {
    }
}

namespace Ice.Lib
{
    public static class EpiMessageBox
    {
        public static void ShowLocale(string key)
        {
            MessageBox.Show(EpiString.GetString(key));
        }
    }
}

namespace Ice.Lib.ClassAttribute
{
    public static class ClassAttributeHandler
    {
        public static void GetAttributes(DataSet ds, string tableName, string ns, Session session)
        {
        }
    }
}

namespace Epicor.ServiceModel.Channels
{
    public class ImplBase<TContract>
    {
        // Erp.Contracts.USStateSvcContract gives Erp/BO/USState.
        public static string UriPath
        {
            get
            {
                return typeof(TContract).Namespace.Split('.')[0] + "/BO/" + typeof(TContract).Name.Replace("SvcContract", "");
            }
        }
    }
}

namespace Ice.Lib.Adapters
{
    public interface ISearch
    {
        DataSet GetList(string whereClause, SearchOptions opts, out bool morePages);
    }

    public interface IEpiAdapter
    {
        void LoadUserResults(DataSet ds, SearchOptions opts);
    }
}

namespace Ice.Lib.Framework
{
    public class Session
    {
    }

    public interface ILaunch
    {
        Session Session { get; }
    }

    // The sender that a host hands to the adapters it builds.
    public class Launcher : ILaunch
    {
        public Session Session { get; } = new Session();
    }

    public static class EpiString
    {
        public static string GetString(string key)
        {
            return key;
        }

        public static string GetGlobalSysString(string key)
        {
            return key;
        }
    }

    public static class WCFServiceSupport
    {
        public static T CreateImpl<T>(Session session, string uriPath) where T : new()
        {
            return new T();
        }
    }

    public class AdapterMethodEventArgs : CancelEventArgs
    {
        public AdapterMethodEventArgs(string methodName)
        {
            MethodName = methodName;
        }

        public string MethodName { get; private set; }
    }

    public abstract class EpiBaseAdapter : Component
    {
        protected object sender;
        protected bool isConnected;
        protected SearchForm oSearchForm;

        protected EpiBaseAdapter(object sender)
        {
            this.sender = sender;
            onConstruct();
            setPrimarySearchFormName();
        }

        // A customization attaches here; a before handler may cancel the method.
        public event EventHandler<AdapterMethodEventArgs> BeforeAdapterMethod;
        public event EventHandler<AdapterMethodEventArgs> AfterAdapterMethod;

        protected abstract string primaryTable { get; }
        protected abstract string primaryColumn { get; }
        protected abstract string startsWithColumn { get; }
        protected abstract string like { get; }
        protected abstract string searchFormName { get; }
        protected abstract string serviceNamespace { get; }
        public abstract Ice.Bpm.Context.ContextDataSet BpmContext { get; set; }
        public abstract string BusinessObjectName { get; }
        public abstract object BusinessObject { get; }

        protected string Like
        {
            get
            {
                return like;
            }
        }

        protected Session Session
        {
            get
            {
                return ((ILaunch)sender).Session;
            }
        }

        protected abstract void OnDispose();
        protected abstract DataSet OnGetList(string whereClause, SearchOptions opts, out bool MorePages);
        protected abstract DataSet OnGetRows(SearchOptions opts, out bool MorePages, params string[] whereClauses);
        public abstract void FormatGridColumns(SearchOptions opts);
        public abstract DialogResult InvokeSearch(SearchOptions opts);
        protected abstract void onBOConnect();
        protected abstract void setPrimarySearchFormName();
        protected abstract void onConstruct();
        protected abstract void OnCreateImpl();
        public abstract DataSet GetCurrentSearchDataSet(SearchDataSetMode dsMode);
        public abstract DataSet GetCurrentDataSet(DataSetMode dsMode);

        public bool BOConnect()
        {
            OnCreateImpl();
            onBOConnect();
            isConnected = true;
            return isConnected;
        }

        public DataSet GetList(string whereClause, SearchOptions opts, out bool morePages)
        {
            return OnGetList(whereClause, opts, out morePages);
        }

        protected void setDefaultSearchForm(SearchOptions opts)
        {
            if (oSearchForm == null)
            {
                oSearchForm = new SearchForm();
            }
        }

        protected bool OnBeforeAdapterMethod(string methodName)
        {
            AdapterMethodEventArgs args = new AdapterMethodEventArgs(methodName);
            BeforeAdapterMethod?.Invoke(this, args);
            return !args.Cancel;
        }

        protected void OnAfterAdapterMethod(string methodName)
        {
            AfterAdapterMethod?.Invoke(this, new AdapterMethodEventArgs(methodName));
        }

        public void LoadUserResults(DataSet ds, SearchOptions opts)
        {
            DataSet search = GetCurrentSearchDataSet((SearchDataSetMode)opts.DataSetMode);
            search.Clear();
            search.Merge(ds);
        }

        protected void ProcessSearchResults(SearchOptions opts)
        {
            DataSet current = GetCurrentDataSet(opts.DataSetMode);
            current.Clear();
            current.Merge(GetCurrentSearchDataSet((SearchDataSetMode)opts.DataSetMode));
        }

        protected void setDSExtendedPropsForSecurity(DataSet ds)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnDispose();
                isConnected = false;
            }
            base.Dispose(disposing);
        }
    }
}

namespace Ice.Lib.Searches
{
    public enum SearchMode
    {
        Dialog,
        AutoSearch,
        PreLoaded
    }

    public enum DataSetMode
    {
        List,
        Data
    }

    public enum SearchDataSetMode
    {
        List,
        Data
    }

    public enum EpiSearchAlign
    {
        Left = DataGridViewContentAlignment.MiddleLeft
    }

    public class NamedSearch
    {
        // Keyed by table name.
        public Dictionary<string, string> WhereClauses { get; set; } = new Dictionary<string, string>();
    }

    public class SearchOptions
    {
        public SearchOptions(SearchMode searchMode)
        {
            SearchMode = searchMode;
        }

        public SearchMode SearchMode { get; set; }
        public DataSetMode DataSetMode { get; set; }
        public NamedSearch NamedSearch { get; set; } = new NamedSearch();
        public string SearchName { get; set; } = "";
        public string PreLoadSearchFilter { get; set; } = "";
        public string WhoCalledSearch { get; set; } = "";
        public string StartsWithColumn { get; set; } = "";
        public string PrimaryTableName { get; set; } = "";
        public string Like { get; set; } = "";
        public object Sender { get; set; }
        public DataSet DSDefined { get; set; }

        public static SearchOptions CreateRuntimeSearch(Dictionary<string, string> whereClauses, DataSetMode dataSetMode)
        {
            SearchOptions opts = new SearchOptions(SearchMode.AutoSearch);
            opts.NamedSearch.WhereClauses = whereClauses;
            opts.DataSetMode = dataSetMode;
            return opts;
        }
    }

    public class EpiSearchColumn
    {
        public EpiSearchColumn(string columnName, int width, EpiSearchAlign align)
        {
            ColumnName = columnName;
            Width = width;
            Align = align;
        }

        public string ColumnName { get; private set; }
        public int Width { get; private set; }
        public EpiSearchAlign Align { get; private set; }
    }

    // The search form: a grid of the rows found, OK and Cancel.
    public class SearchForm : Form
    {
        internal readonly DataGridView Grid = new DataGridView();

        public SearchForm()
        {
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 35;
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Grid.Dock = DockStyle.Fill;
            Grid.AutoGenerateColumns = false;
            Grid.AllowUserToAddRows = false;
            Grid.ReadOnly = true;
            Grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Controls.Add(Grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void ClearEpiSearchColumns()
        {
            Grid.Columns.Clear();
        }

        public void SetEpiSearchColumn(EpiSearchColumn column)
        {
            SetEpiSearchColumn(column, false);
        }

        // The last column fills the grid's width.
        public void SetEpiSearchColumn(EpiSearchColumn column, bool last)
        {
            DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn();
            gridColumn.Name = gridColumn.HeaderText = gridColumn.DataPropertyName = column.ColumnName;
            gridColumn.Width = column.Width;
            gridColumn.DefaultCellStyle.Alignment = (DataGridViewContentAlignment)column.Align;
            if (last)
            {
                gridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            Grid.Columns.Add(gridColumn);
        }
    }

    public class EpiSearchEngine
    {
        private readonly ISearch adapter;

        public EpiSearchEngine(ISearch adapter)
        {
            this.adapter = adapter;
        }

        // No saved filters here.
        public static void ApplyAutoSearchFilter(SearchOptions opts)
        {
        }

        // Lists the rows that the where clause of the primary table selects; none: all rows.
        public DataSet SearchIt(SearchOptions opts)
        {
            string whereClause;
            bool morePages;
            opts.NamedSearch.WhereClauses.TryGetValue(opts.PrimaryTableName, out whereClause);
            return adapter.GetList(whereClause ?? "", opts, out morePages);
        }

        public DialogResult ShowDialog(SearchForm form, SearchOptions opts)
        {
            DataTable rows = SearchIt(opts).Tables[opts.PrimaryTableName];
            form.Grid.DataSource = rows;
            DialogResult result = form.ShowDialog();
            if (result == DialogResult.OK)
            {
                DataSet picked = rows.DataSet.Clone();
                foreach (DataGridViewRow row in form.Grid.Rows)
                {
                    if (row.Selected)
                    {
                        picked.Tables[rows.TableName].ImportRow(((DataRowView)row.DataBoundItem).Row);
                    }
                }
                ((IEpiAdapter)adapter).LoadUserResults(picked, opts);
            }
            return result;
        }
    }
}
