/*
 * Builds SQL fragments from a comma-separated column list: INSERT parameter lists, prefixed select
 * lists and UPDATE assignments. The static helpers share no state, and each splits on commas
 * without trimming, so spaces around names carry into the output.
 */
using System.Text;

namespace Core.Persistence.PostgreSql;

public class SqlHelperBase
{
    protected static string CreateInsertValuesStatement(string columnNamesString)
    {
        StringBuilder result = new StringBuilder();
        bool first = true;
        foreach (var column in columnNamesString.Split(','))
        {
            if (first)
            {
                first = false;
            }
            else
            {
                result.Append(",");
            }
            result.Append($"@{column}");
        }
        return result.ToString();
    }

    /// <summary>
    /// The prefix is joined to each name as is, so prefix "t." with "id,name" gives "t.id,t.name".
    /// </summary>
    protected static string GenerateFullSelectColumns(string fullSelectColumns, string prefix = "")
    {
        StringBuilder result = new StringBuilder();
        bool first = true;
        foreach (var column in fullSelectColumns.Split(','))
        {
            if (first)
            {
                first = false;
            }
            else
            {
                result.Append(",");
            }
            result.Append(prefix + column);
        }
        return result.ToString();
    }

    protected static string CreateUpdateValuesStatement(string columnNamesString)
    {
        StringBuilder result = new StringBuilder();
        bool first = true;
        foreach (var column in columnNamesString.Split(','))
        {
            if (first)
            {
                first = false;
            }
            else
            {
                result.Append(",");
            }
            result.Append($"{column}=@{column}");
        }
        return result.ToString();
    }
}
