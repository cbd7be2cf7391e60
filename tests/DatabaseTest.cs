/*
 * Opens a short-lived CoreDbContext for every call, so each write is committed and each read comes
 * from the database rather than from a tracked copy. Migrate creates the database and applies
 * migrations, subclasses call it before their tests, and Dispose drops the database again.
 */
using Core.Persistence.Entities;
using Microsoft.EntityFrameworkCore;
using Npgsql;

namespace Core.Persistence.Tests;

/// <summary>Gives each test a database of its own on the server that CORE_DB_CONNECTION names.</summary>
public abstract class DatabaseTest : IDisposable
{
    /// <summary>
    /// One fixed UTC expiry shared by all tests, so saved and read-back values can be compared
    /// exactly.
    /// </summary>
    protected static readonly DateTime Expiry = new(2026, 12, 13, 10, 30, 0, DateTimeKind.Utc);

    /// <summary>
    /// A random database name per instance keeps tests apart; Dispose uses this same connection
    /// string to drop that database.
    /// </summary>
    readonly string connection = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("CORE_DB_CONNECTION"))
    {
        Database = "core_test_" + Guid.NewGuid().ToString("N"),
    }.ConnectionString;

    protected CoreDbContext NewContext() =>
        new(new DbContextOptionsBuilder<CoreDbContext>().UseNpgsql(connection).Options);

    protected void Migrate(string? targetMigration = null)
    {
        using var db = NewContext();
        db.Database.Migrate(targetMigration);
    }

    /// <summary>
    /// All rows are added to one throwaway context and saved in a single SaveChanges, and keys
    /// generated on insert are written back onto the passed objects.
    /// </summary>
    protected void Save(params object[] rows)
    {
        using var db = NewContext();
        db.AddRange(rows);
        db.SaveChanges();
    }

    /// <summary>
    /// UserUid is read back only after Save, because the key is generated on insert.
    /// </summary>
    protected Guid AddUser()
    {
        var user = new IdentityUserEntity();
        Save(user);
        return user.UserUid;
    }

    /// <summary>
    /// Passes only when the save fails with a Postgres unique violation, not with any other
    /// constraint or error.
    /// </summary>
    protected static void AssertUniqueViolation(Action save)
    {
        var error = Assert.Throws<DbUpdateException>(save);
        Assert.Equal(PostgresErrorCodes.UniqueViolation, Assert.IsType<PostgresException>(error.InnerException).SqlState);
    }

    public void Dispose()
    {
        // EnsureDeleted drops this instance's database and does nothing if it was never created.
        using var db = NewContext();
        db.Database.EnsureDeleted();
    }
}
