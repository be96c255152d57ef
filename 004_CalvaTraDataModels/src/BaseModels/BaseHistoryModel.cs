/*
 * Base for history-tracked records: a PostgreSQL range of DateTime validity and the name of
 * whoever last updated the record.
 */
using System;
using NpgsqlTypes;

namespace CalvaTra.DataModels.BaseModels
{
    public class BaseHistoryModel
    {
        public NpgsqlRange<DateTime> ValidRange { get; set; }
        public string? UpdatedBy { get; set; }
    }
}
