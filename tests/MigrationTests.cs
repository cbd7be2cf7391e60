/*
 * Checks the migrations against the identity schema by reading PostgreSQL catalogs. Applying every
 * migration to an empty database must give the same columns, defaults, indexes and constraints
 * that EnsureCreated builds from the model. Stepping back one migration and forward again must
 * rename the foreign keys between the FK and fk prefixes. Query results are sorted ordinally, so
 * lists compare regardless of catalog order.
 */
using Microsoft.EntityFrameworkCore;

namespace Core.Persistence.Tests;

public class MigrationTests : DatabaseTest
{
    /// <summary>
    /// Foreign-key names after the latest migration, written in ordinal order so they compare
    /// directly with the query result.
    /// </summary>
    static readonly string[] LowerCaseForeignKeys =
    [
        "fk_multi_factor_challenges_multi_factor_methods_method_uid",
        "fk_multi_factor_challenges_users_user_uid",
        "fk_multi_factor_methods_users_user_uid",
        "fk_passkey_ceremonies_users_user_uid",
        "fk_passkeys_users_user_uid",
        "fk_recovery_codes_users_user_uid",
    ];

    /// <summary>
    /// The same names with the FK prefix they carry one migration earlier, e.g.
    /// fk_passkeys_users_user_uid becomes FK_passkeys_users_user_uid; the shared prefix keeps the
    /// order.
    /// </summary>
    static readonly string[] UpperCaseForeignKeys = LowerCaseForeignKeys.Select(name => "FK" + name[2..]).ToArray();

    /// <summary>
    /// The column alias Value is needed because SqlQueryRaw&lt;string&gt; reads a column of that
    /// name.
    /// </summary>
    string[] ForeignKeys() =>
        Query("SELECT conname::text AS \"Value\" FROM pg_constraint WHERE contype = 'f' AND connamespace = 'identity'::regnamespace");

    // The tables, columns, defaults, indexes and constraints of schema identity, one line each.
    string[] Schema() => Query("""
        SELECT format('%s %s %s %s %s', attrelid::regclass, attnum, attname, format_type(atttypid, atttypmod), attnotnull)
            || coalesce(' default ' || pg_get_expr(adbin, adrelid), '') AS "Value"
        FROM pg_attribute JOIN pg_class ON pg_class.oid = attrelid LEFT JOIN pg_attrdef ON adrelid = attrelid AND adnum = attnum
        WHERE relnamespace = 'identity'::regnamespace AND relkind = 'r' AND attnum > 0 AND NOT attisdropped
        UNION ALL SELECT indexdef FROM pg_indexes WHERE schemaname = 'identity'
        UNION ALL SELECT format('%s %s %s', conrelid::regclass, conname, pg_get_constraintdef(oid)) FROM pg_constraint WHERE connamespace = 'identity'::regnamespace
        """);

    /// <summary>
    /// Sorting in memory after AsEnumerable with StringComparer.Ordinal makes the order independent
    /// of database collation and catalog order.
    /// </summary>
    string[] Query(string sql)
    {
        using var db = NewContext();
        return db.Database.SqlQueryRaw<string>(sql).AsEnumerable().Order(StringComparer.Ordinal).ToArray();
    }

    [Fact]
    public void MigratingAnEmptyDatabaseAppliesAllAndGivesTheSchemaThatTheModelCreates()
    {
        Migrate();

        using var db = NewContext();
        // GetAppliedMigrations returns ids in apply order, so this pins both the set and the order
        // of the three migrations.
        Assert.Equal(
            ["20260407190507_InitialMinimalCoreSchema", "20260807210644_AddIdentityPasskeysDurableSessionsAndMultiFactor", "20260811212138_NormalizeIdentityAssuranceForeignKeyNames"],
            db.Database.GetAppliedMigrations());
        Assert.Equal(LowerCaseForeignKeys, ForeignKeys());

        // A second database of this test's kind, made by EnsureCreated from the model alone.
        using var modelCreated = new MigrationTests();
        using var created = modelCreated.NewContext();
        // EnsureCreated builds the schema straight from the model, without running any migration.
        created.Database.EnsureCreated();
        // Schema() reads this test's migrated database, while modelCreated.Schema() reads the
        // model-created one.
        var schema = Schema();
        // Spot check that the dump is real: the first passkeys column is a non-null uuid
        // defaulting to uuidv7().
        Assert.Contains("identity.passkeys 1 passkey_uid uuid t default uuidv7()", schema);
        // Any column, default, index or constraint that differs between the migrations and the
        // model fails here.
        Assert.Equal(modelCreated.Schema(), schema);
    }

    [Fact]
    public void MigratingBackAndForwardRenamesForeignKeysAndZeroRemovesEveryTable()
    {
        Migrate();
        // Targeting an earlier migration reverts the later one, which must restore the FK-prefixed
        // names.
        Migrate("AddIdentityPasskeysDurableSessionsAndMultiFactor");
        Assert.Equal(UpperCaseForeignKeys, ForeignKeys());

        // Migrating forward again applies the rename once more.
        Migrate();
        Assert.Equal(LowerCaseForeignKeys, ForeignKeys());

        // Target "0" reverts every migration, which must leave no table in schema identity.
        Migrate("0");
        Assert.Empty(Query("SELECT tablename::text AS \"Value\" FROM pg_tables WHERE schemaname = 'identity'"));
    }
}
