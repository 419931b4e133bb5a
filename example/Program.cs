// The host's part: builds the adapter with its launcher, connects, runs the Vendor State Search
// (the where clause given, none: all states; with --dialog the dialog) and asks GetNewUSState.
using System;
using System.Data;
using System.Windows.Forms;
using Erp.Adapters;
using Ice.Lib.Framework;
using Ice.Lib.Searches;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment here, because with --dialog the search
        /// opens a modal form.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            bool dialog = args.Length > 0 && args[0] == "--dialog";
            using (USVendor1099StateAdapter adapter = new USVendor1099StateAdapter(new Launcher()))
            {
                adapter.BOConnect();
                SearchOptions opts = new SearchOptions(dialog ? SearchMode.Dialog : SearchMode.AutoSearch);
                // With --dialog, args[0] is the flag, so it must not become the where clause. An
                // empty clause lists every state.
                opts.NamedSearch.WhereClauses["USState"] = args.Length > 0 && !dialog ? args[0] : "";
                DialogResult result = adapter.InvokeSearch(opts);
                if (dialog)
                {
                    Console.WriteLine("Dialog: " + result);
                }
                foreach (DataRow row in adapter.USStateList.Tables["USState"].Rows)
                {
                    Console.WriteLine(row["US1099State"]);
                }
                Console.WriteLine("GetNewUSState: " + adapter.GetNewUSState());
            }
        }
    }
}
