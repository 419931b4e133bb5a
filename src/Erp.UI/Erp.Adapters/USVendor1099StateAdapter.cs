/*
 * Lets the client pick a US 1099 state through the USState business object's search, and holds the
 * data sets that the search and the rest of the client bind to. InvokeSearch connects first, then
 * fills in any missing search options from the table and column overrides. It then either shows a
 * single-column dialog or runs the search engine directly, and hands the chosen rows to
 * ProcessSearchResults. The four data sets are created on first read from the sender's session and
 * released, together with the service proxy, in Dispose. OnCreateImpl must run before OnGetList or
 * BpmContext can reach the service.
 */
namespace Erp.Adapters
{

    public class USVendor1099StateAdapter : Ice.Lib.Framework.EpiBaseAdapter,Ice.Lib.Adapters.IEpiAdapter,Ice.Lib.Adapters.ISearch
    {
        /// <summary>
        /// Service proxy built in OnCreateImpl; it stays null until then, and again after Dispose.
        /// </summary>
        private Erp.Proxy.BO.USStateImpl usStateBO;
        
        /// <summary>
        /// Backing fields for the lazily created data and list sets; the Search pair is kept apart
        /// from the working pair, so clearing one before a dialog leaves the other untouched.
        /// </summary>
        private Erp.BO.USStateDataSet _usStateData;
        private Erp.BO.USStateDataSet _usStateDataSearch;
        private Erp.BO.USStateListDataSet _usStateList;
        private Erp.BO.USStateListDataSet _usStateListSearch;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        protected override string primaryTable
        {
            get
            {
                return "USState";
            }
        }
        protected override string primaryColumn
        {
            get
            {
                return "US1099State";
            }
        }
        protected override string startsWithColumn
        {
            get
            {
                return "US1099State";
            }
        }
        protected override string like
        {
            get
            {
                return "Vendor.US1099State";
            }
        }
        protected override string searchFormName
        {
            get
            {
                return Ice.Lib.Framework.EpiString.GetString("VendorStateSearch");
            }
        }
        protected override void OnDispose()
        {
        }
        /// <summary>
        /// Returns the whole 1099 state list for the where clause in one call, so MorePages is
        /// always false and the paging options in opts are not used.
        /// </summary>
        protected override System.Data.DataSet OnGetList( string whereClause, Ice.Lib.Searches.SearchOptions opts, out bool MorePages)
        {
            MorePages = false;
            return usStateBO.Get1099StateList( whereClause);
        }
        protected override System.Data.DataSet OnGetRows(Ice.Lib.Searches.SearchOptions opts, out bool MorePages, params string[] whereClauses)
        {
            if (whereClauses.Length!= 19) 
            {
                throw new  System.Reflection.TargetParameterCountException();
            }
            MorePages = false;
            return null;
        }                                
        public override void FormatGridColumns(Ice.Lib.Searches.SearchOptions opts)
        {
            // Clears the previous columns so that calling this again does not add a second copy of
            // the column.
            oSearchForm.ClearEpiSearchColumns();
            this.oSearchForm.Text = Ice.Lib.Framework.EpiString.GetString("VendorStateSearch");
            System.Collections.ArrayList columnInfo = new System.Collections.ArrayList();
            Ice.Lib.Searches.EpiSearchColumn us1099StateColumn = new Ice.Lib.Searches.EpiSearchColumn("US1099State", 100, Ice.Lib.Searches.EpiSearchAlign.Left);
            columnInfo.AddRange(new object[] { us1099StateColumn});
            // The last column is flagged with true; with the single column here, i = 0 equals
            // Count - 1, so US1099State is set with the flag.
            for (int i = 0; i < columnInfo.Count; ++i) {
                if (i == (columnInfo.Count - 1)) {
                    oSearchForm.SetEpiSearchColumn((Ice.Lib.Searches.EpiSearchColumn) columnInfo[i], true);
                } else {
                    oSearchForm.SetEpiSearchColumn((Ice.Lib.Searches.EpiSearchColumn) columnInfo[i]);
                }
            }
        }
        public  bool GetNewUSState()
        {
            bool _retVal = true;
            try
            {
                // When the before hook declines, the after hook is skipped and false is returned;
                // an exception is rethrown unchanged after the flag is cleared.
                if (this.OnBeforeAdapterMethod("GetNewUSState"))
                {
                     this.OnAfterAdapterMethod("GetNewUSState");
                }
                else
                {
                    _retVal = false;
                }
            }
            catch
            {
                _retVal = false;
                 throw;
            }
            return  _retVal ;
        }
        public override System.Windows.Forms.DialogResult InvokeSearch(Ice.Lib.Searches.SearchOptions opts)
        {
            System.Windows.Forms.DialogResult _retVal = System.Windows.Forms.DialogResult.OK;
            // Connects on demand, and throws a localized message if the connection cannot be made.
            if(!this.isConnected && !this.BOConnect())
            {
                throw new System.Exception(Ice.Lib.Framework.EpiString.GetGlobalSysString("BOConnect"));
            }
            if(this.OnBeforeAdapterMethod("InvokeSearch") ) {
                // An empty WhoCalledSearch is filled with the name of the assembly that called
                // this method.
                if (opts.WhoCalledSearch.Length <= 0)
                    opts.WhoCalledSearch = System.Reflection.Assembly.GetCallingAssembly().GetName().Name;
                if (this.sender != null)
                    opts.Sender = this.sender;
                Ice.Lib.Searches.EpiSearchEngine _engine;
                // A preloaded search without a search name is rebuilt as a runtime search from the
                // named search's where clauses. The preload filter is saved first and put back,
                // because the new options object would not carry it.
                if ((opts.SearchMode == Ice.Lib.Searches.SearchMode.PreLoaded) && (opts.SearchName.Length < 1))
                {
                    string _keepPreLoadFilter = opts.PreLoadSearchFilter;
                    opts = Ice.Lib.Searches.SearchOptions.CreateRuntimeSearch(opts.NamedSearch.WhereClauses, opts.DataSetMode);
                    opts.PreLoadSearchFilter = _keepPreLoadFilter;
                }
                // Empty options take the adapter's defaults, so callers may leave table and column
                // blank. A null Like is left null; only an empty one is replaced.
                if(opts.StartsWithColumn.Length < 1)
                    opts.StartsWithColumn = this.startsWithColumn;
                if(opts.PrimaryTableName.Length < 1)
                    opts.PrimaryTableName = this.primaryTable;
                if ((opts.Like != null) && (opts.Like.Length <= 0))
                    opts.Like = this.Like;
                    
                // Tells the engine the result shape is the USState list data set.
                opts.DSDefined = new Erp.BO.USStateListDataSet();

                _engine = new Ice.Lib.Searches.EpiSearchEngine(this);
                 if (opts.SearchMode == Ice.Lib.Searches.SearchMode.Dialog)  {
                     // The search dialog is presented, no search is performed		
                    setDefaultSearchForm(opts);
                    this.FormatGridColumns(opts);
                    if (this.oSearchForm != null)  {
                        // Both search sets are emptied before the dialog opens, so rows from an
                        // earlier search cannot be processed as this selection.
                        this.usStateDataSearch.Clear();
                        this.usStateListSearch.Clear();
                        _retVal = _engine.ShowDialog(oSearchForm, opts);
                        // Pass the data selected in the Search dialog back to this BO client's DataSet
                        if (_retVal == System.Windows.Forms.DialogResult.OK)  {
                            this.ProcessSearchResults(opts);
                        }
                    }
                    else {
                        Ice.Lib.EpiMessageBox.ShowLocale("NoSearch");
                    }
                }
                else {
                    // External calls use the find engine directly 
                    Ice.Lib.Searches.EpiSearchEngine.ApplyAutoSearchFilter(opts);
                    // Non-dialog modes apply the automatic filter, run the search without any UI
                    // and process the results straight away.
                    this.LoadUserResults(_engine.SearchIt(opts), opts);
                    this.ProcessSearchResults(opts);
                }
                
                this.OnAfterAdapterMethod("InvokeSearch");
            }
            else {
                // A before hook that returns false skips the search and the after hook, and the
                // caller receives Abort.
                _retVal = System.Windows.Forms.DialogResult.Abort;
            }
            return _retVal;
        }

