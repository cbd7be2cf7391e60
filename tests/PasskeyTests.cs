/*
 * Round-trips passkeys and passkey ceremonies through a migrated database and checks the database
 * rules around them. Byte and string arrays must read back unchanged, and PasskeyUid must come
 * back as a version 7 Guid. A credential id may repeat across relying parties but not within one.
 * Deleting a user with a direct DELETE must remove that user's passkeys, ceremonies, multi-factor
 * methods, challenges and recovery codes.
 */
using Core.Persistence.Entities;
using Core.Persistence.Entities.Identity;
using Microsoft.EntityFrameworkCore;

namespace Core.Persistence.Tests;

public class PasskeyTests : DatabaseTest
{
    public PasskeyTests() => Migrate();

    /// <summary>
    /// Key material and transports are fixed, so tests vary only the user, the relying party and
    /// the credential id.
    /// </summary>
    static IdentityPasskeyEntity Passkey(Guid userUid, string relyingPartyId, byte[] credentialId) => new()
    {
        UserUid = userUid,
        RelyingPartyId = relyingPartyId,
        CredentialId = credentialId,
        PublicKey = [4, 5, 6],
        AttestationObject = [7],
        ClientDataJson = [8, 9],
        Transports = ["usb", "nfc"],
    };

    [Fact]
    public void StoresAndReadsPasskeysAndCeremonies()
    {
        var user = AddUser();
        // Unlike PasskeyUid, CeremonyUid is chosen by the test so that it can be compared after
        // reading back.
        var ceremonyUid = Guid.NewGuid();
        Save(
            Passkey(user, "example.test", [1, 2, 3]),
            new IdentityPasskeyCeremonyEntity { CeremonyUid = ceremonyUid, UserUid = user, Purpose = "register", RelyingPartyId = "example.test", ExpiresAtUtc = Expiry });

        using var db = NewContext();
        var passkey = db.Set<IdentityPasskeyEntity>().Single();
        // Version 7 shows that PasskeyUid was generated on save rather than left empty, which
        // would be version 0.
        Assert.Equal(7, passkey.PasskeyUid.Version);
        Assert.Equal(new byte[] { 1, 2, 3 }, passkey.CredentialId);
        Assert.Equal(new byte[] { 4, 5, 6 }, passkey.PublicKey);
        // Transports come back as the same array, in the same order.
        Assert.Equal(new[] { "usb", "nfc" }, passkey.Transports);
        var ceremony = db.Set<IdentityPasskeyCeremonyEntity>().Single();
        Assert.Equal((ceremonyUid, "register", Expiry), (ceremony.CeremonyUid, ceremony.Purpose, ceremony.ExpiresAtUtc));
    }

    [Fact]
    public void CredentialIdIsUniqueWithinOneRelyingPartyOnly()
    {
        var user = AddUser();
        Save(Passkey(user, "a.example.test", [1]));
        Save(Passkey(user, "b.example.test", [1]));

        // Credential [1] saves under two relying parties, and only a repeat under the first one is
        // the unique violation.
        AssertUniqueViolation(() => Save(Passkey(user, "a.example.test", [1])));
    }

    [Fact]
    public void DeletingAUserDeletesEverythingTheyOwn()
    {
        var user = AddUser();
        var method = new IdentityMultiFactorMethodEntity { UserUid = user, MethodKind = "totp" };
        Save(
            Passkey(user, "example.test", [1]),
            new IdentityPasskeyCeremonyEntity { CeremonyUid = Guid.NewGuid(), UserUid = user, Purpose = "login", RelyingPartyId = "example.test", ExpiresAtUtc = Expiry },
            method,
            new IdentityRecoveryCodeEntity { UserUid = user, CodeHash = "hash" });
        // Saved after the batch so that method.MethodUid already holds its saved key.
        Save(new IdentityMultiFactorChallengeEntity { UserUid = user, MethodUid = method.MethodUid, Purpose = "login", TransactionTokenHash = "token", ExpiresAtUtc = Expiry });

        using var db = NewContext();
        // ExecuteDelete removes only the user row, so every owned row must go through database
        // cascades.
        db.Set<IdentityUserEntity>().Where(x => x.UserUid == user).ExecuteDelete();

        // Counting all rows is enough because this test's private database holds only this user's
        // rows.
        Assert.Equal(
            [0, 0, 0, 0, 0],
            new[]
            {
                db.Set<IdentityPasskeyEntity>().Count(),
                db.Set<IdentityPasskeyCeremonyEntity>().Count(),
                db.Set<IdentityMultiFactorMethodEntity>().Count(),
                db.Set<IdentityMultiFactorChallengeEntity>().Count(),
                db.Set<IdentityRecoveryCodeEntity>().Count(),
            });
    }
}
