/*
 * Picks the default category for a report and loads it from the repository. When the report has a
 * CramId, the category id is the part of the CramId before its first hyphen. Otherwise a keyword
 * match on the report Id chooses the id.
 */
using System;
using System.Threading.Tasks;
using CalvaTra.Core.Modules.Reports.Repositories;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Configuration.Session;

namespace CalvaTra.Core.Modules.Reports.Services {
    public class CategoriesService
    {
        CategoriesRepository categories;

        public CategoriesService(CategoriesRepository categories)
        {
            this.categories=categories;
        }
        public async Task<DataModels.Reports.Category> GetDefaultCategory(DataModels.Reports.Report report)
        {
            // A CramId of "12-B" gives id "12". A CramId with no hyphen is used whole.
            var id = report.CramId!=null ? report.CramId.Split('-')[0] : findFromId(report.Id);
            return await categories.GetByIdAsync(id,true);
        }
        /// <summary>
        /// Keywords are matched case-insensitively and in order, so the first matching branch wins.
        /// An Id "InventoryJobs" yields "1", not "5", and an Id with none of the keywords yields
        /// "9".
        /// </summary>
        private string findFromId(string id)
        {
            var cid = id.ToLower();
            if( cid.Contains("item") || cid.Contains("inventory") ){
                return "1";
            }else if( cid.Contains("vendor") || cid.Contains("purchase") ){
                return "2";
            }else if( cid.Contains("sales") || cid.Contains("invoice") || cid.Contains("work") || cid.Contains("customer") ){
                return "3";
            }else if( cid.Contains("ledger") ){
                return "4";
            }else if( cid.Contains("job") ){
                return "5";
            }else{
                return "9";
            }
        }
    }
}