        protected override void onBOConnect(){}
        protected override void setPrimarySearchFormName(){}
        protected override void onConstruct(){}
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private Erp.BO.USStateDataSet usStateData
		{
			// Created on first read. The sender is cast to ILaunch for its session, so a sender
			// that is null or does not implement ILaunch makes this getter throw.
			get
			{
                if (_usStateData == null)
				{
                    this._usStateData = new Erp.BO.USStateDataSet();
                    // Applies the USState class attributes and then the security extended
                    // properties to the new set, in that order, before it is first handed out.
                    Ice.Lib.ClassAttribute.ClassAttributeHandler.GetAttributes(_usStateData,"USState","Erp.BO",((Ice.Lib.Framework.ILaunch)(this.sender)).Session);
                    this.setDSExtendedPropsForSecurity(this._usStateData);
				}
                return _usStateData;
			}
			set
			{
                _usStateData = value;
			}
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private Erp.BO.USStateDataSet usStateDataSearch
		{
			// Same lazy pattern as usStateData; this instance is the one filled by searches and
			// cleared in InvokeSearch.
			get
			{
                if (_usStateDataSearch == null)
				{
                    this._usStateDataSearch = new Erp.BO.USStateDataSet();
                    Ice.Lib.ClassAttribute.ClassAttributeHandler.GetAttributes(_usStateDataSearch,"USState","Erp.BO",((Ice.Lib.Framework.ILaunch)(this.sender)).Session);
                    this.setDSExtendedPropsForSecurity(this._usStateDataSearch);
				}
                return _usStateDataSearch;
			}
			set
			{
                _usStateDataSearch = value;
			}
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private Erp.BO.USStateListDataSet usStateList
		{
			// Lazy list set returned for DataSetMode.List and through USStateList.
			get
			{
                if (_usStateList == null)
				{
                    this._usStateList = new Erp.BO.USStateListDataSet();
                    Ice.Lib.ClassAttribute.ClassAttributeHandler.GetAttributes(_usStateList,"USState","Erp.BO",((Ice.Lib.Framework.ILaunch)(this.sender)).Session);
                    this.setDSExtendedPropsForSecurity(this._usStateList);
				}
                return _usStateList;
			}
			set
			{
                _usStateList = value;
			}
		}
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private Erp.BO.USStateListDataSet usStateListSearch
		{
			// Lazy list set used for search results; InvokeSearch clears it before each dialog.
			get
			{
                if (_usStateListSearch == null)
				{
                    this._usStateListSearch = new Erp.BO.USStateListDataSet();
                    Ice.Lib.ClassAttribute.ClassAttributeHandler.GetAttributes(_usStateListSearch,"USState","Erp.BO",((Ice.Lib.Framework.ILaunch)(this.sender)).Session);
                    this.setDSExtendedPropsForSecurity(this._usStateListSearch);
				}
                return _usStateListSearch;
			}
			set
			{
                _usStateListSearch = value;
			}
		}
        protected override string serviceNamespace
        {
            get{
                // Turns the contract's URI path into a colon-separated name; for example "a/b"
                // becomes "a:b".
                return Epicor.ServiceModel.Channels.ImplBase<Erp.Contracts.USStateSvcContract>.UriPath.Replace('/', ':');
            }
        }
        protected override void OnCreateImpl() 
        {
            usStateBO = Ice.Lib.Framework.WCFServiceSupport.CreateImpl<Erp.Proxy.BO.USStateImpl>(Session, Epicor.ServiceModel.Channels.ImplBase<Erp.Contracts.USStateSvcContract>.UriPath);
        }
        public override Ice.Bpm.Context.ContextDataSet BpmContext
        {
            // Yields null while no proxy exists, and the setter does nothing then, so a context
            // set before OnCreateImpl is not kept.
            get
            {
                if (usStateBO != null)
                {
                    return usStateBO.BpmContext;
                }
                return null;
            }
            set
            {
                if (usStateBO != null)
                {
                    usStateBO.BpmContext = value;
                }
            }
        }
		/// <summary>
		/// Reading this creates the data set if needed, so it never returns null while the sender
		/// supplies a session.
		/// </summary>
		public Erp.BO.USStateDataSet USStateData
		{
			get
			{
				return usStateData;
			}
		}
		public Erp.BO.USStateListDataSet USStateList
		{
			get
			{
				return usStateList;
			}
		}

        public override string BusinessObjectName 
        {
            get { return "Erp.BO.USState"; }
        }

        public override object BusinessObject
        {
            get { return usStateBO; }
        }
        /// <summary>
        /// List and Data map to the search sets. Any other mode gets a new empty DataSet on every
        /// call, not a cached one.
        /// </summary>
        public override System.Data.DataSet GetCurrentSearchDataSet(Ice.Lib.Searches.SearchDataSetMode dsMode)
        {
            if (dsMode == Ice.Lib.Searches.SearchDataSetMode.List)  {
                return usStateListSearch;
            }
            else if (dsMode == Ice.Lib.Searches.SearchDataSetMode.Data) {
                return usStateDataSearch;
            }
            else {
                return new System.Data.DataSet();
            }
        }
        /// <summary>
        /// Same mapping as GetCurrentSearchDataSet, but for the working sets rather than the search
        /// sets.
        /// </summary>
        public override System.Data.DataSet GetCurrentDataSet(Ice.Lib.Searches.DataSetMode dsMode)
        {
            if (dsMode == Ice.Lib.Searches.DataSetMode.List)  {
                return usStateList;
            }
            else if (dsMode == Ice.Lib.Searches.DataSetMode.Data) {
                return usStateData;
            }
            else {
                return new System.Data.DataSet();
            }
        }


        public  USVendor1099StateAdapter(object Sender) : 
                base(Sender)
        {
        }
        protected  override void Dispose(bool disposing)
        {
            // The data set fields are cleared only when a proxy exists. Without one they keep
            // their values, but base.Dispose always runs.
            if(disposing)
            {
                if (this.usStateBO != null)
                {
                    this.usStateBO.Dispose();
                    this._usStateData = null;
                    this._usStateDataSearch = null;
                    this._usStateList = null;
                    this._usStateListSearch = null;
                    this.usStateBO = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
