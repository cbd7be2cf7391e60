using Microsoft.EntityFrameworkCore;

namespace Core.Persistence.Tests;

public class MigrationTests : DatabaseTest
{
    static readonly string[] LowerCaseForeignKeys =
    [
        "fk_multi_factor_challenges_multi_factor_methods_method_uid",
        "fk_multi_factor_challenges_users_user_uid",
        "fk_multi_factor_methods_users_user_uid",
        "fk_passkey_ceremonies_users_user_uid",
        "fk_passkeys_users_user_uid",
        "fk_recovery_codes_users_user_uid",
    ];

    static readonly string[] UpperCaseForeignKeys = LowerCaseForeignKeys.Select(name => "FK" + name[2..]).ToArray();

    string[] ForeignKeys()
    {
        using var db = NewContext();
        return db.Database
            .SqlQueryRaw<string>("SELECT conname::text AS \"Value\" FROM pg_constraint WHERE contype = 'f' AND connamespace = 'identity'::regnamespace")
            .AsEnumerable()
            .Order(StringComparer.Ordinal)
            .ToArray();
    }

    [Fact]
    public void MigratingAnEmptyDatabaseAppliesAllAndLeavesLowerCaseForeignKeys()
    {
        Migrate();

        using var db = NewContext();
        Assert.Equal(
            ["20260407190507_InitialMinimalCoreSchema", "20260807210644_AddIdentityPasskeysDurableSessionsAndMultiFactor", "20260811212138_NormalizeIdentityAssuranceForeignKeyNames"],
            db.Database.GetAppliedMigrations());
        Assert.Equal(LowerCaseForeignKeys, ForeignKeys());
    }

    [Fact]
    public void MigratingBackAndForwardRenamesForeignKeysAndZeroRemovesEveryTable()
    {
        Migrate();
        Migrate("AddIdentityPasskeysDurableSessionsAndMultiFactor");
        Assert.Equal(UpperCaseForeignKeys, ForeignKeys());

        Migrate();
        Assert.Equal(LowerCaseForeignKeys, ForeignKeys());

        Migrate("0");
        using var db = NewContext();
        Assert.Equal(0, db.Database.SqlQueryRaw<int>("SELECT count(*)::int AS \"Value\" FROM pg_tables WHERE schemaname = 'identity'").Single());
    }
}
