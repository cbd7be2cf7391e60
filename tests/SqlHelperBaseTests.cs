/*
 * Checks the SQL fragments that SqlHelperBase builds from a comma-separated column list: parameter
 * lists for INSERT, optionally prefixed column lists for SELECT, and assignments for UPDATE. No
 * database is needed.
 */
using Core.Persistence.PostgreSql;

namespace Core.Persistence.Tests;

public class SqlHelperBaseTests
{
    // Derives from SqlHelperBase as the hand-written SQL helpers do.
    class UserSqlHelper : SqlHelperBase
    {
        /// <summary>
        /// These wrappers let the test call the base class's builders through a derived class.
        /// </summary>
        public static string Insert(string columns) => CreateInsertValuesStatement(columns);
        public static string Select(string columns, string prefix = "") => GenerateFullSelectColumns(columns, prefix);
        public static string Update(string columns) => CreateUpdateValuesStatement(columns);
    }

    [Fact]
    public void BuildsSqlFragmentsFromAColumnList()
    {
        // Each column becomes an @ parameter of the same name; a prefix such as u. goes before
        // every selected column, and the update form pairs each column with its parameter.
        Assert.Equal("@user_uid,@name", UserSqlHelper.Insert("user_uid,name"));
        Assert.Equal("user_uid,name", UserSqlHelper.Select("user_uid,name"));
        Assert.Equal("u.user_uid,u.name", UserSqlHelper.Select("user_uid,name", "u."));
        Assert.Equal("user_uid=@user_uid,name=@name", UserSqlHelper.Update("user_uid,name"));
    }
}
