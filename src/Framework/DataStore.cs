/*
 * Reads saved records back out of the Records and RecordValues tables for consolidation.
 * GetFieldList lists every field name an application has stored. The first GetConsolidationData
 * turns the name/value rows into one list per record, in record-id order. The other two methods
 * build on it: one reads a single field, and the other groups records by a matrix field and
 * reduces a second field with a sum, average, count, max or min. Each query opens its own
 * connection through DataObject.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Valnelin.SpreadsheetWEB.Framework.Entities;
using OperationTypes = Valnelin.SpreadsheetWEB.Framework.Entities.Operations.OperationTypes;

namespace Valnelin.SpreadsheetWEB.Framework.Shared
{
    // Saved records of an application. ownData true: every record; false: only the records the user saved.
    public class DataStore : DataObject
    {
        /// <summary>
        /// Names come back sorted and without duplicates, gathered across all records of the
        /// application.
        /// </summary>
        public List<string> GetFieldList(SafeCredential info)
        {
            List<string> fields = new List<string>();
            using (IDataReader reader = ExecuteReader("SELECT DISTINCT v.strFieldName FROM RecordValues v JOIN Records r ON r.intRecordId = v.intRecordId WHERE r.intApplicationId = @p0 ORDER BY v.strFieldName", info.ApplicationId))
            {
                while (reader.Read())
                    fields.Add(reader.GetString(0));
            }
            return fields;
        }

        // one row per record: the values of fields, in their order (null where the record has none)
        public List<List<object>> GetConsolidationData(SafeCredential info, List<string> fields, bool ownData)
        {
            // The SortedDictionary keeps rows in ascending record id, and that order carries into
            // the returned list.
            SortedDictionary<long, List<object>> rows = new SortedDictionary<long, List<object>>();
            // The LEFT JOIN gives a record with no values one row with a null field name, so that
            // record still gets an all-null row. @p1 is 1 when ownData is true, which makes the
            // user-name test irrelevant.
            using (IDataReader reader = ExecuteReader("SELECT r.intRecordId, v.strFieldName, v.strValue FROM Records r LEFT JOIN RecordValues v ON v.intRecordId = r.intRecordId WHERE r.intApplicationId = @p0 AND (@p1 = 1 OR r.strUserName = @p2)", info.ApplicationId, ownData ? 1 : 0, info.Username))
            {
                while (reader.Read())
                {
                    long recordId = reader.GetInt64(0);
                    // The first row seen for a record creates its list, with one null slot per
                    // requested field.
                    if (!rows.ContainsKey(recordId))
                        rows.Add(recordId, fields.Select(field => (object)null).ToList());
                    // A stored field that is not in fields is skipped, and a field listed twice
                    // fills both of its slots.
                    for (int i = 0; i < fields.Count; i++)
                    {
                        if (fields[i] == reader["strFieldName"] as string)
                            rows[recordId][i] = reader["strValue"] as string;
                    }
                }
            }
            return rows.Values.ToList();
        }

        public List<List<object>> GetApplicationDataByApplicationIDAndFieldList(string applicationId, string username, string fieldName, bool ownData)
        {
            return GetConsolidationData(new SafeCredential { ApplicationId = applicationId, Username = username }, new List<string> { fieldName }, ownData);
        }

        // one row [value of matrix, operation over the numeric values of query] per value of matrix
        public List<List<object>> GetConsolidationData(string username, string password, string applicationId, string query, OperationTypes operation, string matrix, bool ownData)
        {
            List<List<object>> result = new List<List<object>>();
            SafeCredential info = new SafeCredential { ApplicationId = applicationId, Username = username, Password = password };
            // Rows are grouped by row[0], the matrix value, with groups in first-seen order;
            // records that have no matrix value group under null.
            foreach (var group in GetConsolidationData(info, new List<string> { matrix, query }, ownData).GroupBy(row => row[0]))
            {
                List<double> values = new List<double>();
                double value;
                foreach (List<object> row in group)
                {
                    // Missing or non-numeric values are dropped. Parsing uses the invariant
                    // culture, so "1.5" is read but "1,5" is not.
                    if (double.TryParse(row[1] as string, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        values.Add(value);
                }
                // When nothing parsed, DefaultIfEmpty supplies a single 0, so Average, Max and Min
                // give 0 instead of throwing.
                IEnumerable<double> numbers = values.DefaultIfEmpty();
                // Count counts every record in the group, numeric or not. For example, the values
                // "2", "x" and "4" give Count 3, Sum 6 and Average 3. Any operation not tested
                // here falls through to Sum.
                if (operation == OperationTypes.Count)
                    value = group.Count();
                else if (operation == OperationTypes.Average)
                    value = numbers.Average();
                else if (operation == OperationTypes.Max)
                    value = numbers.Max();
                else if (operation == OperationTypes.Min)
                    value = numbers.Min();
                else
                    value = numbers.Sum();
                result.Add(new List<object> { group.Key, value });
            }
            return result;
        }
    }
}
