/*
 * Report catalogue models: reports and categories linked many-to-many through ReportCategory,
 * authorization rules that point at a report or category and at a user or user group, plus
 * stylesheets, print channels and bare index, log and snapshot records. Reports, categories and
 * stylesheets each carry an IsCustom flag, and every link to a report names it by ReportId
 * together with ReportIsCustom.
 */
using System.Collections.Generic;

namespace CalvaTra.DataModels.Reports
{
    public class Report : BaseNamedModel
    {
        public string? Id { get; set; }
        public bool IsCustom { get; set; }
        public string? CramId { get; set; }
        public string? DefaultParameters { get; set; }
        public byte[]? Definition { get; set; }
        public int PrintChannelId { get; set; }
        /// <summary>
        /// PrintChannelId is an int of the same type as PrintChannel.Id and reads 0 when unset.
        /// </summary>
        public PrintChannel? PrintChannel { get; set; }
        public List<ReportCategory> CategoryLinks { get; set; }
    }

    public class Category : BaseNamedModel
    {
        public string? Id { get; set; }
        public bool IsCustom { get; set; }
        public string? ParentPolicyId { get; set; }
        public List<ReportCategory> ReportLinks { get; set; }
    }

    public class ReportCategory
    {
        public string? ReportId { get; set; }
        public bool ReportIsCustom { get; set; }
        public Report? Report { get; set; }
        public string? CategoryId { get; set; }
        /// <summary>
        /// IsCustom stands next to CategoryId just as ReportIsCustom stands next to ReportId; set
        /// each pair together.
        /// </summary>
        public bool IsCustom { get; set; }
        public Category? Category { get; set; }
    }

    public class ReportAuthorizationRule : BaseModel
    {
        public string? Id { get; set; }
        public string? ReportId { get; set; }
        public bool ReportIsCustom { get; set; }
        public Report? Report { get; set; }
        public string? CategoryId { get; set; }
        public Category? Category { get; set; }
        /// <summary>
        /// All target ids are nullable strings, so a rule may fill any mix of report, category,
        /// user and user group.
        /// </summary>
        public string? UserId { get; set; }
        public string? UserGroupId { get; set; }
        /// <summary>
        /// Compared when legacy report permissions are brought over; the table has no column for it.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool AllowAll { get; set; }
        public bool IsDeleted { get; set; }
        public byte[]? RowVersion { get; set; }
    }

    public class Stylesheet
    {
        public string? Id { get; set; }
        public bool IsCustom { get; set; }
        public byte[]? Styles { get; set; }
    }

    public class PrintChannel
    {
        public int Id { get; set; }
        public string? Name { get; set; }
    }

    public class PrintIndex
    {
        public string? Id { get; set; }
    }

    public class Log
    {
        public string? Id { get; set; }
    }

    public class ReportSnapshot
    {
        public string? Id { get; set; }
    }
}
