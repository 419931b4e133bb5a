/*
 * Drives the adapter against the file-backed USState service and the WinForms search form. The
 * tests cover proxy creation and release, searches in each mode, the modal dialog's OK and Cancel
 * paths, and the before and after hooks with cancellation. Each test builds its own adapter with a
 * fresh Launcher, so no results carry from one test to the next. The expected state codes rely on
 * the contents and order of USStates.txt beside the test binary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Erp.Adapters;
using Erp.Proxy.BO;
using Ice.Bpm.Context;
using Ice.Lib.Framework;
using Ice.Lib.Searches;
using Xunit;

namespace Erp.Adapters.Tests
{
    public class USVendor1099StateAdapterTests
    {
        /// <summary>
        /// Puts the where clause under the "USState" key, the table name the search engine looks up
        /// as the primary table.
        /// </summary>
        private static DialogResult Search(USVendor1099StateAdapter adapter, SearchMode mode, string whereClause)
        {
            SearchOptions opts = new SearchOptions(mode);
            opts.NamedSearch.WhereClauses["USState"] = whereClause;
            return adapter.InvokeSearch(opts);
        }

        /// <summary>
        /// Reads the US1099State column of the current list table, where ProcessSearchResults lands
        /// each search.
        /// </summary>
        private static string[] States(USVendor1099StateAdapter adapter)
        {
            return adapter.USStateList.Tables["USState"].Rows.Cast<DataRow>().Select(row => (string)row["US1099State"]).ToArray();
        }

        // Shows the dialog; once it is open, the user acts on it.
        private static DialogResult Dialog(USVendor1099StateAdapter adapter, Action<Form> user)
        {
            // ShowDialog runs a modal message loop on this thread, so the timer's Tick keeps
            // firing while the form is open. It polls every 100 ms until a form appears. It stops
            // the timer before acting, so the user action runs exactly once.
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += (sender, e) =>
                {
                    if (Application.OpenForms.Count > 0)
                    {
                        timer.Stop();
                        // The search form is taken as the first open form, which holds only while
                        // no other form is open during the test.
                        user(Application.OpenForms[0]);
                    }
                };
                timer.Start();
                return Search(adapter, SearchMode.Dialog, "");
            }
        }

        [Fact]
        public void ConnectCreatesTheProxyThatBpmContextGoesToAndDisposeReleasesIt()
        {
            USVendor1099StateAdapter adapter = new USVendor1099StateAdapter(new Launcher());
            // Before BOConnect there is no proxy to hold the context, so the value is dropped and
            // the getter gives null.
            adapter.BpmContext = new ContextDataSet();
            Assert.Null(adapter.BpmContext);
            Assert.True(adapter.BOConnect());
            ContextDataSet context = new ContextDataSet();
            adapter.BpmContext = context;
            Assert.Same(context, ((USStateImpl)adapter.BusinessObject).BpmContext);
            Assert.Same(context, adapter.BpmContext);
            PropertyInfo serviceNamespace = typeof(USVendor1099StateAdapter).GetProperty("serviceNamespace", BindingFlags.NonPublic | BindingFlags.Instance);
            // The namespace is the service's path with colons in place of the slashes.
            Assert.Equal("Erp:BO:USState", serviceNamespace.GetValue(adapter));
            adapter.Dispose();
            Assert.Null(adapter.BusinessObject);
        }

        [Fact]
        public void SearchWithoutTheDialogConnectsAndLandsTheSelectedStatesInPlaceOfEarlierOnes()
        {
            USVendor1099StateAdapter adapter = new USVendor1099StateAdapter(new Launcher());
            Assert.Equal(DialogResult.OK, Search(adapter, SearchMode.AutoSearch, "US1099State LIKE 'M%'"));
            Assert.Equal(new[] { "MA", "MD", "ME", "MI", "MN" }, States(adapter));
            // ProcessSearchResults clears the current data set before merging, so the four M
            // states are replaced rather than added to.
            Search(adapter, SearchMode.AutoSearch, "US1099State = 'TX'");
            Assert.Equal(new[] { "TX" }, States(adapter));
        }

        [Fact]
        public void PreLoadedSearchWithNoNameRunsItsWhereClauses()
        {
            USVendor1099StateAdapter adapter = new USVendor1099StateAdapter(new Launcher());
            // A preloaded search with an empty SearchName still runs the where clauses it was
            // given.
            Search(adapter, SearchMode.PreLoaded, "US1099State = 'NY'");
            Assert.Equal(new[] { "NY" }, States(adapter));
        }

        [Fact]
        public void TheDialogLandsThePickedRowOnOkAndNothingOnCancel()
        {
            USVendor1099StateAdapter adapter = new USVendor1099StateAdapter(new Launcher());
            string title = null;
            string[] columns = null;
            DialogResult ok = Dialog(adapter, form =>
            {
                DataGridView grid = form.Controls.OfType<DataGridView>().Single();
                title = form.Text;
                columns = grid.Columns.Cast<DataGridViewColumn>().Select(column => column.HeaderText).ToArray();
                grid.ClearSelection();
                // With an empty where clause the grid lists every state in file order, and the
                // third row must be MD.
                grid.Rows[2].Selected = true;
                ((Button)form.AcceptButton).PerformClick();
            });
            Assert.Equal(DialogResult.OK, ok);
            Assert.Equal("VendorStateSearch", title);
            Assert.Equal(new[] { "US1099State" }, columns);
            Assert.Equal(new[] { "MD" }, States(adapter));
            // On Cancel the engine never calls LoadUserResults, so the MD picked on the first pass
            // stays in place.
            Assert.Equal(DialogResult.Cancel, Dialog(adapter, form => ((Button)form.CancelButton).PerformClick()));
            Assert.Equal(new[] { "MD" }, States(adapter));
        }

        [Fact]
        public void GetNewUSStateRunsTheBeforeAndAfterHooks()
        {
            USVendor1099StateAdapter adapter = new USVendor1099StateAdapter(new Launcher());
            List<string> calls = new List<string>();
            adapter.BeforeAdapterMethod += (sender, e) => calls.Add("before " + e.MethodName);
            adapter.AfterAdapterMethod += (sender, e) => calls.Add("after " + e.MethodName);
            Assert.True(adapter.GetNewUSState());
            Assert.Equal(new[] { "before GetNewUSState", "after GetNewUSState" }, calls);
        }

        [Fact]
        public void ABeforeHandlerThatCancelsStopsGetNewUSStateAndTheSearch()
        {
            USVendor1099StateAdapter adapter = new USVendor1099StateAdapter(new Launcher());
            bool after = false;
            // Every named method is cancelled, so the after handler must never run and nothing
            // reaches the list.
            adapter.BeforeAdapterMethod += (sender, e) => e.Cancel = true;
            adapter.AfterAdapterMethod += (sender, e) => after = true;
            Assert.False(adapter.GetNewUSState());
            // A cancelled search returns Abort, not OK or Cancel.
            Assert.Equal(DialogResult.Abort, Search(adapter, SearchMode.AutoSearch, ""));
            Assert.False(after);
            Assert.Empty(States(adapter));
        }
    }
}
