/*
 * Exercises the multi-factor and recovery-code tables on a migrated database: a challenge that
 * survives deletion of its method, ConcurrencyToken refusing a save based on a stale read, and
 * which hashes the unique indexes reject. Every write goes through its own context, so each
 * assertion sees what the database actually stored.
 */
using Core.Persistence.Entities;
using Core.Persistence.Entities.Identity;
using Microsoft.EntityFrameworkCore;

namespace Core.Persistence.Tests;

public class MultiFactorTests : DatabaseTest
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts from a freshly migrated
    /// database.
    /// </summary>
    public MultiFactorTests() => Migrate();

    /// <summary>
    /// Builds an unsaved login challenge expiring at Expiry; callers choose the user, the method
    /// (which may be null) and the token hash.
    /// </summary>
    static IdentityMultiFactorChallengeEntity Challenge(Guid userUid, Guid? methodUid, string tokenHash) => new()
    {
        UserUid = userUid,
        MethodUid = methodUid,
        Purpose = "login",
        TransactionTokenHash = tokenHash,
        ExpiresAtUtc = Expiry,
    };

    [Fact]
    public void AChallengeOutlivesItsMethodWithMethodUidCleared()
    {
        var user = AddUser();
        var method = new IdentityMultiFactorMethodEntity { UserUid = user, MethodKind = "totp", IsEnabled = true, IsVerified = true };
        Save(method);
        // The method is saved first so that method.MethodUid holds its saved key for the challenge
        // to reference.
        Save(Challenge(user, method.MethodUid, "token"));

        using var db = NewContext();
        Assert.Equal(method.MethodUid, db.Set<IdentityMultiFactorChallengeEntity>().Single().MethodUid);
        // ExecuteDelete runs a direct DELETE without loading entities, so clearing MethodUid has
        // to come from the database.
        db.Set<IdentityMultiFactorMethodEntity>().Where(x => x.MethodUid == method.MethodUid).ExecuteDelete();

        // AsNoTracking is needed because db already tracks this challenge from the query above,
        // and a tracked query would return its old MethodUid.
        var challenge = db.Set<IdentityMultiFactorChallengeEntity>().AsNoTracking().Single();
        // The row survives with its token hash, and only MethodUid is now null.
        Assert.Equal(("token", null), (challenge.TransactionTokenHash, challenge.MethodUid));
    }

    [Fact]
    public void ConcurrencyTokensRefuseAStaleSave()
    {
        var user = AddUser();
        var method = new IdentityMultiFactorMethodEntity { UserUid = user, MethodKind = "totp" };
        Save(method);
        // The challenge and the recovery code go in one Save, leaving exactly one row of each type
        // for the Single calls below.
        Save(Challenge(user, method.MethodUid, "token"), new IdentityRecoveryCodeEntity { UserUid = user, CodeHash = "hash" });

        AssertStaleSaveRefused<IdentityMultiFactorMethodEntity>();
        AssertStaleSaveRefused<IdentityMultiFactorChallengeEntity>();
        AssertStaleSaveRefused<IdentityRecoveryCodeEntity>();
    }

    /// <summary>
    /// Simulates a lost update: stale reads the row, another context changes ConcurrencyToken and
    /// commits, then stale's save still checks the old token, matches no row and throws.
    /// </summary>
    void AssertStaleSaveRefused<T>() where T : class
    {
        using var stale = NewContext();
        var staleRow = stale.Set<T>().Single();
        using (var other = NewContext())
        {
            // Setting the property by name works for any T that has a ConcurrencyToken property.
            other.Entry(other.Set<T>().Single()).Property("ConcurrencyToken").CurrentValue = Guid.NewGuid();
            other.SaveChanges();
        }

        // Some change is needed, or SaveChanges would issue no UPDATE and nothing would throw.
        stale.Entry(staleRow).Property("ConcurrencyToken").CurrentValue = Guid.NewGuid();
        Assert.Throws<DbUpdateConcurrencyException>(() => stale.SaveChanges());
    }

    [Fact]
    public void TransactionTokenHashIsUnique()
    {
        var user = AddUser();
        Save(Challenge(user, null, "token"));

        // A second challenge with the same token hash must be rejected by the unique index.
        AssertUniqueViolation(() => Save(Challenge(user, null, "token")));
    }

    [Fact]
    public void RecoveryCodeHashIsUniquePerUserOnly()
    {
        var user = AddUser();
        var otherUser = AddUser();
        Save(new IdentityRecoveryCodeEntity { UserUid = user, CodeHash = "hash" });
        // The same hash under another user is accepted, so the index covers the pair of user and
        // hash.
        Save(new IdentityRecoveryCodeEntity { UserUid = otherUser, CodeHash = "hash" });

        AssertUniqueViolation(() => Save(new IdentityRecoveryCodeEntity { UserUid = user, CodeHash = "hash" }));
    }
}
